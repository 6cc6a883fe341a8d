/*
 * Extends TbFiles with an icon string and three commands, so each file record carries its own
 * copy, delete and download actions.
 */
using Xamarin.Forms;

namespace AcademyMobileApp.Models
{
    public class FileItem : TbFiles
    {
        public string Icon { get; set; }
        public Command CopyCommand { get; set; }
        public Command DeleteCommand { get; set; }
        public Command DownloadCommand { get; set; }
    }
}
