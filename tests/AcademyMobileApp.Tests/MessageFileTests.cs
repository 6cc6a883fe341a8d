/*
 * Drives the logged-in app through conversations and files: filtering, searching, sending and
 * deleting messages and conversations, read ticks, and uploading, copying links, downloading and
 * deleting files. Lists that change after a tap are checked with Gone, which redraws the screen
 * until a line leaves it. AddFilesForMina adds data by calling the web service directly with
 * HttpClient, and NewFile writes a local file for the upload page to pick; the tests delete their
 * files afterwards. Some steps end with Service.Down set, to check that a failing delete or load
 * gives a message rather than an "error: " line.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;
using AcademyMobileApp.Views;
using Xamarin.Forms;
using Xunit;

namespace AcademyMobileApp.Tests
{
    public class MessageFileTests : PhoneTest
    {
        /// <summary>
        /// Draws the screen again until the text has left it.
        /// </summary>
        void Gone(string text)
        {
            // Up to 50 redraws 100 ms apart, about 5 seconds, then the assert fails with the text
            // still there.
            for (int i = 0; i < 50 && Screen.Contains(text); i++)
            {
                Thread.Sleep(100);
                Do("screen");
            }
            Assert.DoesNotContain(text, Screen);
        }

        void Filter(string button)
        {
            // The filter choices are buttons that open from the toolbar icon.
            Tap("toolbar: filtericon50.png");
            Tap("button: " + button);
        }

        static string NewFile()
        {
            // The first 8 hex digits of a new GUID keep the names apart between tests. The fixed
            // content lets the download step compare the saved file with what was written.
            var path = Path.Combine(Path.GetTempPath(), "msgfile-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".txt");
            File.WriteAllText(path, "برنامه کلاس");
            return path;
        }

        /// <summary>
        /// Uploads small files for mina (teacher 1) through the web service, so her list spans two pages.
        /// </summary>
        void AddFilesForMina(int count)
        {
            using (var web = new HttpClient())
            {
                // .Result blocks until the service answers. The token from this login is sent as a
                // Bearer header on every upload below.
                var login = web.PostAsync(Phone.ServiceUrl + "/api/Aut", new StringContent("{\"UserName\":\"mina\",\"Password\":\"6079b0435391a203c303935298ae0d6d\",\"LoginType\":2}", Encoding.UTF8, "application/json")).Result;
                var token = JsonDocument.Parse(login.Content.ReadAsStringAsync().Result).RootElement.GetProperty("Token").GetString();
                web.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                for (int i = 1; i <= count; i++)
                {
                    // Titles are numbered from 1, so 9 calls add titles 1 to 9. PersonType 2 and
                    // PersonId 1 give the files to the teacher who logs in below.
                    var body = "{\"File\":\"aGVsbG8=\",\"FileTitle\":\"فایل " + i + "\",\"FileName\":\"f.txt\",\"FileTypeId\":4,\"PersonType\":2,\"PersonId\":1}";
                    // EnsureSuccessStatusCode throws on a failed upload, so the test stops before
                    // the app starts.
                    web.PostAsync(Phone.ServiceUrl + "/api/Files/UploadFile/", new StringContent(body, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
                }
            }
        }

        [Fact]
        public void J18_ConversationsFilterSearchSendAndDelete()
        {
            LogIn("ali", "1111");
            Tap("ButtonView: پیام های دریافتی");
            // A conversation row holds the other person's name, a label and a count of new
            // messages.
            Shows("row: سارا کریمی | پیام جدید | 0");
            Filter("پیام های مدرسین");
            Shows("row: حمید رضایی | پیام جدید | 1");
            Assert.Contains("row: مینا حسینی | پیام جدید | 0", Screen);
            Assert.DoesNotContain("سارا کریمی", Screen);

            Tap("toolbar: searchicon.png");
            Type("entry (جستجو مدرس", "مینا");
            Tap("btnsearch1");
            // The search narrows the list after the tap, so Gone waits for the other teacher's row
            // to leave.
            Gone("row: حمید رضایی");

            Tap("row: مینا حسینی");
            Shows("(MessagePage)");
            // Sent rows start with the text, received ones with the date.
            Shows("row: سلام استاد، جلسه بعد کلاس برگزار می شود؟ | 1402/07/11");
            Assert.Contains("row: 1402/07/12 | 11:15 | سلام، بله طبق برنامه برگزار می شود.", Screen);
            Type("editor", "پیام آزمایشی");
            Tap("image: iconsend.png");
            Shows("row: پیام آزمایشی |");
            // The row's number from Find picks the message, and the action name opens its
            // confirmation.
            Do("action " + Find("row: پیام آزمایشی") + " حذف پیام");
            Shows("alert:  / از حذف این پیام مطمئن هستید؟ / [بله] [خیر]");
            Do("answer بله");
            Gone("پیام آزمایشی");

            // Back on the conversation list, deleting the conversation removes its row and leaves
            // the other teacher's.
            Do("back");
            Tap("button: حذف");
            Shows("alert: حذف / آیا از حذف این گفتگو اطمینان دارید؟ / [بله] [خیر]");
            Do("answer بله");
            Gone("row: مینا حسینی");
            Shows("row: حمید رضایی");

            // With the service down, a delete shows an error alert. Opening a conversation or
            // reloading the list must still give a page or the no-data label, not an "error: "
            // line.
            Service.Down = true;
            Tap("button: حذف");
            Do("answer بله");
            Shows("alert: حذف / خطا در حذف گفتگو !!! / [بستن]");
            Assert.DoesNotContain("error: ", Screen);
            Do("answer بستن");
            Tap("row: حمید رضایی");
            Shows("(MessagePage)");
            Assert.DoesNotContain("error: ", Screen);
            Do("back");
            Do("back");
            Tap("ButtonView: پیام های دریافتی");
            Shows("label: اطلاعاتی جهت نمایش وجود ندارد");
            Assert.DoesNotContain("error: ", Screen);
        }

        [Fact]
        public void J19_FilesScrollSearchUploadCopyDownloadDelete()
        {
            // Nine extra files fill the first page, so the older file appears only after the
            // scroll.
            AddFilesForMina(9);
            var path = NewFile();
            LogIn("mina", "5555", teacher: true);
            Tap("ButtonView: فایل ها");
            Shows("row: فایل 9");
            Assert.Contains("row: قطعه تمرینی", Screen);
            Assert.DoesNotContain("سرفصل دوره طراحی", Screen);
            Do("scroll");
            Shows("row: سرفصل دوره طراحی");

            Tap("toolbar: searchicon.png");
            Type("entry (جستجو عنوان فایل", "سرفصل");
            // The icon button runs the search here. Later, on the upload form, the same label
            // picks the file handed over by the "file" command.
            Tap("button: (icon)");
            Gone("row: فایل 9");
            Assert.Contains("row: سرفصل دوره طراحی", Screen);

            Tap("toolbar: upload.png");
            Type("entry (نام فایل", "برنامه کلاس");
            Do("file " + path);
            Tap("button: (icon)");
            Shows("label: " + Path.GetFileName(path));
            // Find gives the type picker's number, and "pick" chooses the type by its name.
            Do("pick " + Find("picker (نوع فایل") + " فایل");
            Tap("button: ارسال");
            Shows("alert: پیام سیستم !!! / ارسال فایل با موفقیت انجام شد / [بستن]");
            Do("answer بستن");
            Shows("row: برنامه کلاس");

            Tap("button: کپی لینک");
            Shows("clipboard: " + Phone.ServiceUrl + "/Files/");
            // The link is taken from the clipboard line by cutting its prefix. Its file name is
            // also the saved file's name below.
            var link = Screen.Split('\n').First(l => l.StartsWith("clipboard: ")).Substring("clipboard: ".Length).Trim();
            Do("answer بستن");
            // The download goes to an AcademyDownloads folder under the user's Personal folder.
            // The file's text must equal what NewFile wrote.
            var saved = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "AcademyDownloads", Path.GetFileName(link));
            Tap("button: دانلود");
            Shows("alert: Academy Downloads / فایل مورد نظر با موفقیت در پوشه AcademyDownloadsدانلود شد / [بستن]");
            Assert.Equal("برنامه کلاس", File.ReadAllText(saved));
            Do("answer بستن");

            Tap("button: حذف");
            Shows("alert: حذف / آیا از حذف این فایل اطمینان دارید؟ / [بله] [خیر]");
            Do("answer بله");
            Shows("عملیات حذف با موفقیت انجام شد");
            Do("answer بستن");
            Gone("row: برنامه کلاس");
            // Both files are deleted here, before the service is taken down, so the failure steps
            // leave nothing behind.
            File.Delete(saved);
            File.Delete(path);

            Service.Down = true;
            // With the service down, the delete must report failure and never the success text,
            // and a search then gives the no-data label.
            Tap("button: حذف");
            Do("answer بله");
            Shows("alert: حذف / حذف فایل با خطا مواجه شد !!! / [بستن]");
            Assert.DoesNotContain("عملیات حذف با موفقیت", Screen);
            Do("answer بستن");
            Tap("toolbar: searchicon.png");
            Type("entry (جستجو عنوان فایل", "سرفصل");
            Tap("button: (icon)");
            Shows("label: اطلاعاتی جهت نمایش وجود ندارد");
            Assert.DoesNotContain("error: ", Screen);
        }

        [Fact]
        public void EmptyMessageIsNotSent()
        {
            LogIn("ali", "1111");
            Tap("ButtonView: پیام های دریافتی");
            Tap("row: سارا کریمی");
            Shows("row: سلام، بله برایت می فرستم.");
            Tap("image: iconsend.png");
            // The conversation already had two message rows, so tapping send with an empty editor
            // must add none and show no send error.
            Assert.Equal(2, Screen.Split('\n').Count(l => l.Contains("] row: ")));
            Assert.DoesNotContain("خطا در ارسال پیام", Screen);
        }

        [Fact]
        public void MessageBecomesSeenWhenTheOtherSideReadsIt()
        {
            LogIn("mina", "5555", teacher: true);
            Tap("ButtonView: پیام های دریافتی");
            Shows("row: علی احمدی | پیام جدید | 1");
            Tap("row: علی احمدی");
            Shows("ممنون. تمرین را هم ارسال کردم.");
            Type("editor", "تمرین را دیدم");
            Tap("image: iconsend.png");
            Shows("row: تمرین را دیدم |");
            // A sent message ends with a single tick until the student reads it.
            Assert.EndsWith("image: Tick.png", Line("row: تمرین را دیدم"));
            Do("back");
            Do("back");
            Tap("ButtonView: خروج از حساب");

            LogIn("ali", "1111");
            Tap("ButtonView: پیام های دریافتی");
            Filter("پیام های مدرسین");
            // Opening the conversation marks it read, so after reopening the list its new-message
            // count drops from 1 to 0.
            Shows("row: مینا حسینی | پیام جدید | 1");
            Tap("row: مینا حسینی");
            Shows("| تمرین را دیدم");
            Do("back");
            Filter("پیام های مدرسین");
            Shows("row: مینا حسینی | پیام جدید | 0");
            Do("back");
            Tap("ButtonView: خروج از حساب");

            LogIn("mina", "5555", teacher: true);
            Tap("ButtonView: پیام های دریافتی");
            Tap("row: علی احمدی");
            Shows("row: تمرین را دیدم |");
            // After the student has read the message, the teacher sees the double tick.
            Assert.EndsWith("image: Dtick.png", Line("row: تمرین را دیدم"));
        }

        string Line(string text)
        {
            // TrimEnd drops padding, so that EndsWith compares the last item on the line.
            return Screen.Split('\n').First(l => l.Contains(text)).TrimEnd();
        }

        [Fact]
        public void UploadRefusedWithoutAFileANameOrAType()
        {
            var path = NewFile();
            LogIn("ali", "1111");
            Tap("ButtonView: فایل ها");
            Shows("row: تمرین هفته اول");
            Tap("toolbar: upload.png");
            // The upload checks run in this order: first the file, then the name (in a
            // MessageView), then the type.
            Tap("button: ارسال");
            Shows("alert: انتخاب فایل جهت ارسال !!! / ابتدا فایل موردنظر را جهت ارسال انتخاب کنید / [OK]");
            Do("answer OK");

            Do("file " + path);
            Tap("button: (icon)");
            Shows("label: " + Path.GetFileName(path));
            Tap("button: ارسال");
            Shows("MessageView: اطلاعات را کامل وارد کنید !!!");
            Do("back");

            Type("entry (نام فایل", "تکلیف");
            // The page selects the first type and the phone cannot clear a picker: clear it on the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                var page = ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.NavigationStack.Last();
                // Reads the page's private FileTypePicker field by reflection. If the field is
                // renamed, GetField gives null and the next call throws.
                var picker = (Picker)typeof(FileItemsPage).GetField("FileTypePicker", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
                // -1 means no selection in a Xamarin.Forms Picker, so the type check is the one
                // that fails.
                picker.SelectedIndex = -1;
            });
            Tap("button: ارسال");
            Shows("alert: انتخاب نوع فایل !!! / نوع فایل را انتخاب کنید / [OK]");
            Do("answer OK");
            // The refused upload must not add a row.
            Assert.DoesNotContain("row: تکلیف", Screen);
            File.Delete(path);
        }
    }
}
