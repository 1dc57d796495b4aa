// The device's local notifications, which the engine does not have: prints each one it schedules.
using System;

public static class NotificationsManager
{
	public enum Notification { Health }

	public static void CreateNotification(DateTime time, Notification type)
	{
		Console.WriteLine("[notification] " + type + " at " + time);
	}

	public static void DeleteNotification(string type)
	{
	}
}
