/*
 * Declares scheduling a notification from a title and message, which returns an int, and receiving
 * one. An event marks received notifications.
 */
using System;

namespace AcademyMobileApp.Services.Interfaces
{
    public interface INotificationManager
    {
        event EventHandler NotificationReceived;

        void Initialize();
        int ScheduleNotification(string title, string message);
        void ReceiveNotification(string title, string message);
    }
}
