// Stand-in for Simple Android Notifications (Assets.SimpleAndroidNotifications): there are no device
// notifications here; CancelAll only says so.
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public static class NotificationManager
	{
		public static void CancelAll()
		{
			Debug.Log("Notifications: all cancelled");
		}
	}
}
