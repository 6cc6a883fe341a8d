// The phone stand-in: hosts the real App on a text phone that tests and the console drive.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using AcademyMobileApp;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services.Interfaces;
using AcademyWebService;
using Plugin.Connectivity;
using Plugin.FilePicker;
using Plugin.Settings;
using Stormlion.PhotoBrowser;
using TEditor;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Switch = Xamarin.Forms.Switch;

namespace PhoneHost
{
    /// <summary>
    /// One phone with the app running on it. Xamarin.Forms keeps its state in statics, so there is one
    /// phone per process at a time: Start switches off the one before. Device lines (browser, dialer,
    /// mail, clipboard, photos, errors) stay on the screens drawn until the next command.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        private const int Quiet = 300;
        private const int LongQuiet = 1000;
        private const int SettleCap = 20000;
        private const string Help =
            "commands: tap N | type N <text> | enter N <text> | pick N <item or number> | toggle N | action N <menu text>"
            + " | back | menu | answer <button or text> | scroll | refresh | offline | online | file <path> | editor <text>"
            + " | notification N | screen | quit";

        private static readonly string[] pageVerbs = { "tap", "type", "enter", "pick", "toggle", "action", "menu", "scroll", "refresh" };
        private static readonly object startGate = new object();
        private static readonly HttpClient web = new HttpClient();
        private static Phone current;

        private readonly MainLoop loop = new MainLoop();
        private readonly List<string> deviceLines = new List<string>();
        private readonly List<object> dialogs = new List<object>();
        private readonly HashSet<Page> busyPages = new HashSet<Page>();
        private readonly ConditionalWeakTable<ListView, ListState> lists = new ConditionalWeakTable<ListView, ListState>();
        private readonly ConditionalWeakTable<WebView, WebState> webViews = new ConditionalWeakTable<WebView, WebState>();
        private readonly PhoneNotifications notifications = new PhoneNotifications();
        private readonly string storeFolder = Path.Combine(Path.GetTempPath(), "PhoneHost-" + Guid.NewGuid().ToString("N"));
        private List<Page> shownPages = new List<Page>();
        private List<Target> targets = new List<Target>();
        private List<ListView> screenLists = new List<ListView>();
        private int linesShown;
        private IDisposable service;
        private string settingsBefore;
        private bool settingsChanged;
        private bool syncing;
        private bool disposed;
        private Application app;

        private Phone()
        {
        }

        public string ServiceUrl { get; private set; }

        /// <summary>
        /// The in-process AcademyService when this phone started it, else null.
        /// </summary>
        public object Service { get; private set; }

        /// <summary>
        /// The last screen printed.
        /// </summary>
        public string Screen { get; private set; }

        /// <summary>
        /// Starts the app on a fresh phone. serviceAddress null starts the web service stand-in in this
        /// process on a free port; settingsFile, when given, is where Plugin.Settings keeps its values.
        /// </summary>
        public static Phone Start(string serviceAddress = null, string settingsFile = null)
        {
            lock (startGate)
            {
                current?.Dispose();
                var phone = new Phone();
                current = phone;
                try
                {
                    phone.Boot(serviceAddress, settingsFile);
                }
                catch
                {
                    phone.Dispose();
                    throw;
                }
                return phone;
            }
        }

        /// <summary>
        /// Runs one command on the phone's main thread, waits until the app has settled and returns
        /// the new screen.
        /// </summary>
        public string Do(string command)
        {
            CheckAlive();
            lock (deviceLines)
            {
                deviceLines.RemoveRange(0, linesShown);
                linesShown = 0;
            }
            string reply;
            try
            {
                reply = loop.Invoke(() => Execute(command ?? ""));
            }
            catch (PhoneException e)
            {
                reply = null;
                ReportError(e.InnerException);
            }
            return Refresh(reply, SettleCap);
        }

        /// <summary>
        /// Draws the screen again and again until it contains text or the time is up.
        /// </summary>
        public bool WaitFor(string text, int milliseconds = 10000)
        {
            CheckAlive();
            var watch = Stopwatch.StartNew();
            while (true)
            {
                int left = (int)Math.Max(0, milliseconds - watch.ElapsedMilliseconds);
                if (Refresh(null, left).Contains(text))
                {
                    return true;
                }
                if (watch.ElapsedMilliseconds >= milliseconds)
                {
                    return false;
                }
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            lock (startGate)
            {
                if (disposed)
                {
                    return;
                }
                disposed = true;
                if (current == this)
                {
                    current = null;
                }
            }
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
            MessagingCenter.Unsubscribe<Page, bool>(this, Page.BusySetSignalName);
            PhotoBrowser.Shown -= OnPhotosShown;
            PhotoBrowser.Closed -= OnPhotosClosed;
            DeviceActions.Performed -= OnDeviceAction;
            loop.Dispose();
            Ticker.SetDefault(null);
            if (Application.Current == app)
            {
                Application.ClearCurrent();
            }
            ClearStatics();
            CrossConnectivity.Current.IsConnected = true;
            CrossFilePicker.HandedPath = null;
            CrossTEditor.HandedText = null;
            if (settingsChanged)
            {
                CrossSettings.FilePath = settingsBefore;
            }
            service?.Dispose();
            try
            {
                Directory.Delete(storeFolder, true);
            }
            catch
            {
            }
        }

        private void Boot(string serviceAddress, string settingsFile)
        {
            if (serviceAddress == null)
            {
                var started = AcademyService.Start();
                service = started;
                Service = started;
                ServiceUrl = started.Url;
            }
            else
            {
                ServiceUrl = serviceAddress;
            }
            ServiceUrl = ServiceUrl.TrimEnd('/');
            if (settingsFile != null)
            {
                settingsBefore = CrossSettings.FilePath;
                settingsChanged = true;
                CrossSettings.FilePath = settingsFile;
            }
            CrossConnectivity.Current.IsConnected = true;
            CrossFilePicker.HandedPath = null;
            CrossTEditor.HandedText = null;
            PhotoBrowser.Shown += OnPhotosShown;
            PhotoBrowser.Closed += OnPhotosClosed;
            DeviceActions.Performed += OnDeviceAction;
            HttpWatch.Start();
            HttpWatch.Reset();
            LoadReferences(typeof(App).Assembly);

            ClearStatics();
            Device.PlatformServices = new PhonePlatformServices(loop, DeviceLine, storeFolder);
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.RightToLeft);
            Ticker.SetDefault(null);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new PhoneSystemResources());
            DependencyService.RegisterSingleton<INotificationManager>(notifications);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => OnDialog(page, args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => OnDialog(page, args));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, args) => OnDialog(page, args));
            MessagingCenter.Subscribe<Page, bool>(this, Page.BusySetSignalName, OnBusy);

            StaticValue.WebServiceDomain = ServiceUrl;
            StaticValue.WebSiteDomain = ServiceUrl;

            loop.Error = ReportError;
            loop.AfterWork = SyncPages;
            loop.Invoke(() =>
            {
                app = new App();
                Application.Current = app;
                app.SendStart();
                return true;
            });
            Refresh(null, SettleCap);
        }

        /// <summary>
        /// Loads the assemblies the app names, so DependencyService finds their [assembly: Dependency] types.
        /// </summary>
        private static void LoadReferences(Assembly assembly)
        {
            foreach (var name in assembly.GetReferencedAssemblies())
            {
                try
                {
                    Assembly.Load(name);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Forgets what the app before left in Xamarin.Forms' statics: its MessagingCenter
        /// subscriptions and the DependencyService instances it was given.
        /// </summary>
        private static void ClearStatics()
        {
            // MessagingCenter and DependencyService offer no public reset, so private members are
            // reached by reflection; where a member is not found, the ?. makes that step do
            // nothing.
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static)?.Invoke(null, null);
            var flags = BindingFlags.NonPublic | BindingFlags.Static;
            var implementations = typeof(DependencyService).GetField("DependencyImplementations", flags)?.GetValue(null) as System.Collections.IDictionary;
            var gate = typeof(DependencyService).GetField("s_dependencyLock", flags)?.GetValue(null) ?? new object();
            if (implementations != null)
            {
                lock (gate)
                {
                    implementations.Clear();
                }
            }
        }

        private void CheckAlive()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Phone");
            }
        }

        private string Refresh(string reply, int cap)
        {
            string screen = null;
            var watch = Stopwatch.StartNew();
            // Drawing can start work of its own, as when a web view begins loading its URL, so
            // after such a round the phone settles and draws again, at most eight rounds within
            // the cap.
            for (int round = 0; round < 8; round++)
            {
                Settle((int)Math.Max(0, cap - watch.ElapsedMilliseconds));
                bool more = false;
                try
                {
                    screen = loop.Invoke(() => Render(reply, out more));
                }
                catch (PhoneException e)
                {
                    ReportError(e.InnerException);
                    screen = (reply == null ? "" : reply + "\n") + "(the screen could not be drawn)\n" + string.Join("\n", DeviceLinesNow());
                }
                if (!more)
                {
                    break;
                }
            }
            Screen = screen;
            return screen;
        }

        /// <summary>
        /// Waits until the main loop has had nothing to do for a while and no HTTP request is open.
        /// While an async void method of the app is still running (and no dialog waits for the user)
        /// the quiet time is longer, for its Task.Delay.
        /// </summary>
        private void Settle(int cap)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < cap)
            {
                // A real phone never waits for the app; here the screen counts as settled once the
                // main loop has been idle 300 ms with no HTTP request open, or 1000 ms while an
                // async void method still runs and no dialog is open; e.g. idle 500 ms with one
                // such method running keeps waiting.
                long idle = loop.IdleFor();
                if (idle >= Quiet && HttpWatch.InFlight == 0 && (loop.Operations <= 0 || DialogCount() > 0 || idle >= LongQuiet))
                {
                    return;
                }
                Thread.Sleep(15);
            }
        }

        private List<string> DeviceLinesNow()
        {
            lock (deviceLines)
            {
                return new List<string>(deviceLines);
            }
        }

        private int DialogCount()
        {
            lock (dialogs)
            {
                return dialogs.Count;
            }
        }

        // ---- pages ----

        /// <summary>
        /// The page on the screen: the top modal page, else the main page; in a master-detail page the
        /// menu when it is open, else the detail; in a navigation page its top page.
        /// </summary>
        private Page CurrentPage()
        {
            if (app?.MainPage == null)
            {
                return null;
            }
            var modals = app.MainPage.Navigation.ModalStack;
            var page = modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage;
            while (true)
            {
                if (page is FlyoutPage flyout)
                {
                    page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                }
                else if (page is IPageContainer<Page> container && container.CurrentPage != null)
                {
                    page = container.CurrentPage;
                }
                else
                {
                    return page;
                }
            }
        }

        /// <summary>
        /// Pages in view, containers first: the top modal page or the main page, the open menu of a
        /// master-detail page and its detail, a navigation page's top page.
        /// </summary>
        private List<Page> VisiblePages()
        {
            var pages = new List<Page>();
            if (app?.MainPage == null)
            {
                return pages;
            }
            var modals = app.MainPage.Navigation.ModalStack;
            AddVisible(modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage, pages);
            return pages;
        }

        private static void AddVisible(Page page, List<Page> pages)
        {
            if (page == null)
            {
                return;
            }
            pages.Add(page);
            if (page is FlyoutPage flyout)
            {
                if (flyout.IsPresented)
                {
                    AddVisible(flyout.Flyout, pages);
                }
                AddVisible(flyout.Detail, pages);
            }
            else if (page is IPageContainer<Page> container)
            {
                AddVisible(container.CurrentPage, pages);
            }
        }

        /// <summary>
        /// What the platform's renderers do after every change: pages that are in the app get their
        /// platform switched on, pages that left the screen get Disappearing, pages that came get Appearing.
        /// </summary>
        private void SyncPages()
        {
            if (syncing || app == null)
            {
                return;
            }
            syncing = true;
            try
            {
                // Real renderers send Appearing and Disappearing as native views come and go; here
                // they come from comparing the pages in view before and after each piece of
                // main-thread work, gone pages first from the innermost out, and handlers that
                // navigate again are followed for at most ten rounds.
                for (int round = 0; round < 10; round++)
                {
                    EnablePages();
                    var now = VisiblePages();
                    var gone = shownPages.Where(p => !now.Contains(p)).Reverse().ToList();
                    var come = now.Where(p => !shownPages.Contains(p)).ToList();
                    if (gone.Count == 0 && come.Count == 0)
                    {
                        return;
                    }
                    shownPages = now;
                    foreach (var page in gone)
                    {
                        Guarded(page.SendDisappearing);
                    }
                    foreach (var page in come)
                    {
                        Guarded(page.SendAppearing);
                    }
                }
            }
            finally
            {
                syncing = false;
            }
        }

        private void EnablePages()
        {
            Enable(app.MainPage);
            foreach (var modal in app.MainPage?.Navigation.ModalStack ?? new List<Page>())
            {
                Enable(modal);
            }
        }

        private static void Enable(Page page)
        {
            if (page == null)
            {
                return;
            }
            // Every page under the main page and the modal stack is marked platform-enabled, which
            // on a device the renderers do when they build its native view.
            page.IsPlatformEnabled = true;
            foreach (var child in ((IElementController)page).LogicalChildren.OfType<Page>().ToList())
            {
                Enable(child);
            }
        }

        private void Guarded(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }

        /// <summary>
        /// True when page is in the running app (not a page of an app before, nor one taken off).
        /// </summary>
        private bool Belongs(Element page)
        {
            Element element = page;
            while (element.Parent != null)
            {
                element = element.Parent;
            }
            return element == app;
        }

        // ---- what the platform is told ----

        private void OnDialog(Page page, object args)
        {
            if (disposed || !Belongs(page))
            {
                return;
            }
            lock (dialogs)
            {
                dialogs.Add(args);
            }
        }

        private void OnBusy(Page page, bool busy)
        {
            lock (busyPages)
            {
                if (busy)
                {
                    busyPages.Add(page);
                }
                else
                {
                    busyPages.Remove(page);
                }
            }
        }

        private void OnPhotosShown(PhotoBrowser browser)
        {
            var photos = browser.Photos ?? new List<Photo>();
            var line = new StringBuilder("photos (" + photos.Count + "):");
            foreach (var photo in photos)
            {
                line.Append("\n  ").Append((ScreenWriter.Clean(photo.Title) + " " + photo.URL).Trim());
            }
            DeviceLine(line.ToString());
        }

        private void OnPhotosClosed()
        {
            DeviceLine("photos: closed");
        }

        private void OnDeviceAction(string line)
        {
            DeviceLine(line);
        }

        private void DeviceLine(string line)
        {
            lock (deviceLines)
            {
                deviceLines.Add(line);
            }
        }

        internal void ReportError(Exception e)
        {
            while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null)
            {
                e = e.InnerException;
            }
            string where = "";
            foreach (var frame in new StackTrace(e).GetFrames() ?? new StackFrame[0])
            {
                var method = frame.GetMethod();
                string name = method?.DeclaringType?.FullName ?? "";
                if (name.Length > 0 && !name.StartsWith("System.") && !name.StartsWith("Xamarin.") && !name.StartsWith("PhoneHost.") && !name.StartsWith("Microsoft."))
                {
                    where = " (at " + SourceName(name, method.Name) + ")";
                    break;
                }
            }
            DeviceLine("error: " + e.GetType().Name + ": " + e.Message + where);
        }

        /// <summary>
        /// Type.Method as written in the source, for lambdas and async methods too
        /// (HomePage+&lt;OnAppearing&gt;d__5.MoveNext is HomePage.OnAppearing).
        /// </summary>
        private static string SourceName(string type, string method)
        {
            var nested = Regex.Match(type, @"^(.*?)\+<([^>]*)>");
            if (nested.Success)
            {
                type = nested.Groups[1].Value;
                method = nested.Groups[2].Value.Length > 0 ? nested.Groups[2].Value : method;
            }
            type = Regex.Replace(type, @"\+<>c.*$", "");
            var lambda = Regex.Match(method, @"^<([^>]+)>");
            if (lambda.Success)
            {
                method = lambda.Groups[1].Value;
            }
            return type + "." + method;
        }

        internal ListState ListStateOf(ListView list)
        {
            return lists.GetValue(list, l => new ListState());
        }

        // ---- web views ----

        private sealed class WebState
        {
            public string Key;
            public string Html;
            public string Text;
        }

        /// <summary>
        /// Loads what a web view shows as a phone's browser engine would: a URL is fetched (with
        /// Navigating and Navigated sent), HTML is taken as given. Answers the page's text once loaded.
        /// </summary>
        internal string SeeWebView(WebView view, out bool started)
        {
            started = false;
            if (!webViews.TryGetValue(view, out var state))
            {
                state = new WebState();
                webViews.Add(view, state);
                ((IWebViewController)view).EvaluateJavaScriptRequested += script => Task.FromResult(Evaluate(state.Html, script));
            }
            var source = view.Source;
            // The key is the URL, or the base URL with the HTML; while Source gives the same key
            // the saved text is returned and nothing loads again, and an HTML source is never
            // fetched.
            string key = source is UrlWebViewSource url ? "url " + url.Url : source is HtmlWebViewSource html ? "html " + html.BaseUrl + " " + html.Html : null;
            if (key == state.Key)
            {
                return state.Text;
            }
            state.Key = key;
            state.Html = (source as HtmlWebViewSource)?.Html;
            state.Text = null;
            if (source is UrlWebViewSource page && !string.IsNullOrEmpty(page.Url))
            {
                started = true;
                LoadPage(view, page, state, key);
            }
            return state.Text;
        }

        private async void LoadPage(WebView view, UrlWebViewSource source, WebState state, string key)
        {
            var controller = (IWebViewController)view;
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, source.Url);
            controller.SendNavigating(navigating);
            if (navigating.Cancel)
            {
                state.Text = "(navigation cancelled)";
                return;
            }
            string html = null;
            string text;
            var result = WebNavigationResult.Success;
            try
            {
                // Unlike a real web view, only the document at the URL is fetched, with one
                // HttpClient shared by every phone, and no scripts, images or styles load; a
                // status that is not success still shows the body, e.g. a 404 puts "(404) " before
                // its text, and Navigated then reports Failure.
                var response = await web.GetAsync(source.Url);
                html = await response.Content.ReadAsStringAsync();
                text = ScreenWriter.StripHtml(html);
                if (!response.IsSuccessStatusCode)
                {
                    result = WebNavigationResult.Failure;
                    text = "(" + (int)response.StatusCode + ") " + text;
                }
            }
            catch (Exception e)
            {
                result = WebNavigationResult.Failure;
                text = "(could not load: " + e.Message + ")";
            }
            if (state.Key != key || disposed)
            {
                return;
            }
            state.Html = html;
            state.Text = text;
            controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, source.Url, result));
        }

        /// <summary>
        /// The phone's script engine knows one kind of script, the kind the app runs: reading an
        /// element of the page by id (value, innerText, innerHTML, textContent). Answers as Android
        /// does, JSON text, "null" when there is nothing.
        /// </summary>
        private static string Evaluate(string html, string script)
        {
            // Unlike a real engine, which runs any script, only a getElementById read is
            // understood and anything else answers "null"; e.g. HTML <input id="a"
            // value="x&amp;y"> with document.getElementById('a').value answers "x&y" in quotes.
            var call = Regex.Match(script ?? "", @"document\.getElementById\(\s*['""]([^'""]+)['""]\s*\)\.(value|innerText|innerHTML|textContent)");
            if (html == null || !call.Success)
            {
                return "null";
            }
            string id = Regex.Escape(call.Groups[1].Value);
            var element = Regex.Match(html, @"<(\w+)\b[^>]*\bid\s*=\s*['""]" + id + @"['""][^>]*>", RegexOptions.IgnoreCase);
            if (!element.Success)
            {
                return "null";
            }
            string tag = element.Groups[1].Value;
            string value;
            var attribute = Regex.Match(element.Value, @"\bvalue\s*=\s*(['""])(.*?)\1", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (call.Groups[2].Value == "value" && (attribute.Success || tag.Equals("input", StringComparison.OrdinalIgnoreCase)))
            {
                value = attribute.Success ? System.Net.WebUtility.HtmlDecode(attribute.Groups[2].Value) : "";
            }
            else
            {
                int start = element.Index + element.Length;
                // The inner part runs to the first closing tag of the same name, so an element
                // holding a nested one of its own tag is cut short, unlike a real DOM.
                int end = html.IndexOf("</" + tag, start, StringComparison.OrdinalIgnoreCase);
                string inner = end < 0 ? "" : html.Substring(start, end - start);
                value = call.Groups[2].Value == "innerHTML" ? inner : System.Net.WebUtility.HtmlDecode(Regex.Replace(inner, "<[^>]*>", ""));
            }
            return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        // ---- the screen ----

        private string Render(string reply, out bool more)
        {
            var screen = new StringBuilder();
            if (!string.IsNullOrEmpty(reply))
            {
                screen.AppendLine(reply);
            }
            var writer = new ScreenWriter(this);
            var page = CurrentPage();
            if (page == null)
            {
                screen.AppendLine("(no page)");
            }
            else
            {
                string title = ScreenWriter.Clean(page.Title);
                string name = page.GetType().Name;
                screen.AppendLine(title.Length > 0 ? "== " + title + " == (" + name + ")" : "== " + name + " ==");
                if (!CrossConnectivity.Current.IsConnected)
                {
                    screen.AppendLine("(offline)");
                }
                lock (busyPages)
                {
                    if (VisiblePages().Any(p => busyPages.Contains(p)))
                    {
                        screen.AppendLine("busy…");
                    }
                }
                writer.WriteToolbar(page);
                writer.WritePage(page);
                screen.Append(writer.Text);
            }
            object dialog = null;
            lock (dialogs)
            {
                if (dialogs.Count > 0)
                {
                    dialog = dialogs[dialogs.Count - 1];
                }
            }
            switch (dialog)
            {
                case AlertArguments alert:
                    screen.AppendLine("alert: " + DialogText(alert.Title, alert.Message) + Buttons(DialogButtons(alert)));
                    break;
                case ActionSheetArguments sheet:
                    screen.AppendLine("action sheet: " + ScreenWriter.Clean(sheet.Title));
                    screen.AppendLine("actions:" + Buttons(DialogButtons(sheet)));
                    break;
                case PromptArguments prompt:
                    string placeholder = ScreenWriter.Clean(prompt.Placeholder);
                    screen.AppendLine("prompt: " + DialogText(prompt.Title, prompt.Message) + (placeholder.Length > 0 ? " (" + placeholder + ")" : "") + Buttons(DialogButtons(prompt)));
                    break;
            }
            foreach (var notification in notifications.Pending())
            {
                screen.AppendLine("notification " + notification.Id + ": " + ScreenWriter.Clean(notification.Title) + " / " + ScreenWriter.Clean(notification.Message));
            }
            lock (deviceLines)
            {
                foreach (var line in deviceLines)
                {
                    screen.AppendLine(line);
                }
                linesShown = deviceLines.Count;
            }
            targets = writer.Targets;
            screenLists = writer.Lists;
            more = writer.CausedWork;
            return screen.ToString().TrimEnd();
        }

        private static string DialogText(string title, string message)
        {
            return ScreenWriter.Clean(title) + " / " + ScreenWriter.Clean(message) + " /";
        }

        private static string Buttons(List<string> buttons)
        {
            return string.Concat(buttons.Select(b => " [" + ScreenWriter.Clean(b) + "]"));
        }

        // ---- commands ----

        private string Execute(string command)
        {
            command = command.Trim();
            int space = command.IndexOf(' ');
            string verb = (space < 0 ? command : command.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            // While a dialog is open, the page under it takes no input, as on a phone; back and
            // answer still work.
            if (DialogCount() > 0 && pageVerbs.Contains(verb))
            {
                return "a dialog is open: answer it (answer <button>) or press back";
            }
            switch (verb)
            {
                case "tap":
                    return WithTarget(verb, rest, (target, text) => Tap(target));
                case "type":
                    return WithTarget(verb, rest, (target, text) => Type(target, text, false));
                case "enter":
                    return WithTarget(verb, rest, (target, text) => Type(target, text, true));
                case "pick":
                    return WithTarget(verb, rest, Pick);
                case "toggle":
                    return WithTarget(verb, rest, (target, text) => Toggle(target));
                case "action":
                    return WithTarget(verb, rest, ContextAction);
                case "back":
                    return Back();
                case "menu":
                    return Menu();
                case "answer":
                    return Answer(rest);
                case "scroll":
                    return Scroll();
                case "refresh":
                    return PullToRefresh();
                case "offline":
                    CrossConnectivity.Current.IsConnected = false;
                    return "connection off";
                case "online":
                    CrossConnectivity.Current.IsConnected = true;
                    return "connection on";
                case "file":
                    return HandFile(rest);
                case "editor":
                    CrossTEditor.HandedText = rest;
                    return "editor text handed";
                case "notification":
                    return TapNotification(rest);
                case "screen":
                    return null;
                case "quit":
                    return "quit ends the console program only";
                default:
                    return Help;
            }
        }

        private string WithTarget(string verb, string rest, Func<Target, string, string> action)
        {
            int space = rest.IndexOf(' ');
            string number = space < 0 ? rest : rest.Substring(0, space);
            string text = space < 0 ? "" : rest.Substring(space + 1);
            if (!int.TryParse(number, out int n))
            {
                return "usage: " + verb + " N" + (verb == "tap" || verb == "toggle" ? "" : " <text>");
            }
            if (n < 1 || n > targets.Count)
            {
                return "no view " + n;
            }
            return action(targets[n - 1], text);
        }

        private static string Tap(Target target)
        {
            switch (target.Kind)
            {
                case TargetKind.Toolbar:
                    var item = (ToolbarItem)target.Element;
                    if (!item.IsEnabled)
                    {
                        return "toolbar item is disabled";
                    }
                    ((IMenuItemController)item).Activate();
                    return null;
                // No touch is simulated for buttons: Pressed, Released and Clicked go out at once
                // in that order, so a handler never sees a press held down or a finger that slides
                // off.
                case TargetKind.Button:
                    var button = (Button)target.Element;
                    if (!button.IsEnabled)
                    {
                        return "button is disabled";
                    }
                    ((IButtonController)button).SendPressed();
                    ((IButtonController)button).SendReleased();
                    ((IButtonController)button).SendClicked();
                    return null;
                case TargetKind.ImageButton:
                    var imageButton = (ImageButton)target.Element;
                    if (!imageButton.IsEnabled)
                    {
                        return "button is disabled";
                    }
                    imageButton.SendPressed();
                    imageButton.SendReleased();
                    imageButton.SendClicked();
                    return null;
                case TargetKind.Tap:
                    return SendTaps(target.TapView);
                case TargetKind.Row:
                    var cell = (Cell)target.Element;
                    if (!cell.IsEnabled)
                    {
                        return "row is disabled";
                    }
                    if (target.TapView != null)
                    {
                        return SendTaps(target.TapView);
                    }
                    target.List.NotifyRowTapped(target.Group, target.Index, cell, false);
                    return null;
                case TargetKind.Switch:
                case TargetKind.CheckBox:
                    return Toggle(target);
                default:
                    return "use type, pick or toggle for that";
            }
        }

        private static string SendTaps(View view)
        {
            if (!view.IsEnabled)
            {
                return "that is disabled";
            }
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
            {
                tap.SendTapped(view);
            }
            return null;
        }

        private static string Type(Target target, string text, bool enter)
        {
            switch (target.Element)
            {
                case InputView input when target.Kind == TargetKind.Entry || target.Kind == TargetKind.Editor || target.Kind == TargetKind.SearchBar:
                    if (!input.IsEnabled || input.IsReadOnly)
                    {
                        return "that field does not take text";
                    }
                    // As the platform's text field refuses characters past MaxLength, longer text
                    // is cut; with MaxLength 5, "abcdefg" becomes "abcde". With enter, Completed
                    // follows, or the search button for a search bar.
                    if (text.Length > input.MaxLength)
                    {
                        text = text.Substring(0, input.MaxLength);
                    }
                    input.SetValueFromRenderer(InputView.TextProperty, text);
                    if (enter)
                    {
                        if (input is Entry entry)
                        {
                            entry.SendCompleted();
                        }
                        else if (input is Editor editor)
                        {
                            editor.SendCompleted();
                        }
                        else if (input is SearchBar search)
                        {
                            ((ISearchBarController)search).OnSearchButtonPressed();
                        }
                    }
                    return null;
                case EntryCell cell:
                    cell.Text = text;
                    if (enter)
                    {
                        cell.SendCompleted();
                    }
                    return null;
                default:
                    return "that is not a text field";
            }
        }

        private static string Pick(Target target, string text)
        {
            text = text.Trim();
            switch (target.Element)
            {
                case Picker picker:
                    if (!picker.IsEnabled)
                    {
                        return "picker is disabled";
                    }
                    var items = picker.Items.Select(ScreenWriter.Clean).ToList();
                    // An item is found by its text, then by its text ignoring case, then by its
                    // position counted from 1; with items A, B, C, both "b" and "2" select index
                    // 1.
                    int index = items.IndexOf(text);
                    if (index < 0)
                    {
                        index = items.FindIndex(i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase));
                    }
                    if (index < 0 && int.TryParse(text, out int number) && number >= 1 && number <= items.Count)
                    {
                        index = number - 1;
                    }
                    if (index < 0)
                    {
                        return "no item \"" + text + "\" (items: " + string.Join(" / ", items) + ")";
                    }
                    picker.SetValueFromRenderer(Picker.SelectedIndexProperty, index);
                    return null;
                case DatePicker date:
                    if (!DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var day))
                    {
                        return "usage: pick N yyyy-mm-dd";
                    }
                    date.SetValueFromRenderer(DatePicker.DateProperty, day.Date);
                    return null;
                case TimePicker time:
                    if (!TimeSpan.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, out var span))
                    {
                        return "usage: pick N hh:mm";
                    }
                    time.SetValueFromRenderer(TimePicker.TimeProperty, span);
                    return null;
                default:
                    return "that is not a picker";
            }
        }

        private static string Toggle(Target target)
        {
            switch (target.Element)
            {
                case Switch toggle:
                    if (!toggle.IsEnabled)
                    {
                        return "switch is disabled";
                    }
                    toggle.SetValueFromRenderer(Switch.IsToggledProperty, !toggle.IsToggled);
                    return null;
                case CheckBox check:
                    if (!check.IsEnabled)
                    {
                        return "checkbox is disabled";
                    }
                    check.SetValueFromRenderer(CheckBox.IsCheckedProperty, !check.IsChecked);
                    return null;
                case SwitchCell cell:
                    cell.On = !cell.On;
                    return null;
                default:
                    return "that is not a switch";
            }
        }

        private static string ContextAction(Target target, string text)
        {
            var cell = target.Element as Cell;
            if (target.Kind != TargetKind.Row || cell == null || !cell.HasContextActions)
            {
                return "that row has no actions";
            }
            text = ScreenWriter.Clean(text);
            var item = cell.ContextActions.FirstOrDefault(a => ScreenWriter.Clean(a.Text) == text)
                ?? cell.ContextActions.FirstOrDefault(a => string.Equals(ScreenWriter.Clean(a.Text), text, StringComparison.OrdinalIgnoreCase));
            if (item == null)
            {
                return "no action \"" + text + "\" (actions: " + string.Join(" / ", cell.ContextActions.Select(a => ScreenWriter.Clean(a.Text))) + ")";
            }
            if (!item.IsEnabled)
            {
                return "that action is disabled";
            }
            ((IMenuItemController)item).Activate();
            return null;
        }

        /// <summary>
        /// The back key: closes a dialog (as cancel), else the open menu, else goes back a page.
        /// </summary>
        private string Back()
        {
            object dialog = null;
            lock (dialogs)
            {
                if (dialogs.Count > 0)
                {
                    dialog = dialogs[dialogs.Count - 1];
                    dialogs.RemoveAt(dialogs.Count - 1);
                }
            }
            if (dialog != null)
            {
                Close(dialog, null);
                return "dialog cancelled";
            }
            if (app?.MainPage == null)
            {
                return "no page";
            }
            var modals = app.MainPage.Navigation.ModalStack;
            var top = modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage;
            // As on Android, back first closes an open menu unless the menu page handles the key
            // itself; a menu that cannot be closed passes the key on to the page.
            if (top is FlyoutPage flyout && flyout.IsPresented && ((IFlyoutPageController)flyout).CanChangeIsPresented)
            {
                if (!flyout.Flyout.SendBackButtonPressed())
                {
                    flyout.IsPresented = false;
                }
                return null;
            }
            if (!top.SendBackButtonPressed())
            {
                // On a phone, back on the first page would leave the app; here the app keeps
                // running and only this message is shown.
                return "nothing to go back to (the phone would leave the app)";
            }
            return null;
        }

        private string Menu()
        {
            var page = CurrentPage();
            for (Element element = page; element != null; element = element.Parent)
            {
                if (element is FlyoutPage flyout)
                {
                    if (!((IFlyoutPageController)flyout).CanChangeIsPresented)
                    {
                        return "the menu cannot be closed";
                    }
                    flyout.IsPresented = !flyout.IsPresented;
                    return null;
                }
            }
            return "this page has no menu";
        }

        private string Answer(string text)
        {
            text = text.Trim();
            object dialog;
            lock (dialogs)
            {
                if (dialogs.Count == 0)
                {
                    return "no dialog to answer";
                }
                dialog = dialogs[dialogs.Count - 1];
            }
            string result = null;
            var buttons = DialogButtons(dialog);
            // A number picks a button by position, except in a prompt, where it is the typed
            // answer, and when a button is labelled with that number; e.g. an alert with OK and
            // Cancel answered with "2" gives Cancel.
            if (int.TryParse(text, out int position) && position >= 1 && position <= buttons.Count && !(dialog is PromptArguments) && !buttons.Any(b => Same(text, b)))
            {
                text = ScreenWriter.Clean(buttons[position - 1]);
            }
            switch (dialog)
            {
                case AlertArguments alert:
                    if (!Same(text, alert.Accept) && !Same(text, alert.Cancel))
                    {
                        return "no button \"" + text + "\" (buttons:" + Buttons(DialogButtons(alert)) + ")";
                    }
                    result = Same(text, alert.Accept) ? "accept" : null;
                    break;
                case ActionSheetArguments sheet:
                    result = buttons.FirstOrDefault(b => Same(text, b));
                    if (result == null)
                    {
                        return "no choice \"" + text + "\" (actions:" + Buttons(buttons) + ")";
                    }
                    break;
                case PromptArguments prompt:
                    if (Same(text, prompt.Cancel))
                    {
                        result = null;
                    }
                    else
                    {
                        // Answering with the accept button's text returns the initial value, empty
                        // when there is none, as pressing OK without typing would; any other text
                        // counts as typed and accepted.
                        result = Same(text, prompt.Accept) ? (prompt.InitialValue ?? "") : text;
                    }
                    break;
            }
            lock (dialogs)
            {
                dialogs.Remove(dialog);
            }
            Close(dialog, result);
            return null;
        }

        /// <summary>
        /// The buttons of a dialog in the order the screen shows them.
        /// </summary>
        private static List<string> DialogButtons(object dialog)
        {
            var buttons = new List<string>();
            switch (dialog)
            {
                case AlertArguments alert:
                    buttons.Add(alert.Accept);
                    buttons.Add(alert.Cancel);
                    break;
                case ActionSheetArguments sheet:
                    buttons.AddRange(sheet.Buttons ?? new string[0]);
                    buttons.Add(sheet.Destruction);
                    buttons.Add(sheet.Cancel);
                    break;
                case PromptArguments prompt:
                    buttons.Add(prompt.Accept);
                    buttons.Add(prompt.Cancel);
                    break;
            }
            return buttons.Where(b => !string.IsNullOrEmpty(b)).ToList();
        }

        private static bool Same(string text, string button)
        {
            return !string.IsNullOrEmpty(button) && string.Equals(text, ScreenWriter.Clean(button), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Closes a dialog: for an alert result "accept" is true and null false; an action sheet or
        /// prompt gets result as its answer (null: cancelled).
        /// </summary>
        private static void Close(object dialog, string result)
        {
            switch (dialog)
            {
                case AlertArguments alert:
                    alert.SetResult(result == "accept");
                    break;
                case ActionSheetArguments sheet:
                    sheet.SetResult(result ?? sheet.Cancel);
                    break;
                case PromptArguments prompt:
                    prompt.SetResult(result);
                    break;
            }
        }

        private string Scroll()
        {
            if (screenLists.Count == 0)
            {
                return "nothing to scroll";
            }
            foreach (var list in screenLists)
            {
                var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                int rows = 0;
                if (list.IsGroupingEnabled)
                {
                    for (int g = 0; g < items.Count; g++)
                    {
                        rows += items.GetGroup(g).Count;
                    }
                }
                else
                {
                    rows = items.Count;
                }
                // There is no step-by-step scrolling: every list on screen jumps to its end,
                // counting the rows of all groups when grouped, e.g. groups of 3 and 4 rows give
                // 7.
                ListStateOf(list).ScrolledTo = rows;
            }
            return "scrolled to the end";
        }

        private string PullToRefresh()
        {
            var pulled = screenLists.Where(l => l.IsPullToRefreshEnabled && l.IsEnabled).ToList();
            if (pulled.Count == 0)
            {
                return "nothing to refresh";
            }
            foreach (var list in pulled)
            {
                ((IListViewController)list).SendRefreshing();
            }
            return null;
        }

        private static string HandFile(string path)
        {
            path = path.Trim();
            if (path.Length == 0)
            {
                CrossFilePicker.HandedPath = null;
                return "file picker will cancel";
            }
            path = Path.GetFullPath(path);
            if (!File.Exists(path))
            {
                return "no file " + path;
            }
            CrossFilePicker.HandedPath = path;
            return "file handed: " + path;
        }

        private string TapNotification(string rest)
        {
            if (!int.TryParse(rest.Trim(), out int id))
            {
                return "usage: notification N";
            }
            var notification = notifications.Take(id);
            if (notification == null)
            {
                return "no notification " + id;
            }
            // Tapping takes the notification off the pending list and hands its title and message
            // to the app as if it had just arrived.
            notifications.ReceiveNotification(notification.Title, notification.Message);
            return null;
        }
    }
}
