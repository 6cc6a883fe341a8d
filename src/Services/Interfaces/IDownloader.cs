/*
 * Declares downloading a url into a folder, with an event for finished downloads.
 */
using System;

namespace AcademyMobileApp.Services.Interfaces
{
    public interface IDownloader
    {
        void DownloadFile(string url, string folder);
        event EventHandler<DownloadEventArgs> OnFileDownloaded;

    }
}
