// Stand-in for the VoxelBusters native plugins: local notifications are kept in a list instead of
// being handed to the device; game services are available, sign in a local player and keep the
// cloud data in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public class NPBinding
	{
		static NotificationService notificationService = new NotificationService();
		static GameServices gameServices = new GameServices();
		public static NotificationService NotificationService { get { return notificationService; } }
		public static GameServices GameServices { get { return gameServices; } }
	}

	public class CrossPlatformNotification
	{
		public class AndroidSpecificProperties
		{
			public string ContentTitle { get; set; }
		}

		public string AlertBody { get; set; }
		public DateTime FireDate { get; set; }
		public AndroidSpecificProperties AndroidProperties { get; set; }
	}

	public class NotificationService
	{
		public readonly List<CrossPlatformNotification> Scheduled = new List<CrossPlatformNotification>();

		public void CancelAllLocalNotification()
		{
			Scheduled.Clear();
		}

		public string ScheduleLocalNotification(CrossPlatformNotification notification)
		{
			Scheduled.Add(notification);
			Debug.Log("Notification scheduled for " + notification.FireDate.ToString("yyyy-MM-dd HH:mm") + ": " + notification.AlertBody);
			return Scheduled.Count.ToString();
		}
	}

	public class GameServices
	{
		public bool LocalUserAuthenticated;
		public string CloudData = "";

		public bool IsAvailable()
		{
			return true;
		}

		public void Authenticate(Action<bool> onCompletion)
		{
			LocalUserAuthenticated = true;
			Debug.Log("GameServices: signed in");
			onCompletion(true);
		}

		public void SignOut()
		{
			LocalUserAuthenticated = false;
			Debug.Log("GameServices: signed out");
		}
	}
}
