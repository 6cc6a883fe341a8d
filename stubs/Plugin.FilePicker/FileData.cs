// Stand-in for the Plugin.FilePicker package (Xam.Plugin.FilePicker): only what the app uses.
using System;
using System.Collections.Generic;
using System.IO;

namespace Plugin.FilePicker.Abstractions
{
    /// <summary>
    /// A picked file: its name, where it was, its bytes and its MIME type.
    /// </summary>
    public class FileData
    {
        private static readonly Dictionary<string, string> contentTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".png", "image/png" }, { ".gif", "image/gif" },
            { ".bmp", "image/bmp" }, { ".pdf", "application/pdf" }, { ".txt", "text/plain" }, { ".zip", "application/zip" },
            { ".rar", "application/x-rar-compressed" }, { ".doc", "application/msword" },
            { ".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { ".xls", "application/vnd.ms-excel" }, { ".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { ".ppt", "application/vnd.ms-powerpoint" }, { ".pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
            { ".mp3", "audio/mpeg" }, { ".mp4", "video/mp4" }
        };

        public FileData(string filePath, string fileName, byte[] dataArray)
        {
            FilePath = filePath;
            FileName = fileName;
            DataArray = dataArray;
            ContentType = contentTypes.TryGetValue(Path.GetExtension(fileName) ?? "", out var type) ? type : "application/octet-stream";
        }

        public string FilePath { get; }

        public string FileName { get; }

        public byte[] DataArray { get; }

        public string ContentType { get; }
    }
}
