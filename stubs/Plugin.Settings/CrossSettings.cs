// Stand-in for the Plugin.Settings package (Xam.Plugins.Settings): only what the app calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    /// <summary>
    /// Values live in a UTF-8 text file under the user's application data folder, unlike the
    /// package, which keeps them in each platform's own preferences store.
    /// </summary>
    public static class CrossSettings
    {
        private static readonly FileSettings settings = new FileSettings();
        private static string filePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "AcademyMobileApp", "settings.txt");

        public static ISettings Current => settings;

        /// <summary>
        /// The file the values live in. Setting it makes the next use read that file.
        /// </summary>
        public static string FilePath
        {
            get => filePath;
            // The package has no such property; setting it drops the loaded values, so the next
            // read or write loads the newly named file.
            set
            {
                filePath = value;
                settings.Unload();
            }
        }
    }

    /// <summary>
    /// Keeps the values in a text file, one "key=value" line each, both escaped; read at first use, written on every change.
    /// </summary>
    internal class FileSettings : ISettings
    {
        private readonly object gate = new object();
        private Dictionary<string, string> values;

        public void Unload()
        {
            lock (gate)
            {
                values = null;
            }
        }

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
        {
            return Read(key, fileName, out var text) ? text : defaultValue;
        }

        public int GetValueOrDefault(string key, int defaultValue, string fileName = null)
        {
            return Read(key, fileName, out var text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        }

        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null)
        {
            return Read(key, fileName, out var text) && bool.TryParse(text, out var v) ? v : defaultValue;
        }

        public long GetValueOrDefault(string key, long defaultValue, string fileName = null)
        {
            return Read(key, fileName, out var text) && long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        }

        public double GetValueOrDefault(string key, double defaultValue, string fileName = null)
        {
            return Read(key, fileName, out var text) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        }

        public bool AddOrUpdateValue(string key, string value, string fileName = null)
        {
            return Write(key, value, fileName);
        }

        public bool AddOrUpdateValue(string key, int value, string fileName = null)
        {
            return Write(key, value.ToString(CultureInfo.InvariantCulture), fileName);
        }

        public bool AddOrUpdateValue(string key, bool value, string fileName = null)
        {
            return Write(key, value.ToString(), fileName);
        }

        public bool AddOrUpdateValue(string key, long value, string fileName = null)
        {
            return Write(key, value.ToString(CultureInfo.InvariantCulture), fileName);
        }

        public bool AddOrUpdateValue(string key, double value, string fileName = null)
        {
            return Write(key, value.ToString("R", CultureInfo.InvariantCulture), fileName);
        }

        private static string FullKey(string key, string fileName)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            // Every fileName group shares one dictionary and one file, and keys are told apart by
            // the group name and a NUL character put in front of them; the package instead opens a
            // separate platform store for each name.
            return fileName == null ? key : fileName + "\0" + key;
        }

        private bool Read(string key, string fileName, out string text)
        {
            lock (gate)
            {
                Load();
                return values.TryGetValue(FullKey(key, fileName), out text);
            }
        }

        // A null string removes the key, so the next read gives the default.
        private bool Write(string key, string text, string fileName)
        {
            lock (gate)
            {
                Load();
                var fullKey = FullKey(key, fileName);
                if (values.TryGetValue(fullKey, out var old) ? old == text : text == null)
                {
                    return false;
                }
                if (text == null)
                {
                    values.Remove(fullKey);
                }
                else
                {
                    values[fullKey] = text;
                }
                Save();
                return true;
            }
        }

        private void Load()
        {
            if (values != null)
            {
                return;
            }
            values = new Dictionary<string, string>();
            var path = CrossSettings.FilePath;
            if (!File.Exists(path))
            {
                return;
            }
            foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
            {
                var eq = line.IndexOf('=');
                if (eq > 0)
                {
                    values[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
                }
            }
        }

        private void Save()
        {
            var path = CrossSettings.FilePath;
            var dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            var lines = new List<string>();
            foreach (var pair in values)
            {
                lines.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value));
            }
            var temp = path + ".tmp";
            File.WriteAllLines(temp, lines, new UTF8Encoding(false));
            if (File.Exists(path))
            {
                File.Replace(temp, path, null);
            }
            else
            {
                File.Move(temp, path);
            }
        }
    }
}
