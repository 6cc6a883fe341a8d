// Stand-in for the Plugin.Settings package (Xam.Plugins.Settings): only what the app calls.
namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Values kept between runs. fileName names a separate group of values; null is the app's default group.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        int GetValueOrDefault(string key, int defaultValue, string fileName = null);
        bool GetValueOrDefault(string key, bool defaultValue, string fileName = null);
        long GetValueOrDefault(string key, long defaultValue, string fileName = null);
        double GetValueOrDefault(string key, double defaultValue, string fileName = null);

        bool AddOrUpdateValue(string key, string value, string fileName = null);
        bool AddOrUpdateValue(string key, int value, string fileName = null);
        bool AddOrUpdateValue(string key, bool value, string fileName = null);
        bool AddOrUpdateValue(string key, long value, string fileName = null);
        bool AddOrUpdateValue(string key, double value, string fileName = null);
    }
}
