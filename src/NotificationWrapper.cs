/*
 * Keeps a saved list of timed messages in PlayerGlobalSettings and turns it into Android local
 * notifications only while the app is out of focus. AddNotification records an entry and saves the
 * list. Losing focus cancels every pending notification, drops entries that are already due and
 * schedules the rest. Starting up or regaining focus cancels all pending notifications again. Each
 * scheduling call registers the channel first.
 */
using System;
using System.Collections.Generic;

using Unity.Notifications.Android;

using UnityEngine;

public class NotificationWrapper : MonoBehaviour
{
    private void Awake()
    {
        CancelAllLocalNotifications();
    }
    internal void TestNotification()
    {
        ScheduleNotification(DateTime.Now.AddSeconds(10), "test");       
    }
    void AndroidNotification(DateTime time, string message)
    {
        // Called before every send, so "channel_id" is registered before the notification is sent
        // to it.
        RegisterChannel();

        AndroidNotification _notification = new AndroidNotification();
        _notification.Title = "RagDoll Rage";
        _notification.Text = message;
        _notification.FireTime = time;
        _notification.SmallIcon = "small";
        _notification.LargeIcon = "large";

        AndroidNotificationCenter.SendNotification(_notification, "channel_id");
    }
    void RegisterChannel()
    {
        var c = new AndroidNotificationChannel()
        {
            Id = "channel_id",
            Name = "RagDoll Rage",
            Importance = Importance.High,
            Description = "Notifications"
        };
        AndroidNotificationCenter.RegisterNotificationChannel(c);
    }
    internal void AddNotification(int minutes, string message)
    {
        NotificationSettings settings;
        settings = new NotificationSettings
        {
            time = DateTime.Now.AddMinutes(minutes),
            message = message
        };
        // Entries with the same message that are due no later than the new one are replaced. For
        // example, an existing "x" due at +5 min is dropped by a new "x" at +10 min, but one due
        // at +20 min is kept.
        var toRemove = new List<NotificationSettings>();

        for (int i = 0; i < PlayerGlobalSettings.Instance.notifications.Count; i++)
        {
            if (PlayerGlobalSettings.Instance.notifications[i].message.Equals(message)
                && PlayerGlobalSettings.Instance.notifications[i].time <= settings.time)
            {
                toRemove.Add(PlayerGlobalSettings.Instance.notifications[i]);
            }            
        }     
        // Removal happens after the scan so the list does not shift while it is being indexed.
        for (int i = 0; i < toRemove.Count; i++)
        {
            PlayerGlobalSettings.Instance.notifications.Remove(toRemove[i]);
        }      
        PlayerGlobalSettings.Instance.notifications.Add(settings);
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
    }   
    void CancelAllLocalNotifications()
    {
        AndroidNotificationCenter.CancelAllNotifications();
    }
    void ScheduleNotification(DateTime time, string message)
    {
            AndroidNotification(time, message);
    }
    void ReEnableNotifications()
    {
        CancelAllLocalNotifications();

        var toRemove = new List<NotificationSettings>();

        for (int i = 0; i < PlayerGlobalSettings.Instance.notifications.Count; i++)
        {
            // Entries that are already due are pruned from the saved list instead of being
            // scheduled.
            if (PlayerGlobalSettings.Instance.notifications[i].time <= DateTime.Now)
            {
                toRemove.Add(PlayerGlobalSettings.Instance.notifications[i]);                
            }
            else
            {
                ScheduleNotification(PlayerGlobalSettings.Instance.notifications[i].time, PlayerGlobalSettings.Instance.notifications[i].message);
            }
        }        
        for (int i = 0; i < toRemove.Count; i++)
        {
            PlayerGlobalSettings.Instance.notifications.Remove(toRemove[i]);
        }       
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
    }

    /// <summary>
    /// Notifications are only pending while the app is unfocused.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            CancelAllLocalNotifications();
        }
        else
        {
            ReEnableNotifications();
        }
    }
}
