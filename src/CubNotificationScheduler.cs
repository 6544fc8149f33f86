/*
 * Keeps local Android notifications in step with whether the app is in the foreground. Everything
 * pending is cancelled when the component wakes and whenever the app resumes, and a fresh set is
 * scheduled when it pauses. Each scheduling pass walks every cub from CubSystem and queues two
 * repeating reminders for it, one for hunger and one for play. Each reminder waits until that
 * cub's stored deadline, or a fixed fallback delay once the deadline has passed. The static
 * IsCleared flag records whether a cancel happened since the last schedule, and notification ids
 * come from a counter kept in PlayerPrefs.
 */
using UnityEngine;
using System;
using Velnotia.Notifications;
using I2.Loc;

public class CubNotificationScheduler : MonoBehaviour
{
    private const string SMALL_ICON = "ic_stat_try9";
    private const string LARGE_ICON = "ic_launcher";

    /// <summary>
    /// Set to true by ClearNotifications and back to false by a scheduling pass that handles at
    /// least one cub; with zero cubs it stays true. OnApplicationQuit schedules only while it is
    /// true.
    /// </summary>
    private static bool IsCleared = false;

    private void Awake()
    {
        ClearNotifications();

        // Keeps the scheduler alive across scene loads, so the pause and quit callbacks keep
        // arriving.
        DontDestroyOnLoad(gameObject);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            ScheduleNotifications();
        }
        else
        {
            ClearNotifications();
        }
    }

    private void OnApplicationQuit()
    {
        if (IsCleared) 
        {
            ScheduleNotifications();
        }
    }


    private void ScheduleNotifications()
    {
        long timestamp = Velnotia.TimelineUtils.CurrentTimeMilis();

        int[] ids = CubSystem.GetCubIds();
        Debug.Log("Scheduling notifs for " + ids.Length + " cubs");
        foreach (int id in ids)
        {
            CubData cub = CubSystem.GetCubeById(id);

            // Both reminders for this cub repeat every six hours after their first delivery.
            TimeSpan repeatEvery = new TimeSpan(6, 0, 0);

            TimeSpan hungerTimestampDelta;
            {
                // A deadline that has already passed gets a one hour delay; otherwise the delay is
                // the time left, so a hungerTime 5,400,000 ms after now gives 90 minutes.
                if (cub.hungerTime <= timestamp)
                {
                    hungerTimestampDelta = new TimeSpan(1, 0, 0);
                }
                else
                {
                    long delta = cub.hungerTime - timestamp;
                    hungerTimestampDelta = TimeSpan.FromMilliseconds(delta);
                }
            }

            // INITIAL HUNGER NOTIFICATION
            {
                string title = ScriptLocalization.Get("YouCubNotifKey") + " " + cub.cubName + " " + ScriptLocalization.Get("IsHungryKey");
                string desc = ScriptLocalization.Get("HungryNotifDescKey");
                ScheduleNotification(title, desc, hungerTimestampDelta, repeatEvery);
            }


            TimeSpan playlessTimestampDelta;
            {
                // Same rule as hunger, but the fallback is two hours once joyTime has passed.
                if (cub.joyTime <= timestamp)
                {
                    playlessTimestampDelta = new TimeSpan(2, 0, 0);
                }
                else
                {
                    long delta = cub.joyTime - timestamp;
                    playlessTimestampDelta = TimeSpan.FromMilliseconds(delta);
                }
            }

            // INITIAL PLAYLESS NOTIFICATION
            {
                string title = ScriptLocalization.Get("YouCubNotifKey") + " " + cub.cubName + " " + ScriptLocalization.Get("WantToPlayKey");
                string desc = ScriptLocalization.Get("PlaylessNotifDescKey");
                ScheduleNotification(title, desc, playlessTimestampDelta, repeatEvery);
            }

            IsCleared = false;
        }
    }


    static int NextId
    {
        get { return PlayerPrefs.GetInt("velnotia_notif_next_id", 1); }
        set { PlayerPrefs.SetInt("velnotia_notif_next_id", value); }
    }

    private void ScheduleNotification(string title, string body, TimeSpan delay, TimeSpan repeatEvery)
    {
        // Post-increment reads the stored id and writes id + 1 back, so ids keep rising across
        // sessions; the first id is 1 when nothing is stored yet.
        int id = NextId++;
        var builder = new NotificationBuilder(id, title, body);

        builder.setDelay(delay);
        builder.setRepeating(true);
        builder.setInterval(repeatEvery);

        builder.setAutoCancel(true);
        builder.setSmallIcon(SMALL_ICON);
        builder.setLargeIcon(LARGE_ICON);
        builder.setDefaults(-1);

        AndroidNotifications.scheduleNotification(builder.build());
    }

    private void ClearNotifications()
    {
        AndroidNotifications.cancelAll();
        IsCleared = true;
    }

}
