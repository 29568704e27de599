using UnityEngine;
using System;
using LocalNotifications;

/// <summary>
/// Schedules the device's local notifications; a notification replaces an earlier one with its id.
/// </summary>
public class LocalNotificationsExtension : GameplayExtension
{
	private int lastNotificationId;

	public int GenerateNotificationId()
	{
		lastNotificationId++;
		return lastNotificationId;
	}

	public void ScheduleNotification(int id, DateTime when, string title, string text)
	{
		LocalNotificationService.Cancel(id);
		LocalNotificationService.Schedule(id, when, title, text);
	}
}
