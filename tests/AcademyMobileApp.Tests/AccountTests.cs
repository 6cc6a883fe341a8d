/*
 * Drives the app on a simulated phone through sign-up, log-in, log-out, profile edits and panel
 * navigation, checking the screen's text after each step. AccountTests uses PhoneTest's helpers:
 * Tap and Do return the screen text, Shows waits for a line, and LogIn signs in as a student or,
 * with teacher: true, as a teacher. With Service.Down set, the tests expect the page's own failure
 * message and no "error: " line. AccountRestartTests starts Phone itself, twice on one temporary
 * settings file, so values stored at log-in are still there after the restart.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AcademyMobileApp.Views;
using PhoneHost;
using Plugin.Settings;
using Xamarin.Forms;
using Xunit;

namespace AcademyMobileApp.Tests
{
    public class AccountTests : PhoneTest
    {
        /// <summary>
        /// Opens the sign-up page from the menu and fills every field; the caller taps the button.
        /// </summary>
        void OpenSignUp(string codeMeli, string mobile, string email, string userName, string repeat)
        {
            // Shared by the sign-up tests: the password is fixed at "9999", so passing "9999" as
            // repeat gives a matching confirmation and any other value a mismatch.
            Do("menu");
            Tap("row: ثبت نام هنرجو");
            // The closing parenthesis keeps this label from also matching the last-name and
            // user-name entries, whose labels begin with the same word.
            Type("entry (نام)", "نگار");
            Type("entry (نام خانوادگی", "موسوی");
            Type("entry (کد ملی", codeMeli);
            Type("entry (موبایل", mobile);
            Type("entry (پست الکترونیک", email);
            Type("entry (نام کاربری", userName);
            Type("entry (رمز عبور", "9999");
            Type("entry (تکرار رمز عبور", repeat);
        }

        void SignUpSays(string message)
        {
            // After the message, back closes it and leaves the form filled, so callers change one
            // field and submit again.
            Tap("button: ثبت اطاعات");
            Shows("MessageView: " + message);
            Do("back");
        }

        /// <summary>
        /// Back until the page shows: a back first closes a page's open message (such as "no data").
        /// </summary>
        void BackTo(string page)
        {
            // The loop body is empty because the condition does the work: each back returns the
            // new screen, and the loop stops once it holds the page marker. After three backs it
            // gives up without failing, and the caller's next step is what notices.
            for (int i = 0; i < 3 && !Do("back").Contains(page); i++)
            {
            }
        }

        [Fact]
        public void J09_SignUpCreatesTheStudentAndLogsIn()
        {
            OpenSignUp("1234567890", "09121234567", "negar@example.com", "negar", "9999");
            // The first submit goes to a failing service: the page must show its failure message
            // and drop the loading line.
            Service.Down = true;
            Tap("button: ثبت اطاعات");
            Shows("MessageView: ثبت نام با خطا مواجه شد !!!");
            Assert.DoesNotContain("loading…", Screen);
            Assert.DoesNotContain("error: ", Screen);
            Service.Down = false;
            Do("back");

            // No field is typed again: the same filled form is submitted once the service is back,
            // so the failure must not clear it.
            Tap("button: ثبت اطاعات");
            Shows("(StudentPanelPage)");
            Assert.Contains("label: نگار موسوی", Screen);

            // The menu header now shows the new student's name and the sign-up row is gone, which
            // means sign-up also logged the user in.
            Do("menu");
            Assert.Contains("label: نگار موسوی", Screen);
            Assert.DoesNotContain("row: ثبت نام هنرجو", Screen);
        }

        [Fact]
        public void J10_LogInAsStudentAndTeacherThenLogOut()
        {
            LogIn("ali", "1111");
            Shows("(StudentPanelPage)");
            Assert.Contains("label: علی احمدی", Screen);
            // The panel shows the account's picture by its path on the service.
            Assert.Contains("/Files/student1.jpg", Screen);
            Tap("ButtonView: خروج از حساب");
            Shows("(HomePage)");

            LogIn("mina", "5555", teacher: true);
            Shows("(TeacherPanelPage)");
            Assert.Contains("label: مینا حسینی", Screen);
            // Leaving the panel and tapping the teacher layout reopens it without a new log-in, so
            // the session survives navigation.
            Do("back");
            Tap("layout: مدرس");
            Shows("(TeacherPanelPage)");
            Do("menu");
            // Logging out from the menu puts back the guest header and the sign-up row.
            Tap("row: خروج از حساب کاربری");
            Do("menu");
            Assert.Contains("کاربر مهمان", Screen);
            Assert.Contains("row: ثبت نام هنرجو", Screen);
        }

        [Fact]
        public void J16_ProfilesShowAndSaveEdits()
        {
            LogIn("sara", "2222");
            Tap("ButtonView: پروفایل کاربری");
            Shows("entry (تلفن همراه): 09123456782");
            // The saved address must be read back when the profile is opened again, not just kept
            // on the open page.
            Type("entry (نشانی", "شیراز");
            Tap("button: ذخیره");
            Shows("اطلاعات با موفقیت ذخیره شد");
            Do("back");
            Tap("ButtonView: پروفایل کاربری");
            Shows("entry (نشانی): شیراز");
            Do("back");
            // Logs out first, so the teacher log-in starts from a guest session.
            Tap("ButtonView: خروج از حساب");

            LogIn("hamid", "6666", teacher: true);
            Tap("ButtonView: پروفایل کاربری");
            Shows("entry (نام خانوادگی): رضایی");
            Type("entry (تلفن همراه", "09129998877");
            Tap("button: ذخیره");
            Shows("اطلاعات با موفقیت ذخیره شد");
            Do("back");
            Tap("ButtonView: پروفایل کاربری");
            Shows("entry (تلفن همراه): 09129998877");
        }

        [Fact]
        public void J17_OnlineExamsAreNotAvailable()
        {
            LogIn("reza", "3333");
            Tap("ButtonView: آزمون های آنلاین");
            // The alert has an empty title. Closing it must leave the student panel in place.
            Shows("alert:  / این آیتم در حال حاضر در دسترس نیست !!! / [بستن]");
            Do("answer بستن");
            Assert.Contains("(StudentPanelPage)", Screen);
        }

        /// <summary>
        /// The profile, online-exam and log-out buttons are the J16, J17 and J10 tests'.
        /// </summary>
        [Fact]
        public void PanelButtonsOpenTheirPages()
        {
            LogIn("neda", "4444");
            Shows("(StudentPanelPage)");
            // Each pair is a panel button and the page name the screen shows in parentheses. The
            // new-registration button opens CourseItemsPage, while the courses button opens
            // RegItemsPage, the student's own registrations.
            foreach (var (button, page) in new[] { ("ثبت نام جدید", "CourseItemsPage"), ("دوره ها", "RegItemsPage"),
                ("فایل ها", "FileItemsPage"), ("امور مالی", "FinancialItemsPage"),
                ("پیام های دریافتی", "ConversationsPage"), ("مقالات", "ArtItemsPage") })
            {
                // Tap returns the screen after the tap, so a crash while opening the page shows up
                // as an "error: " line here.
                Assert.DoesNotContain("error: ", Tap("ButtonView: " + button));
                Shows("(" + page + ")");
                // BackTo rather than one back: a page with nothing to list first shows a message
                // that takes its own back.
                BackTo("(StudentPanelPage)");
            }
            Tap("ButtonView: خروج از حساب");

            LogIn("leila", "7777", teacher: true);
            Shows("(TeacherPanelPage)");
            Assert.Contains("/Files/teacher3.jpg", Screen);
            // The teacher panel has its own set: here the courses button opens CourseItemsPage,
            // and the articles and attendance buttons open teacher pages.
            foreach (var (button, page) in new[] { ("ورود و خروج", "TeacherAttItemsPage"), ("دوره ها", "CourseItemsPage"),
                ("فایل ها", "FileItemsPage"), ("امور مالی", "FinancialItemsPage"), ("پیام های دریافتی", "ConversationsPage"),
                ("مقالات", "TeacherArtItemsPage"), ("بیوگرافی", "TeacherBiographyPage") })
            {
                Assert.DoesNotContain("error: ", Tap("ButtonView: " + button));
                Shows("(" + page + ")");
                BackTo("(TeacherPanelPage)");
            }
        }

        [Fact]
        public void SignUpChecksStopAtTheFirstFault()
        {
            Do("menu");
            Tap("row: ثبت نام هنرجو");
            // An empty form stops at the first field: its frame turns red and no MessageView
            // opens, so the message checks below run only on a complete form.
            Tap("button: ثبت اطاعات");
            // Reads the page itself to check the frame colour: the top of the detail page's
            // navigation stack is the sign-up page.
            var page = (RegAccountPage)((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.NavigationStack.Last();
            Assert.Equal(Color.Red, page.FindByName<Frame>("txtNameFrame").BorderColor);
            Assert.DoesNotContain("MessageView", Screen);
            Do("back");

            // Each step fixes the previous fault and brings in the next, so each message proves
            // that the checks before it passed. The order is email, national code (10 digits),
            // mobile (11 digits starting with 0), then password repeat. For example, "9121234567"
            // has ten digits and no leading zero.
            OpenSignUp("1234567890", "09121234567", "negar@", "negar", "9999");
            SignUpSays("ایمیل وارد شده معتبر نمی باشد!!!");
            Type("entry (پست الکترونیک", "negar@example.com");
            Type("entry (کد ملی", "12345");
            SignUpSays("کد ملی باید 10 رقمی باشد");
            Type("entry (کد ملی", "1234567890");
            Type("entry (موبایل", "9121234567");
            SignUpSays("شماره همراه باید 11 رقمی باشد و با صفر شروع شود");
            Type("entry (موبایل", "09121234567");
            Type("entry (تکرار رمز عبور", "9998");
            SignUpSays("رمز عبور با تکرار آن برابر نیست!!!");
            Assert.Contains("(RegAccountPage)", Screen);
        }

        [Fact]
        public void SignUpRefusedForATakenNationalCodeOrUserName()
        {
            // This national code is already registered in the service's data. Once it is fixed,
            // the user name is the taken one, which shows that the national code is checked first.
            OpenSignUp("0012345678", "09121234567", "negar@example.com", "negar", "9999");
            SignUpSays("کد ملی وارد شده قبلا در سیستم ثبت شده است!!!");
            Type("entry (کد ملی", "1234567890");
            Type("entry (نام کاربری", "ali");
            SignUpSays("نام کاربری وارد شده قبلا در سیستم ثبت شده است!!!");
            Assert.Contains("(RegAccountPage)", Screen);
        }

        [Fact]
        public void WrongOrMissingPasswordIsRefused()
        {
            Do("menu");
            Tap("کاربر مهمان");
            Type("entry (نام کاربری", "ali");
            Tap("button: ورود");
            // A user name without a password is refused before any call to the service.
            Shows("MessageView: اطلاعات را کامل وارد کنید!!!");
            Do("back");
            Type("entry (رمز ورود", "2222");
            Tap("button: ورود");
            Shows("MessageView: نام کاربری یا رمز ورود اشتباه می باشد !!!");
            Do("back");
            // Find gives the switch line's number. Toggling it changes the login type, and the
            // same wrong password is then reported in an alert titled as an error rather than in a
            // MessageView.
            Do("toggle " + Find("switch off"));
            Type("entry (نام کاربری", "mina");
            Tap("button: ورود");
            Shows("alert: خطا / نام کاربری یا رمز ورود اشتباه می باشد !!! / [بستن]");
            Do("answer بستن");
            Assert.Contains("(LoginPage)", Screen);
        }
    }

    /// <summary>
    /// Tests that restart the phone on one settings file, as a phone keeps its settings between runs.
    /// </summary>
    public class AccountRestartTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates the empty file. xUnit makes a new instance for each test, so
        /// each test has its own file, deleted in Dispose.
        /// </summary>
        readonly string _settings = Path.GetTempFileName();
        Phone _phone;

        /// <summary>
        /// Runs a command on the first numbered line that holds the text, as PhoneTest.Find does.
        /// </summary>
        string Do(string command, string text, string value = "")
        {
            // Picks the first line that starts with "[n]" and holds the text, then sends the
            // command with n and the value. For example, the line "  [4] entry (نام کاربری): "
            // with "type" and "sara" sends "type 4 sara". First throws when no line matches.
            var line = _phone.Screen.Split('\n').First(l => Regex.IsMatch(l, @"^\s*\[\d+\]") && l.Contains(text));
            return _phone.Do(command + " " + Regex.Match(line, @"\[(\d+)\]").Groups[1].Value + " " + value);
        }

        [Fact]
        public void LoginSurvivesARestart()
        {
            using (var service = AcademyWebService.AcademyService.Start())
            {
                // Both phones use the same service and the same settings file. The first is
                // disposed before the second starts.
                _phone = Phone.Start(service.Url, _settings);
                _phone.Do("menu");
                Do("tap", "کاربر مهمان");
                Do("type", "entry (نام کاربری", "sara");
                Do("type", "entry (رمز ورود", "2222");
                Do("tap", "button: ورود");
                Assert.True(_phone.WaitFor("(StudentPanelPage)"), _phone.Screen);
                _phone.Dispose();

                _phone = Phone.Start(service.Url, _settings);
                _phone.Do("menu");
                // After the restart the menu header shows the stored name, and tapping it opens
                // the student panel with no log-in.
                Assert.Contains("label: سارا کریمی", _phone.Screen);
                Do("tap", "label: سارا کریمی");
                Assert.True(_phone.WaitFor("(StudentPanelPage)"), _phone.Screen);
                _phone.Dispose();
            }
        }

        [Fact]
        public void UnknownStoredTokenIsLoggedOutAtStart()
        {
            var before = CrossSettings.FilePath;
            // Writes the login values straight into the temporary file, then points CrossSettings
            // back at its previous file so that nothing else writes there.
            CrossSettings.FilePath = _settings;
            CrossSettings.Current.AddOrUpdateValue("Id", 1);
            CrossSettings.Current.AddOrUpdateValue("LoginType", 1);
            CrossSettings.Current.AddOrUpdateValue("Name", "علی احمدی");
            CrossSettings.Current.AddOrUpdateValue("UserName", "ali");
            CrossSettings.Current.AddOrUpdateValue("AccessToken", "0BADC0FFEE0BADC0FFEE");
            CrossSettings.FilePath = before;

            _phone = Phone.Start(null, _settings);
            _phone.Do("menu");
            Assert.Contains("کاربر مهمان", _phone.Screen);
            Do("tap", "کاربر مهمان");
            Assert.Contains("(LoginPage)", _phone.Screen);
            // The defaults -1 and "x" would come back for absent keys, so these asserts need the
            // stored values to have been rewritten to 0 and empty.
            Assert.Equal(0, CrossSettings.Current.GetValueOrDefault("Id", -1));
            Assert.Equal("", CrossSettings.Current.GetValueOrDefault("AccessToken", "x"));
        }

        public void Dispose()
        {
            // _phone is null when the test failed before starting it. File.Delete does not throw
            // for a file that is already gone.
            _phone?.Dispose();
            File.Delete(_settings);
        }
    }
}
