using System.Globalization;

/// <summary>
/// The project ships no translations: a key stands for its own text.
/// </summary>
public class Localization : MonoSingletonPersistent<Localization>
{
	public string GetValue(string key)
	{
		return key;
	}

	/// <summary>The ISO currency symbol of the current region, e.g. "EUR".</summary>
	public string Currency
	{
		get { return RegionInfo.CurrentRegion.ISOCurrencySymbol; }
	}
}
