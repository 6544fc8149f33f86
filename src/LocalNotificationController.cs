#region

using Velnotia.Notifications;
using UnityEngine;

#endregion

/// <summary>
/// Schedules the "reminder" local notification on start if a builder of that name exists.
/// </summary>
public class LocalNotificationController : MonoBehaviour
{
    private void Start()
    {
        NotificationBuilder notification = AndroidNotifications.GetNotificationBuilderByName("reminder");
        if (notification != null)
        {
            notification.setLargeIcon("ic_launcher");
            Notification nn = notification.build();
            AndroidNotifications.scheduleNotification(nn);
        }
    }
}
