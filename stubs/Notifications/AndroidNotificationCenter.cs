// Stands in for Unity Mobile Notifications (Unity.Notifications.Android): the scheduled notifications are
// kept in a list that can be read back; cancelling clears it. A channel needs no registering here.
using System;
using System.Collections.Generic;

namespace Unity.Notifications.Android
{
    public enum Importance
    {
        None,
        Low,
        Default,
        High
    }

    public struct AndroidNotificationChannel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Importance Importance { get; set; }
        public string Description { get; set; }
    }

    public struct AndroidNotification
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public DateTime FireTime { get; set; }
        public string SmallIcon { get; set; }
        public string LargeIcon { get; set; }
    }

    public static class AndroidNotificationCenter
    {
        // Stand-in extra: the scheduled notifications with their channel id.
        public static readonly List<KeyValuePair<string, AndroidNotification>> Scheduled = new List<KeyValuePair<string, AndroidNotification>>();
        static int lastId;

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
        }

        public static int SendNotification(AndroidNotification notification, string channelId)
        {
            Scheduled.Add(new KeyValuePair<string, AndroidNotification>(channelId, notification));
            return ++lastId;
        }

        public static void CancelAllNotifications()
        {
            Scheduled.Clear();
        }
    }
}
