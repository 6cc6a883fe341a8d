/*
 * Drives the app as a guest, with no log-in, over the home page, news, gallery, teachers, courses,
 * course details, the about page and the contact page, checking the screen's lines. Rows counts
 * the numbered list rows, so a list's first page shows 10 rows, and a scroll adds the remaining 3
 * for 13. Failure paths use Service.Down or the phone's "offline" command and expect the page's
 * own message with no "error: " line. TapAfter exists because the same "more" link appears under
 * several home-page headings.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace AcademyMobileApp.Tests
{
    public class GuestTests : PhoneTest
    {
        /// <summary>
        /// MessageView text. The home page's label has no space before the marks, so the offline
        /// test matches that one separately.
        /// </summary>
        const string Offline = "اتصال به اینترنت وجود ندارد !!!";

        /// <summary>
        /// Opens a menu item by its title.
        /// </summary>
        string Menu(string title)
        {
            Do("menu");
            return Tap("row: " + title);
        }

        /// <summary>
        /// Taps the first numbered line holding text below the line holding heading (the home page's "more" links).
        /// </summary>
        string TapAfter(string heading, string text)
        {
            var lines = Screen.Split('\n');
            // A missing heading gives -1, and the loop condition then stops at once, so the method
            // throws and shows the screen.
            int start = Array.FindIndex(lines, l => l.Contains(heading));
            for (int i = start + 1; start >= 0 && i < lines.Length; i++)
            {
                var match = Regex.Match(lines[i], @"^\s*\[(\d+)\]");
                if (match.Success && lines[i].Contains(text))
                    return Do("tap " + match.Groups[1].Value);
            }
            throw new Xunit.Sdk.XunitException("no '" + text + "' below '" + heading + "':\n" + Screen);
        }

        /// <summary>
        /// "] row: " only matches numbered rows, so headings or labels that contain "row:" are not
        /// counted.
        /// </summary>
        int Rows() => Regex.Matches(Screen, @"\] row: ").Count;

        [Fact]
        public void J02_NewsListPagesAndOpensItem()
        {
            Shows("آخرین اخبار");
            Service.Down = true;
            // With the service down, the news list must show the no-data label rather than fail.
            // After back, the same link is opened again with the service up.
            TapAfter("label: آخرین اخبار", "بیشتر...");
            Shows("label: اطلاعاتی جهت نمایش وجود ندارد");
            Assert.DoesNotContain("error: ", Screen);
            Service.Down = false;
            Do("back");
            TapAfter("label: آخرین اخبار", "بیشتر...");
            Shows("row: کنسرت هنرجویان موسیقی");
            Assert.Equal(10, Rows());

            // The scroll loads the next page: 10 plus 3 rows gives 13, the same count as the
            // new-news notification in J11.
            Do("scroll");
            Shows("row: آغاز ثبت نام دوره های پاییز");
            Assert.Equal(13, Rows());

            Tap("row: بازدید از موزه هنرهای معاصر");
            Shows("web: بازدید از موزه هنرهای معاصر به اطلاع");
            Assert.Contains("label: 1402/07/11", Screen);
        }

        [Fact]
        public void J03_GalleryCategoriesShowTheirPhotos()
        {
            Shows("label: گالری تصاویر");
            // Tapping a home-page category opens its photos. Tap's returned screen already holds a
            // caption, and three photos are listed.
            Assert.Contains("اجرای پایانی گروه", TapAfter("label: گالری تصاویر", "layout: کنسرت هنرجویان"));
            Assert.Contains("photos (3):", Screen);

            Menu("گالری تصاویر");
            Shows("row: کارگاه خوشنویسی");
            Assert.Contains("آبرنگ پاییزی", Tap("row: نمایشگاه نقاشی"));
            Assert.Contains("photos (4):", Screen);
        }

        [Fact]
        public void J04_TeachersOpenTheirCoursesAndTopStudentsList()
        {
            Shows("label: مدرس ها");
            TapAfter("label: مدرس ها", "بیشتر...");
            Shows("row: لیلا صادقی");
            Tap("row: حمید رضایی");
            Shows("row: تار پیشرفته");
            Assert.Contains("== دوره های مدرس : حمید رضایی ==", Screen);
            // The teacher's course page lists only that teacher's 4 courses and none of another
            // teacher's.
            Assert.Equal(4, Rows());
            Assert.DoesNotContain("مینا حسینی", Screen);

            // Two backs leave the course list and the teacher list, back to the home page for the
            // top-students link.
            Do("back");
            Do("back");
            TapAfter("label: هنرجویان برتر", "بیشتر...");
            Shows("row: رضا مرادی");
            Assert.Contains("row: سارا کریمی", Screen);
        }

        [Fact]
        public void J05_CourseListSearchesAndUndoesTheFilter()
        {
            Menu("دوره ها");
            Shows("row: طراحی چهره");
            Assert.Equal(10, Rows());
            Do("scroll");
            Shows("row: تذهیب و نگارگری");
            Assert.Equal(13, Rows());

            Tap("toolbar: searchicon");
            Type("entry (جستجو", "حسینی");
            Tap("btnsearch1");
            // The search by teacher name narrows the list to that teacher's 4 courses and retitles
            // the page with the search text.
            Shows("== جستجو دوره :حسینی ==");
            Shows("row: طراحی چهره");
            Assert.Equal(4, Rows());
            Assert.DoesNotContain("حمید رضایی", Screen);

            // Clearing the filter restores the full list and title and removes its own toolbar
            // icon.
            Tap("toolbar: NoFiltericon");
            Shows("== دوره ها ==");
            Assert.Contains("row: سه تار مقدماتی", Screen);
            Assert.DoesNotContain("NoFiltericon", Screen);

            Service.Down = true;
            Menu("دوره ها");
            Shows("label: اطلاعاتی جهت نمایش وجود ندارد");
            Assert.DoesNotContain("error: ", Screen);
        }

        [Fact]
        public void J06_CourseDetailsBeforeRegistering()
        {
            Menu("دوره ها");
            Shows("row: خوشنویسی نستعلیق");
            Tap("row: خوشنویسی نستعلیق");
            Shows("(RegDetailsPage)");
            Assert.Contains("label: لیلا صادقی", Screen);
            Assert.Contains("label: 1402/09/30", Screen);
            // The price is shown with thousand separators and the currency word. The class days
            // are joined with " , ".
            Assert.Contains("label: 1,800,000 ریال", Screen);
            Assert.Contains("label: شنبه , دوشنبه ,", Screen);

            Tap("ButtonView: ثبت نام در دوره");
            // A guest who tries to register is sent to the login page.
            Shows("(LoginPage)");
        }

        [Fact]
        public void J07_AboutShowsTheAcademyText()
        {
            Menu("درباره ما");
            Shows("label: درباره آموزشگاه");
            Assert.Contains("web: آموزشگاه هنر آموزشگاه هنر از سال 1390", Screen);
        }

        [Fact]
        public void J08_ContactFormSendsAndShortcutsReachThePhone()
        {
            Menu("تماس باما");
            Shows("(ContactUsPage)");
            // The contact entries have no label text, so Find gives the first entry's number and
            // the email entry is the next number.
            int name = Find("entry:");
            Do("type " + name + " مریم");
            // The address is typed with Persian digits. After sending, the entry shows ASCII
            // digits, as the assert below checks.
            Do("type " + (name + 1) + " maryam۱۲@mail.com");
            Type("editor:", "زمان کلاس ها را اعلام کنید");
            Tap("button: ارسال");
            Shows("درخواست شما با موفقیت ارسال شد.");
            Assert.Contains("entry: maryam12@mail.com", Screen);

            // Each shortcut reports a device call through the stub DeviceActions, and that line is
            // in the screen Tap returns.
            Assert.Contains("dialer: 02188776655", Tap("btnCall"));
            Assert.Contains("browser: https://t.me/academy_sample", Tap("btnTelegram"));
            Assert.Contains("browser: https://instagram.com/academy_sample", Tap("btnInstagram"));
            Assert.Contains("mail: to info@academy.example", Tap("btnEmail"));
        }

        [Fact]
        public void J11_NewNewsNotificationOpensNewsList()
        {
            Shows("notification 1: خبر / 13 خبر جدید!");
            // Tapping the notification removes it. The home row then shows the news list's
            // heading.
            Do("notification 1");
            Assert.DoesNotContain("notification 1", Screen);

            Menu("صفحه اصلی");
            Shows("== اخبار ==");
        }

        [Fact]
        public void NewsCountAlreadySeenGivesNoNotification()
        {
            Shows("notification 1:");
            Menu("گالری تصاویر");
            Shows("row: کارگاه خوشنویسی");
            // Going home through the logo reloads the home page. The news count is unchanged, so
            // no second notification appears.
            Tap("toolbar: Logo");
            Shows("(HomePage)");
            Shows("label: آخرین اخبار");
            Assert.DoesNotContain("notification 2", Screen);
        }

        [Fact]
        public void ContactFormRefusesEmptyFieldsAndBadEmail()
        {
            Menu("تماس باما");
            Shows("(ContactUsPage)");
            Tap("button: ارسال");
            Shows("MessageView: اطلاعات را کامل وارد کنید!!!");

            int name = Find("entry:");
            Do("type " + name + " مریم");
            // An address with no dot after the @ is refused as an invalid email.
            Do("type " + (name + 1) + " maryam@mail");
            Type("editor:", "سلام");
            Tap("button: ارسال");
            Shows("MessageView: ایمیل وارد شده معتبر نمی باشد!!!");
        }

        [Fact]
        public void HomeMoreCoursesSearchAgainAndEmptyResult()
        {
            Shows("label: دوره های برتر");
            Tap("label: دوره ها...");
            Shows("row: طراحی چهره");

            Tap("toolbar: searchicon");
            // This search for a word inside course titles gives 3 rows, and a search with no match
            // gives the no-data label and 0 rows.
            Type("entry (جستجو", "تار");
            Tap("btnsearch1");
            Shows("== جستجو دوره :تار ==");
            Shows("row: تار پیشرفته");
            Assert.Equal(3, Rows());

            Tap("toolbar: searchicon");
            Type("entry (جستجو", "zzz");
            Tap("btnsearch1");
            Shows("label: اطلاعاتی جهت نمایش وجود ندارد");
            Assert.Equal(0, Rows());

            Tap("toolbar: NoFiltericon");
            Shows("row: طراحی چهره");
            Assert.Contains("== دوره ها ==", Screen);
            // Clearing the filter goes back to the first page of 10 rows, not to the filtered or
            // scrolled list.
            Assert.Equal(10, Rows());
        }

        [Fact]
        public void OfflinePagesShowTheirNoConnectionMessage()
        {
            // Waits for the home page to load before going offline, so that only the pages opened
            // afterwards meet the lost connection.
            Shows("آخرین اخبار");
            Do("offline");
            Menu("دوره ها");
            Shows("MessageView: " + Offline);
            Assert.Contains("(CourseItemsPage)", Screen);
            Menu("گالری تصاویر");
            Shows("MessageView: " + Offline);
            Assert.Contains("== ItemsPage ==", Screen);
            Menu("درباره ما");
            Shows("MessageView: " + Offline);
            Assert.Contains("(AboutPage)", Screen);
            Menu("تماس باما");
            // The contact page only checks the connection when sending.
            Shows("(ContactUsPage)");
            Tap("button: ارسال");
            Shows("MessageView: " + Offline);
            Menu("صفحه اصلی");
            Shows("label: اتصال به اینترنت وجود ندارد!!!");

            Do("online");
            // Retry on the home page reloads it once the phone is online again.
            Tap("button: تلاش مجدد");
            Shows("label: آخرین اخبار");
        }
    }
}
