// The phone stand-in: the phone's local notifications (the app's INotificationManager is the platform's part).
using System;
using System.Collections.Generic;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;

namespace PhoneHost
{
    /// <summary>
    /// A notification the app scheduled and the user has not tapped yet.
    /// </summary>
    internal sealed class Notification
    {
        public int Id;
        public string Title;
        public string Message;
    }

    /// <summary>
    /// Scheduled notifications go to the phone's screen; tapping one (command notification N) calls
    /// ReceiveNotification as the Android activity does when a notification opens the app.
    /// </summary>
    internal sealed class PhoneNotifications : INotificationManager
    {
        private readonly object gate = new object();
        private readonly List<Notification> pending = new List<Notification>();
        private int lastId;

        public event EventHandler NotificationReceived;

        public void Initialize()
        {
        }

        public int ScheduleNotification(string title, string message)
        {
            lock (gate)
            {
                lastId++;
                pending.Add(new Notification { Id = lastId, Title = title, Message = message });
                return lastId;
            }
        }

        public void ReceiveNotification(string title, string message)
        {
            NotificationReceived?.Invoke(this, new NotificationEventArgs { Title = title, Message = message });
        }

        public List<Notification> Pending()
        {
            lock (gate)
            {
                return new List<Notification>(pending);
            }
        }

        /// <summary>
        /// Takes notification id off the tray; null when there is none.
        /// </summary>
        public Notification Take(int id)
        {
            lock (gate)
            {
                var found = pending.Find(n => n.Id == id);
                if (found != null)
                {
                    pending.Remove(found);
                }
                return found;
            }
        }
    }
}
