// Stand-in for the device calls the app makes from Xamarin.Essentials: each one is handed to the phone's screen.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Copying shows the text on the phone.
    /// </summary>
    public static class Clipboard
    {
        public static Task SetTextAsync(string text)
        {
            DeviceActions.Perform("clipboard: " + text);
            return Task.CompletedTask;
        }
    }
}
