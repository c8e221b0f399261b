/*
 * Indexer contract that gets or sets an aRegisterInstance-derived object by integer instance id.
 */
namespace Game.Code.Scripts.Management.ClassTypology
{
    public interface IInstanceManager<T> where T : aRegisterInstance
    {
        T this[int instanceId] { get; set; }
    }
}
