// Stand-in for Simple Android Notifications (Assets.SimpleAndroidNotifications): there are no device
// notifications here; CancelAll only counts its calls.
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public static class NotificationManager
	{
		/// <summary>How many times CancelAll was called.</summary>
		public static int CancelAllCalls;

		public static void CancelAll()
		{
			CancelAllCalls++;
			Debug.Log("Notifications: all cancelled");
		}
	}
}
