/*
 * Typed wrappers over the settings plugin's key-value store, so values survive restarts. Each
 * property reads and writes under a key equal to its own name, so renaming a property leaves the
 * old stored value unreachable. A getter gives its default (0, empty string or false) whenever
 * nothing has been stored under that key, as on a first run. Every access goes straight to
 * CrossSettings.Current with no caching, so a value set on one page is read at once on any other.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace AcademyMobileApp.Helpers
{
    /// <summary>
    /// The login, the logo and the app's flags, kept in the phone's settings between runs.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Fetched on every access rather than held in a field; all properties below go through it.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        public static int Id
        {
            // A fresh install reads 0 here.
            get => AppSettings.GetValueOrDefault(nameof(Id), 0);
            set => AppSettings.AddOrUpdateValue(nameof(Id), value);
        }

        public static string AccessToken
        {
            // Reads an empty string, not null, until a token has been stored.
            get => AppSettings.GetValueOrDefault(nameof(AccessToken), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(AccessToken), value);
        }

        public static int LoginType
        {
            // Stored as a plain int; compare it with the LoginType enum's 1 and 2, because the
            // default 0 matches neither.
            get => AppSettings.GetValueOrDefault(nameof(LoginType), 0);
            set => AppSettings.AddOrUpdateValue(nameof(LoginType), value);
        }

        public static string Name
        {
            get => AppSettings.GetValueOrDefault(nameof(Name), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(Name), value);
        }

        public static string UserName
        {
            get => AppSettings.GetValueOrDefault(nameof(UserName), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(UserName), value);
        }

        public static string Password
        {
            // Written and read back exactly as given, with no transformation here.
            get => AppSettings.GetValueOrDefault(nameof(Password), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(Password), value);
        }

        public static string Pic
        {
            get => AppSettings.GetValueOrDefault(nameof(Pic), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(Pic), value);
        }

        public static string Logo
        {
            get => AppSettings.GetValueOrDefault(nameof(Logo), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(Logo), value);
        }

        public static bool isLogin
        {
            // Reads false until something sets it, so a new install starts with this flag off.
            get => AppSettings.GetValueOrDefault(nameof(isLogin), false);
            set => AppSettings.AddOrUpdateValue(nameof(isLogin), value);
        }

        public static bool OpenNews
        {
            get => AppSettings.GetValueOrDefault(nameof(OpenNews), false);
            set => AppSettings.AddOrUpdateValue(nameof(OpenNews), value);
        }

        public static int NewsCount
        {
            // Reads 0 until a count has been stored.
            get => AppSettings.GetValueOrDefault(nameof(NewsCount), 0);
            set => AppSettings.AddOrUpdateValue(nameof(NewsCount), value);
        }

        public static bool MerchantStatus
        {
            get => AppSettings.GetValueOrDefault(nameof(MerchantStatus), false);
            set => AppSettings.AddOrUpdateValue(nameof(MerchantStatus), value);
        }

        public static string PaymentResult
        {
            // Reads an empty string until a result has been stored.
            get => AppSettings.GetValueOrDefault(nameof(PaymentResult), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(PaymentResult), value);
        }
    }
}
