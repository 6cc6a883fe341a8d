/*
 * Event data telling a download listener whether the file was saved.
 */
using System;

namespace AcademyMobileApp.Services
{
   
    public class DownloadEventArgs : EventArgs
    {
        public bool FileSaved;
        public DownloadEventArgs(bool fileSaved)
        {
            FileSaved = fileSaved;
        }
    }
}
