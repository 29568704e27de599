// Stand-in for the device's local notification service: it records what is scheduled and prints it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LocalNotifications
{
    public class ScheduledNotification
    {
        public int id;
        public DateTime fireDate;
        public string title;
        public string text;
    }

    public static class LocalNotificationService
    {
        static readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();

        /// <summary>What is scheduled now, in scheduling order.</summary>
        public static IList<ScheduledNotification> Scheduled { get { return scheduled.AsReadOnly(); } }

        public static void Schedule(int id, DateTime fireDate, string title, string text)
        {
            scheduled.Add(new ScheduledNotification { id = id, fireDate = fireDate, title = title, text = text });
            Debug.Log("LocalNotifications > scheduled " + id + " at " + fireDate.ToString("u") + ": " + title + " - " + text);
        }

        public static void Cancel(int id)
        {
            scheduled.RemoveAll(n => n.id == id);
        }
    }
}
