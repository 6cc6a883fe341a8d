// Stand-in for the academy's web service: the host, its start and stop, tokens and small helpers.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using Microsoft.Extensions.FileProviders;

namespace AcademyWebService
{
    /// <summary>
    /// One running copy of the service with its own data (a fresh read of seed.json), tokens and
    /// upload folder. Requests are served one at a time, so the handlers need no locks.
    /// </summary>
    public sealed partial class AcademyService : IDisposable
    {
        readonly WebApplication _app;
        readonly Store _db;
        readonly string _folder;
        readonly Dictionary<string, Who> _tokens = new Dictionary<string, Who>();
        readonly SemaphoreSlim _gate = new SemaphoreSlim(1, 1);
        // The request being served: its scheme and host, and whom its token names (null if none).
        string _site;
        Who? _user;

        public string Url { get; private set; }

        /// <summary>
        /// For tests only (no route reaches it): while set, every request is answered 503, as a
        /// server that is down.
        /// </summary>
        public bool Down { get; set; }

        AcademyService(string[] args)
        {
            var json = new JsonSerializerOptions(JsonSerializerDefaults.Web) { PropertyNamingPolicy = null, ReadCommentHandling = JsonCommentHandling.Skip };
            string seed = Path.Combine(Path.GetDirectoryName(typeof(AcademyService).Assembly.Location), "seed.json");
            _db = JsonSerializer.Deserialize<Store>(File.ReadAllText(seed), json);
            foreach (var att in _db.TeacherAtts)
            {
                att.TAttdate = Shamsi(att.TAttStart.Value);
                att.TAttStartTime = att.TAttStart.Value.ToString("HH:mm");
                att.TAttTotal = (int?)(att.TAttEnd - att.TAttStart)?.TotalMinutes;
            }
            _folder = Directory.CreateTempSubdirectory("AcademyFiles").FullName;
            foreach (var file in _db.Files)
            {
                File.WriteAllText(Path.Combine(_folder, Path.GetFileName(file.FileAddress)), file.FileName);
            }

            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o =>
            {
                o.SerializerOptions.PropertyNamingPolicy = null;
                o.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            });
            _app = builder.Build();
            _app.Use(async (context, next) =>
            {
                if (Down)
                {
                    context.Response.StatusCode = 503;
                    return;
                }
                await _gate.WaitAsync();
                try
                {
                    _site = context.Request.Scheme + "://" + context.Request.Host;
                    string auth = context.Request.Headers.Authorization;
                    _user = auth != null && auth.StartsWith("Bearer ") && _tokens.TryGetValue(auth.Substring(7).Trim(), out var who) ? who : null;
                    await next(context);
                }
                finally
                {
                    _gate.Release();
                }
            });
            _app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(_folder), RequestPath = "/Files", ServeUnknownFileTypes = true });
            MapRoutes();
        }

        /// <summary>
        /// Starts a copy on the given address (port 0 picks a free one) and returns once it listens.
        /// </summary>
        public static AcademyService Start(string url = "http://127.0.0.1:0")
        {
            var service = new AcademyService(new[] { "--urls", url });
            service._app.StartAsync().GetAwaiter().GetResult();
            service.Url = service._app.Urls.First().TrimEnd('/');
            return service;
        }

        /// <summary>
        /// The standalone start: serves until stopped (Ctrl+C).
        /// </summary>
        internal static void Run(string[] args)
        {
            var service = new AcademyService(args);
            try
            {
                service._app.Run();
            }
            finally
            {
                Directory.Delete(service._folder, true);
            }
        }

        /// <summary>
        /// For tests only (no route reaches it): marks a registration fully paid.
        /// </summary>
        public void MarkPaid(int regId)
        {
            _gate.Wait();
            try
            {
                var reg = _db.Regs.First(r => r.RId == regId);
                reg.RShDar = _db.Courses.First(c => c.CId == reg.CId).CShKol;
                reg.Rlock = 1;
            }
            finally
            {
                _gate.Release();
            }
        }

        public void Dispose()
        {
            _app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)_app).Dispose();
            Directory.Delete(_folder, true);
        }

        // A stored picture path made absolute on the address the request came to.
        string Pic(string path) => string.IsNullOrEmpty(path) || path.Contains("://") ? path : _site + path;

        // Saves uploaded bytes under a fresh name and gives the site-relative address.
        string Save(byte[] bytes, string extension)
        {
            string name = Guid.NewGuid().ToString("N") + extension;
            File.WriteAllBytes(Path.Combine(_folder, name), bytes);
            return "/Files/" + name;
        }

        static bool Has(string text, string key) => string.IsNullOrWhiteSpace(key) || (text ?? "").Contains(key.Trim(), StringComparison.OrdinalIgnoreCase);

        static List<T> Page<T>(IEnumerable<T> items, int pageIndex, int pageSize) => items.Skip(Math.Max(pageIndex, 0)).Take(Math.Max(pageSize, 0)).ToList();

        static int NextId<T>(List<T> items, Func<T, int> id) => items.Count == 0 ? 1 : items.Max(id) + 1;

        static string Shamsi(DateTime date)
        {
            var calendar = new PersianCalendar();
            return $"{calendar.GetYear(date):0000}/{calendar.GetMonth(date):00}/{calendar.GetDayOfMonth(date):00}";
        }
    }
}
