// Stand-in for the local-notifications SDK: the scheduled notifications are kept in a list and logged;
// nothing is shown.
using System;
using System.Collections.Generic;
using GaldaLin.Notifications.Interfaces;
using UnityEngine;

namespace GaldaLin.Notifications.Interfaces
{
	public interface INotificationsAPI
	{
		void CancelAllLocalNotifications();
		void FireNotification(AGNotificaiton notification);
	}
}

namespace GaldaLin.Notifications
{
	public class AGNotificaiton
	{
		public string Title;
		public string Text;
		public DateTime FireTime;
		public int ID;
	}

	public class AGNotifications : AutoSerializedAsset<AGNotifications>, INotificationsAPI
	{
		public readonly List<AGNotificaiton> Scheduled = new List<AGNotificaiton>();

		public INotificationsAPI API
		{
			get { return this; }
		}

		public void CancelAllLocalNotifications()
		{
			Scheduled.Clear();
			Debug.Log("Local notifications cancelled");
		}

		public void FireNotification(AGNotificaiton notification)
		{
			Scheduled.Add(notification);
			Debug.Log("Local notification " + notification.ID + " at " + notification.FireTime + ": " + notification.Title);
		}
	}
}
