/*
 * On Start, schedules the Android notification set up under the name "reminder", with ic_launcher
 * as its large icon; does nothing if no such builder exists.
 */
#region

using Velnotia.Notifications;
using UnityEngine;

#endregion

public class LocalNotificationController : MonoBehaviour
{
    private void Start()
    {
        NotificationBuilder builder = AndroidNotifications.GetNotificationBuilderByName("reminder");
        if (builder != null)
        {
            builder.setLargeIcon("ic_launcher");
            Notification notification = builder.build();
            AndroidNotifications.scheduleNotification(notification);
        }
    }
}
