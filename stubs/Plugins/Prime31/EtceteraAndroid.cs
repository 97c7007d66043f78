// Stand-in for the Prime31 Etcetera plug-in for Android (EtceteraAndroid): keeps scheduled local notifications; no device to show them or a store page.
using System.Collections.Generic;

/// <summary>Local notifications by id, and the store review prompts (which do nothing here).</summary>
public static class EtceteraAndroid
{
	/// <summary>Notifications waiting to fire: id, then title.</summary>
	public static readonly Dictionary<int, string> ScheduledNotifications = new Dictionary<int, string>();
	static int lastNotificationId;

	/// <summary>Schedules a notification secondsFromNow ahead and returns its id for cancelNotification.</summary>
	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData,
		string smallIcon, string largeIcon, int requestCode)
	{
		lastNotificationId++;
		ScheduledNotifications[lastNotificationId] = title;
		return lastNotificationId;
	}

	public static void cancelNotification(int notificationId)
	{
		ScheduledNotifications.Remove(notificationId);
	}

	public static void cancelAllNotifications()
	{
		ScheduledNotifications.Clear();
	}

	public static void openReviewPageInPlayStore(bool openInBrowser)
	{
	}

	public static void askForReviewNow(string title, string message, bool useWebView)
	{
	}
}
