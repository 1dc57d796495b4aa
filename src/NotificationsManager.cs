using System;
using System.Collections.Generic;

public static class NotificationsManager
{
	public enum Notification { Health }

	public static Dictionary<string, DateTime> scheduled = new Dictionary<string, DateTime>();

	public static void CreateNotification(DateTime time, Notification type)
	{
		scheduled[type.ToString()] = time;
		Console.WriteLine("[notification] " + type + " at " + time);
	}

	public static void DeleteNotification(string type)
	{
		scheduled.Remove(type);
	}
}
