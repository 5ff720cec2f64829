/*
 * Declares a push-notification service with events for enable state and received remote payloads.
 * It schedules local notifications a number of seconds from now, with an optional id, and gives
 * access to the device token.
 */
using System;
using System.Collections.Generic;

namespace RALRENOR.Framework
{
    public interface PushNotificationService
    {
        event Action<bool> NotifictionsEnabled;
        event Action<Dictionary<string, object>> ReceivedRemoteNotification;

        void InitService(string remoteServerKey = "");

        bool Enabled { get; set; }

        void SendLocalNotification(int secondsFromNow, string message, int notificationID = -1);
        void CancelAllLocalNotifications();
        void CancelLocalNotification(int notificationID);

        bool HasDeviceToken { get; }
        string DeviceToken { get; }
    }
}
