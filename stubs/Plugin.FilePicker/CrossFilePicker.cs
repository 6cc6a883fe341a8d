// Stand-in for the Plugin.FilePicker package (Xam.Plugin.FilePicker): only what the app uses.
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static FilePickerImplementation Current { get; } = new FilePickerImplementation();

        /// <summary>
        /// The path of the file the phone's user chose; the next PickFile takes it. Null means the user cancels.
        /// </summary>
        public static string HandedPath
        {
            get => handedPath;
            set => handedPath = value;
        }

        private static string handedPath;

        internal static string TakeHandedPath()
        {
            return Interlocked.Exchange(ref handedPath, null);
        }
    }

    public class FilePickerImplementation
    {
        /// <summary>
        /// Reads the handed file and clears the hand-over; returns null when nothing was handed.
        /// allowedTypes is not checked: the phone's user chose the file.
        /// </summary>
        public async Task<FileData> PickFile(string[] allowedTypes = null)
        {
            var path = CrossFilePicker.TakeHandedPath();
            if (path == null)
            {
                return null;
            }
            byte[] bytes;
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, true))
            using (var memory = new MemoryStream())
            {
                await stream.CopyToAsync(memory);
                bytes = memory.ToArray();
            }
            return new FileData(path, Path.GetFileName(path), bytes);
        }
    }
}
