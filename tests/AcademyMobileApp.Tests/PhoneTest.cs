using System;
using System.IO;
using System.Text.RegularExpressions;
using PhoneHost;
using Xunit;

namespace AcademyMobileApp.Tests
{
    /// <summary>
    /// Each test runs the real App on the phone stand-in against a fresh web-service stand-in, with
    /// its own settings file, and drives it with the phone's commands.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        readonly string _settings = Path.GetTempFileName();

        protected PhoneTest()
        {
            Phone = Phone.Start(null, _settings);
        }

        protected Phone Phone { get; }

        protected AcademyWebService.AcademyService Service => (AcademyWebService.AcademyService)Phone.Service;

        protected string Screen => Phone.Screen;

        protected string Do(string command) => Phone.Do(command);

        /// <summary>
        /// The number of the first numbered line on the screen that holds the text.
        /// </summary>
        protected int Find(string text)
        {
            foreach (var line in Screen.Split('\n'))
            {
                var match = Regex.Match(line, @"^\s*\[(\d+)\]");
                if (match.Success && line.Contains(text))
                    return int.Parse(match.Groups[1].Value);
            }
            throw new Xunit.Sdk.XunitException("no line with '" + text + "' on the screen:\n" + Screen);
        }

        protected string Tap(string text) => Do("tap " + Find(text));

        protected string Type(string text, string value) => Do("type " + Find(text) + " " + value);

        protected void Shows(string text)
        {
            Assert.True(Phone.WaitFor(text), "expected '" + text + "' on the screen:\n" + Screen);
        }

        /// <summary>
        /// Logs in from the menu's header as a seeded user and waits for the panel.
        /// </summary>
        protected void LogIn(string userName, string password, bool teacher = false)
        {
            Do("menu");
            Tap("کاربر مهمان");
            Type("entry (نام کاربری", userName);
            Type("entry (رمز ورود", password);
            if (teacher)
                Do("toggle " + Find("switch off"));
            Tap("button: ورود");
        }

        public void Dispose()
        {
            Phone.Dispose();
            File.Delete(_settings);
        }
    }
}
