// Stand-in for the store SDK's purchasable item: only its id, which the billing callbacks carry.
namespace Soomla.Store
{
	public class PurchasableVirtualItem
	{
		private readonly string _itemId;

		public PurchasableVirtualItem(string itemId)
		{
			_itemId = itemId;
		}

		public string ItemId
		{
			get { return _itemId; }
		}
	}
}
