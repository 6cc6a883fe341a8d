// Stand-in for the device calls the app makes from Xamarin.Essentials: each one is handed to the phone's screen.
using System;

namespace Xamarin.Essentials
{
    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
            {
                throw new ArgumentNullException(nameof(number));
            }
            DeviceActions.Perform("dialer: " + number);
        }
    }
}
