// Stand-in for the maker's local notifications (Renromex.Framework.Notifications.NotificationHelper): there is
// no device to show them, so each schedule, change and cancel is written to the log.
using System;
using Renromex.Framework.Utils;
using UnityEngine;

namespace Renromex.Framework.Notifications
{
    public class NotificationHelper : NKDontDestroySingleton<NotificationHelper>
    {
        public void ScheduleNotification(string id, string title, string message, int delaySeconds, bool _notifyOnClaim = false)
        {
            Debug.Log("Notification '" + id + "' scheduled in " + delaySeconds + "s: " + title + ": " + message);
        }

        public void CancelNotification(string id)
        {
            Debug.Log("Notification '" + id + "' cancelled");
        }

        public void ReduceTimer(string id, TimeSpan reduction)
        {
            Debug.Log("Notification '" + id + "' brought forward by " + reduction);
        }

        public void CancelAllNotifications()
        {
            Debug.Log("All notifications cancelled");
        }
    }
}
