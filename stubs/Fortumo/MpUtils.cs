// Stand-in for the mobile-payment SDK: a payment request is recorded and logged, and stays unpaid.
using System.Collections.Generic;
using UnityEngine;

namespace mp
{
	public class PaymentRequest
	{
		public string serviceId;
		public string appSecret;
		public string productName;
		public string displayString;
		public bool consumable;
	}

	public static class MpUtils
	{
		public static readonly List<PaymentRequest> Requests = new List<PaymentRequest>();

		public static void MakePayment(PaymentRequest request)
		{
			Requests.Add(request);
			Debug.Log("Payment requested (unpaid): " + request.productName);
		}
	}
}
