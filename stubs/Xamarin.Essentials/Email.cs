// Stand-in for the device calls the app makes from Xamarin.Essentials: each one is handed to the phone's screen.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }
            var to = message.To == null ? "" : string.Join(", ", message.To);
            DeviceActions.Perform("mail: to " + to + "; subject " + message.Subject);
            return Task.CompletedTask;
        }
    }
}
