// Stand-in for the Stormlion.PhotoBrowser package: only what the app uses.
using System;
using System.Collections.Generic;

namespace Stormlion.PhotoBrowser
{
    public class Photo
    {
        public string URL { get; set; }

        public string Title { get; set; }
    }

    /// <summary>
    /// A full-screen photo viewer. Show hands it to the phone through Shown; Close through Closed.
    /// </summary>
    public class PhotoBrowser
    {
        public static event Action<PhotoBrowser> Shown;

        public static event Action Closed;

        public List<Photo> Photos { get; set; } = new List<Photo>();

        /// <summary>
        /// Called with the index of the photo in view when the user presses the action button.
        /// </summary>
        public Action<int> ActionButtonPressed { get; set; }

        public bool EnableGrid { get; set; }

        public void Show()
        {
            Shown?.Invoke(this);
        }

        public static void Close()
        {
            Closed?.Invoke();
        }
    }
}
