// Stand-in for the device calls the app makes from Xamarin.Essentials: each one is handed to the phone's screen.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            return OpenAsync(new Uri(uri));
        }

        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }
            DeviceActions.Perform("browser: " + uri.OriginalString);
            return Task.CompletedTask;
        }
    }
}
