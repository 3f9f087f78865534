// Stand-in for the device's local notifications (LocalNotification): no phone here to schedule
// them with, so each notification is kept in Scheduled (what and after how many seconds) and
// printed; CancelPush empties the list.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
	public struct Notification
	{
		public string kind;
		public string text;
		public long delaySeconds;
	}

	public static List<Notification> Scheduled = new List<Notification>();

	private static void Schedule(string kind, string text, long delaySeconds)
	{
		Scheduled.RemoveAll(n => n.kind == kind);
		Scheduled.Add(new Notification() { kind = kind, text = text, delaySeconds = delaySeconds });
		Debug.Log("[LocalNotification] " + kind + " in " + delaySeconds + " s: " + text);
	}

	public static void SendHungryNotification(long delaySeconds)
	{
		Schedule("hungry", "Your cats are hungry!", delaySeconds);
	}

	public static void SendBusNotification(long delaySeconds)
	{
		Schedule("bus", "New missions have arrived at the bus stop!", delaySeconds);
	}

	public static void SendDailyNotification(int week, int day, long delaySeconds)
	{
		Schedule("daily", "Your daily reward (week " + (week + 1) + ", day " + (day + 1) + ") is waiting!", delaySeconds);
	}

	public static void CancelPush()
	{
		Scheduled.Clear();
		Debug.Log("[LocalNotification] all cancelled");
	}

	public static void ClearNotification()
	{
		Debug.Log("[LocalNotification] shown notifications cleared");
	}
}
