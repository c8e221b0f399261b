// Stand-in for the in-app billing SDK: purchases are recorded and never paid. Only the host's own
// ReportPurchase/ReportRefund call reports a result through the injected events.
using System.Collections.Generic;
using Libs.InAppPurchases.Interfaces;
using Soomla.Store;
using UnityEngine;

namespace Libs.InAppPurchases.Interfaces
{
	public interface IEventInjection
	{
		void OnPurchase(PurchasableVirtualItem pvi);
		void OnPurchaseRefund(PurchasableVirtualItem pvi);
		void OnRestoreTransactionsFinished(bool finished);
		void OnUnexpectedErrorInStore(string error);
	}
}

namespace Libs.InAppPurchases.Events
{
	/// <summary>
	/// Only named by the game; the results go through the injected IEventInjection.
	/// </summary>
	public static class StoreEvents
	{
	}
}

namespace Libs.InAppPurchases
{
	public class AGInApp : AutoSerializedAsset<AGInApp>
	{
		/// <summary>
		/// The product ids asked for, in order.
		/// </summary>
		public readonly List<string> Purchases = new List<string>();

		private IEventInjection _events;

		public void InjectEvents(IEventInjection events)
		{
			_events = events;
		}

		/// <summary>
		/// Records the request; nothing is paid or granted.
		/// </summary>
		public void Purchase(string itemId)
		{
			Purchases.Add(itemId);
			Debug.Log("In-app purchase requested (unpaid): " + itemId);
		}

		/// <summary>
		/// Nothing was bought before, so nothing is restored.
		/// </summary>
		public void RestorePurchases()
		{
			Debug.Log("Restoring purchases: none");
			_events.OnRestoreTransactionsFinished(true);
		}

		/// <summary>
		/// Host side: the store reports a completed purchase.
		/// </summary>
		public void ReportPurchase(string itemId)
		{
			_events.OnPurchase(new PurchasableVirtualItem(itemId));
		}

		/// <summary>
		/// Host side: the store reports a refund.
		/// </summary>
		public void ReportRefund(string itemId)
		{
			_events.OnPurchaseRefund(new PurchasableVirtualItem(itemId));
		}
	}
}
