// The phone stand-in: the platform services Xamarin.Forms asks a phone for.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    /// <summary>
    /// Device.PlatformServices of an Android phone whose main thread is the phone's loop.
    /// </summary>
    internal sealed class PhonePlatformServices : IPlatformServices
    {
        private static readonly HttpClient http = new HttpClient();
        private readonly MainLoop loop;
        private readonly Action<string> deviceLine;
        private readonly string storeFolder;

        public PhonePlatformServices(MainLoop loop, Action<string> deviceLine, string storeFolder)
        {
            this.loop = loop;
            this.deviceLine = deviceLine;
            this.storeFolder = storeFolder;
        }

        public bool IsInvokeRequired
        {
            get { return !loop.IsMainThread; }
        }

        /// <summary>
        /// Always Light in this stub. Xamarin.Forms on Android follows the phone's light or dark
        /// system setting.
        /// </summary>
        public OSAppTheme RequestedTheme
        {
            get { return OSAppTheme.Light; }
        }

        public string RuntimePlatform
        {
            get { return Device.Android; }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            loop.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new PhoneTicker(loop);
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray();
        }

        public string GetHash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                return string.Concat(bytes.Select(b => b.ToString("x2")));
            }
        }

        public string GetMD5Hash(string input)
        {
            return GetHash(input);
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Medium:
                    return 16;
                case NamedSize.Large:
                    return 20;
                case NamedSize.Subtitle:
                    return 18;
                case NamedSize.Header:
                    return 22;
                case NamedSize.Title:
                    return 24;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return http.GetStreamAsync(uri, cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new FolderStore(storeFolder);
        }

        /// <summary>
        /// Only writes the address to the device output. On Android, Xamarin.Forms starts an
        /// activity that opens the address, usually in a browser.
        /// </summary>
        public void OpenUriAction(Uri uri)
        {
            deviceLine("browser: " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            loop.StartTimer(interval, callback);
        }

        public void QuitApplication()
        {
            deviceLine("app: quit");
        }

        /// <summary>
        /// No native views exist, so every view measures as a plausible small box.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Each view measures the same whatever its content, unlike Android, which measures the
            // real native view. The size is capped at 100 by 40, and the minimum at 40 by 40. For
            // example, a width constraint of 60 with an infinite height gives a request of 60 by
            // 40 and a minimum of 40 by 40.
            double width = double.IsInfinity(widthConstraint) ? 100 : Math.Min(widthConstraint, 100);
            double height = double.IsInfinity(heightConstraint) ? 40 : Math.Min(heightConstraint, 40);
            return new SizeRequest(new Size(width, height), new Size(Math.Min(width, 40), Math.Min(height, 40)));
        }
    }

    /// <summary>
    /// A 360 x 640 phone held upright.
    /// </summary>
    internal sealed class PhoneDeviceInfo : DeviceInfo
    {
        public PhoneDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        /// <summary>
        /// These sizes are fixed, whereas on Android they come from the display's metrics. 1080 by
        /// 1920 pixels divided by the scaling factor of 3 gives the 360 by 640 scaled size.
        /// </summary>
        public override Size PixelScreenSize
        {
            get { return new Size(1080, 1920); }
        }

        public override Size ScaledScreenSize
        {
            get { return new Size(360, 640); }
        }

        public override double ScalingFactor
        {
            get { return 3; }
        }
    }

    /// <summary>
    /// The animation clock. The phone has animations switched off (as Android's "remove animations"
    /// setting does), so Xamarin.Forms finishes tweens at once; kinetic animations still tick here.
    /// </summary>
    internal sealed class PhoneTicker : Ticker, IDisposable
    {
        private readonly MainLoop loop;
        private Timer timer;

        public PhoneTicker(MainLoop loop)
        {
            this.loop = loop;
        }

        public override bool SystemEnabled
        {
            get { return false; }
        }

        public void Dispose()
        {
            DisableTimer();
        }

        protected override void EnableTimer()
        {
            DisableTimer();
            // A thread-pool timer fires every 16 ms, and each tick is posted to the loop. Because
            // of this, SendSignals runs on the phone's main thread and never on the timer's own
            // thread.
            timer = new Timer(state => loop.Post(() => SendSignals()), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    /// <summary>
    /// The system styles a phone gives every application.
    /// </summary>
    internal sealed class PhoneSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            resources[Device.Styles.TitleStyleKey] = LabelStyle(24);
            resources[Device.Styles.SubtitleStyleKey] = LabelStyle(18);
            resources[Device.Styles.BodyStyleKey] = LabelStyle(14);
            resources[Device.Styles.CaptionStyleKey] = LabelStyle(12);
            resources[Device.Styles.ListItemTextStyleKey] = LabelStyle(16);
            resources[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14);
            return resources;
        }

        private static Style LabelStyle(double size)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = size });
            return style;
        }
    }

    /// <summary>
    /// The application's private storage, kept in a folder.
    /// </summary>
    internal sealed class FolderStore : IIsolatedStorageFile
    {
        private readonly string root;

        public FolderStore(string root)
        {
            this.root = root;
            Directory.CreateDirectory(root);
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(Full(path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(Full(path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        private string Full(string path)
        {
            return Path.Combine(root, path.TrimStart('/', '\\'));
        }
    }

    /// <summary>
    /// Counts the HTTP requests of this process that have been sent and not yet answered, so the
    /// phone knows the app is still waiting for the network.
    /// </summary>
    internal static class HttpWatch
    {
        private static readonly ConcurrentDictionary<object, long> open = new ConcurrentDictionary<object, long>();
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static int started;

        public static void Start()
        {
            if (Interlocked.Exchange(ref started, 1) == 1)
            {
                return;
            }
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(OnEvent), IsEnabled);
                }
            }));
        }

        public static void Reset()
        {
            open.Clear();
        }

        /// <summary>
        /// Requests under way; one open longer than a minute is taken as lost.
        /// </summary>
        public static int InFlight
        {
            get
            {
                long now = clock.ElapsedMilliseconds;
                return open.Count(pair => now - pair.Value < 60000);
            }
        }

        private static bool IsEnabled(string name)
        {
            return name == "System.Net.Http.HttpRequestOut" || name == "System.Net.Http.HttpRequestOut.Start"
                || name == "System.Net.Http.HttpRequestOut.Stop" || name == "System.Net.Http.Request"
                || name == "System.Net.Http.Response" || name == "System.Net.Http.Exception";
        }

        private static void OnEvent(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                var request = Read(e.Value, "Request");
                if (request != null)
                {
                    open[request] = clock.ElapsedMilliseconds;
                }
            }
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                var request = Read(e.Value, "Request");
                if (request != null)
                {
                    open.TryRemove(request, out _);
                }
            }
        }

        private static object Read(object payload, string name)
        {
            return payload?.GetType().GetProperty(name)?.GetValue(payload);
        }

        private sealed class Observer<T> : IObserver<T>
        {
            private readonly Action<T> next;

            public Observer(Action<T> next)
            {
                this.next = next;
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }

            public void OnNext(T value)
            {
                next(value);
            }
        }
    }
}
