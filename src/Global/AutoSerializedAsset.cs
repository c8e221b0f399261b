/// <summary>
/// A settings asset of which there is one: Asset is created on first use.
/// </summary>
public abstract class AutoSerializedAsset<T> where T : AutoSerializedAsset<T>, new()
{
	private static T _asset;

	public static T Asset
	{
		get
		{
			if (_asset == null)
			{
				_asset = new T();
			}
			return _asset;
		}
	}

	public static T GetInstance()
	{
		return Asset;
	}
}
