// Stand-in for the device calls the app makes from Xamarin.Essentials: each one is handed to the phone's screen.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Every device call the app makes is reported here as a short line, e.g. "browser: https://...".
    /// </summary>
    public static class DeviceActions
    {
        public static event Action<string> Performed;

        internal static void Perform(string line)
        {
            Performed?.Invoke(line);
        }
    }
}
