/*
 * Carries a notification's title and message text as event data.
 */
using System;

namespace AcademyMobileApp.Services
{
    public class NotificationEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
