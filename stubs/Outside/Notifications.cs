// Stands in for the Android local notifications plugin (namespace Velnotia.Notifications) and the
// device's alarm service behind it: scheduled notifications are kept in Scheduled, where the host
// reads them. Named builders come from Resources/Notifications.json, which ships with the game (src/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Velnotia.Notifications
{
    /// <summary>
    /// A built notification: what the device is asked to post.
    /// </summary>
    public struct Notification
    {
        public int id;
        public string title;
        public string body;
        public TimeSpan delay;
        public bool repeating;
        public TimeSpan interval;
        public bool autoCancel;
        public string smallIcon;
        public string largeIcon;
        public int defaults;
    }

    public class NotificationBuilder
    {
        private Notification notification;

        public NotificationBuilder(int id, string title, string body)
        {
            notification.id = id;
            notification.title = title;
            notification.body = body;
        }

        public void setDelay(TimeSpan delay) { notification.delay = delay; }

        public void setRepeating(bool repeating) { notification.repeating = repeating; }

        public void setInterval(TimeSpan interval) { notification.interval = interval; }

        public void setAutoCancel(bool autoCancel) { notification.autoCancel = autoCancel; }

        public void setSmallIcon(string icon) { notification.smallIcon = icon; }

        public void setLargeIcon(string icon) { notification.largeIcon = icon; }

        public void setDefaults(int defaults) { notification.defaults = defaults; }

        /// <summary>
        /// A copy of what was set so far.
        /// </summary>
        public Notification build()
        {
            return notification;
        }
    }

    public static class AndroidNotifications
    {
        /// <summary>
        /// The notifications the device holds, in the order they were scheduled.
        /// </summary>
        public static readonly List<Notification> Scheduled = new List<Notification>();

        public static void scheduleNotification(Notification notification)
        {
            Scheduled.Add(notification);
            Debug.Log("Notification " + notification.id + " in " + notification.delay + ": " + notification.title);
        }

        public static void cancelAll()
        {
            Scheduled.Clear();
        }

        /// <summary>
        /// The builder of that name in the settings file, with its id, title, body and delay; null
        /// when the file names none.
        /// </summary>
        public static NotificationBuilder GetNotificationBuilderByName(string name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Notifications.json");
            JsonElement e;
            if (!JsonDocument.Parse(File.ReadAllText(path)).RootElement.TryGetProperty(name, out e))
            {
                return null;
            }
            NotificationBuilder builder = new NotificationBuilder(e.GetProperty("id").GetInt32(), e.GetProperty("title").GetString(), e.GetProperty("body").GetString());
            builder.setDelay(TimeSpan.FromHours(e.GetProperty("delayHours").GetDouble()));
            return builder;
        }
    }
}
