/*
 * Registered with the Xamarin.Forms DependencyService as the IDownloader implementation, it reads
 * a whole file into memory and writes it under the personal folder. DownloadFile is async void, so
 * callers cannot await it. They must subscribe to OnFileDownloaded before calling. The event
 * reports only success or failure.
 */
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using System;
using System.IO;
using System.Net.Http;
using Xamarin.Forms;

[assembly: Dependency(typeof(Downloader))]
namespace AcademyMobileApp.Services
{
    /// <summary>
    /// Downloads a file's address into a folder of that name under the user's personal (documents)
    /// folder; the outcome is raised through OnFileDownloaded.
    /// </summary>
    public class Downloader : IDownloader
    {
        public event EventHandler<DownloadEventArgs> OnFileDownloaded;

        public async void DownloadFile(string url, string folder)
        {
            try
            {
                // The personal folder is created if absent; CreateDirectory then adds the named
                // subfolder and does nothing if it already exists.
                string pathToNewFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), folder);
                Directory.CreateDirectory(pathToNewFolder);

                using HttpClient _httpClient = new HttpClient();
                //timeout 30 second
                _httpClient.Timeout = TimeSpan.FromSeconds(30);
                // A timeout after 30 seconds, a non-success status or a bad address throws into
                // the catch, which raises the event with false.
                byte[] fileBytes = await _httpClient.GetByteArrayAsync(url);

                string pathToNewFile = Path.Combine(pathToNewFolder, Path.GetFileName(new Uri(url).LocalPath));
                File.WriteAllBytes(pathToNewFile, fileBytes);

                OnFileDownloaded?.Invoke(this, new DownloadEventArgs(true));
            }
            catch (Exception)
            {
                OnFileDownloaded?.Invoke(this, new DownloadEventArgs(false));
            }
        }
    }
}
