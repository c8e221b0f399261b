namespace Game.Code.Scripts.Management.ClassTypology
{
	/// <summary>
	/// Base of the items an IInstanceManager keeps by instance id.
	/// </summary>
	public abstract class aRegisterInstance
	{
	}
}
