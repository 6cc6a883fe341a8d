/*
 * Drives a logged-in teacher through the article, article-group and biography pages: listing,
 * searching, paging by scroll, and creating, editing and deleting items. AddArticles posts extra
 * articles straight to the web service with the access token that the login left in Settings. That
 * lets a list grow past its first page before it is opened. Each save or delete is followed by
 * back commands that return to the list, and the result is checked there. Three flows end with the
 * service down, to check for the empty-data label or the fetch-error notice.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Xunit;

namespace AcademyMobileApp.Tests
{
    public class TeacherArticleTests : PhoneTest
    {
        /// <summary>
        /// Logs in as a seeded teacher and opens a panel button (مقالات, بیوگرافی).
        /// </summary>
        void OpenPanel(string user, string password, string button)
        {
            // The third argument turns the login form's teacher switch on.
            LogIn(user, password, true);
            Shows("ButtonView: " + button);
            Tap("ButtonView: " + button);
        }

        /// <summary>
        /// Adds articles to mina's group 1 through the web service with the logged-in teacher's token.
        /// </summary>
        void AddArticles(int count)
        {
            // The bearer token comes from Settings.AccessToken, so this must run after LogIn has
            // finished. J23 waits for the panel's button first.
            using (var http = new HttpClient())
            {
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", AcademyMobileApp.Helpers.Settings.AccessToken);
                for (int i = 1; i <= count; i++)
                {
                    // Each body uses TArtId 0, group 1 and a numbered title. The call blocks on
                    // Result and fails the test on any non-success status.
                    var body = new { TArtId = 0, TArtCatId = 1, TArtTitle = "تمرین " + i, TArtText = "<p>تمرین</p>" };
                    Assert.True(http.PostAsJsonAsync(Phone.ServiceUrl + "/api/Art/PostTeacherArt", body).Result.IsSuccessStatusCode);
                }
            }
        }

        [Fact]
        public void J23_TeacherArticlesListSearchScrollOpenDeleteNewAndEdit()
        {
            LogIn("mina", "5555", true);
            Shows("ButtonView: مقالات");
            // Eight extra articles push an older article below the first page, so it is absent
            // until the scroll.
            AddArticles(8);
            Tap("ButtonView: مقالات");
            Shows("row: چرخه رنگ | گروه : | رنگ شناسی");
            Assert.DoesNotContain("اصول خط و سایه", Screen);
            Do("scroll");
            Shows("row: اصول خط و سایه");

            Tap("row: چرخه رنگ");
            Shows("متن مقاله «چرخه رنگ»");
            Do("back");
            Tap("toolbar: searchicon");
            Type("entry (جستجو", "رنگ شناسی");
            Tap("btnsearch1");
            Shows("row: چرخه رنگ");
            Assert.DoesNotContain("row: پرسپکتیو", Screen);
            // The row's delete action removes the only search result. After the yes answer the
            // list reloads with the empty-data notice.
            Do("action " + Find("row: چرخه رنگ") + " حذف مقاله");
            Do("answer بله");
            Shows("اطلاعاتی جهت نمایش وجود ندارد");

            // The temp file is queued with the file command before the picture layout is tapped,
            // so picking an image returns it and the form shows a picture line.
            var picture = Path.GetTempFileName();
            File.WriteAllBytes(picture, new byte[] { 1, 2, 3 });
            Tap("toolbar: pencil");
            Do("file " + picture);
            Tap("layout: تصویر مقاله");
            Assert.Contains("image: (picture)", Screen);
            Type("entry:", "مقاله تازه");
            Tap("گروه مقاله را انتخاب کنید");
            Tap("row: رنگ شناسی");
            // The editor command sets the article body. Tapping the icon label previews that body
            // as web content before it is sent.
            Do("editor <p>متن تازه</p>");
            Tap("label: (icon)");
            Shows("web: متن تازه");
            Tap("button: ارسال");
            Shows("مقاله با موفقیت ثبت شد.");
            Do("back");
            Do("back");
            Shows("row: مقاله تازه | گروه : | رنگ شناسی");
            Assert.Contains("row: پرسپکتیو", Screen);
            File.Delete(picture);

            // The edit form opens filled with the saved body, and only the title is changed. The
            // final check looks for a /Files/ path in the opened article's content.
            Do("action " + Find("row: مقاله تازه") + " ویرایش مقاله");
            Shows("web: متن تازه");
            Type("entry: مقاله تازه", "مقاله ویرایش شده");
            Tap("button: ارسال");
            Shows("مقاله با موفقیت ثبت شد.");
            Do("back");
            Do("back");
            Shows("row: مقاله ویرایش شده | گروه : | رنگ شناسی");
            Tap("row: مقاله ویرایش شده");
            Shows("web: متن تازه");
            Assert.Contains("/Files/", Screen);

            Do("back");
            // With the service down, a search must end in the empty-data label rather than an
            // error line.
            Service.Down = true;
            Tap("toolbar: searchicon");
            Type("entry (جستجو", "رنگ شناسی");
            Tap("btnsearch1");
            Shows("label: اطلاعاتی جهت نمایش وجود ندارد");
            Assert.DoesNotContain("error: ", Screen);
        }

        [Fact]
        public void J24_TeacherArtGroupsListSearchNewEditDelete()
        {
            OpenPanel("mina", "5555", "مقالات");
            Tap("toolbar: pencil");
            // The icon button on the new-article form leads to the group list, where each row
            // shows its course and article count.
            Tap("button: (icon)");
            Shows("row: منابع آبرنگ | دوره : | آبرنگ | تعداد مقاله : | 0");
            Assert.Contains("row: مبانی طراحی | دوره : | طراحی مقدماتی | تعداد مقاله : | 2", Screen);

            Tap("toolbar: searchicon");
            Type("entry (جستجو", "رنگ");
            Tap("btnsearch1");
            // WaitFor and the absence check are joined, so both are judged on the same loaded
            // screen.
            Assert.True(Phone.WaitFor("row: رنگ شناسی") && !Screen.Contains("مبانی طراحی"), Screen);

            Tap("toolbar: pencil");
            Type("entry:", "گروه تازه");
            // A group needs a course, chosen from the course picker before sending.
            Tap("دوره را انتخاب کنید");
            Tap("row: طراحی چهره");
            Tap("button: ارسال");
            Shows("گروه مقاله با موفقیت ثبت شد.");
            Do("back");
            Do("back");
            Shows("row: گروه تازه | دوره : | طراحی چهره | تعداد مقاله : | 0");
            Assert.Contains("row: مبانی طراحی", Screen);

            // The edit form opens with the saved course label, and tapping that label reopens the
            // picker to change the course.
            Do("action " + Find("row: گروه تازه") + " ویرایش گروه مقاله");
            Shows("label: طراحی چهره");
            Type("entry: گروه تازه", "گروه ویرایش شده");
            Tap("label: طراحی چهره");
            Tap("row: آبرنگ");
            Tap("button: ارسال");
            Shows("گروه مقاله با موفقیت ثبت شد.");
            Do("back");
            Do("back");
            Shows("row: گروه ویرایش شده | دوره : | آبرنگ");

            Do("action " + Find("row: گروه ویرایش شده") + " حذف گروه مقاله");
            Assert.Contains("از حذف این گروه مقاله", Screen);
            Do("answer بله");
            // After the yes answer the list reloads, and it must keep the other group and drop the
            // deleted one.
            Assert.True(Phone.WaitFor("row: منابع آبرنگ") && !Screen.Contains("گروه ویرایش شده"), Screen);

            // A tap on a group opens it.
            Tap("row: منابع آبرنگ");
            // The opened form is filled with the group's title and its course label.
            Shows("entry: منابع آبرنگ");
            Assert.Contains("label: آبرنگ", Screen);
            Do("back");
            Service.Down = true;
            Tap("toolbar: searchicon");
            Type("entry (جستجو", "رنگ");
            Tap("btnsearch1");
            Shows("label: اطلاعاتی جهت نمایش وجود ندارد");
            Assert.DoesNotContain("error: ", Screen);
        }

        [Fact]
        public void J25_TeacherBiographyShowsEditsAndSaves()
        {
            // A saved biography replaces the shown text once the page is reopened from the panel.
            OpenPanel("mina", "5555", "بیوگرافی");
            Shows("web: مینا حسینی دانش آموخته");
            Do("editor <p>بیوگرافی تازه مینا</p>");
            Tap("UpdateBioLayout");
            Shows("اطلاعات کاربری با موفقیت بروز شد.");
            Do("back");
            Do("back");
            Tap("ButtonView: بیوگرافی");
            Shows("web: بیوگرافی تازه مینا");

            // A biography that fails to load is reported.
            Do("back");
            Service.Down = true;
            Tap("ButtonView: بیوگرافی");
            Shows("MessageView: خطا در واکشی اطلاعات !!!");
            // Once the fetch-error notice is shown, the loading indicator must be gone.
            Assert.DoesNotContain("CurveLoading", Screen);
        }

        [Fact]
        public void EmptyFieldChecksStopArticleAndGroupSaves()
        {
            // An article title with no body is stopped by the fill-in-everything notice before any
            // save.
            OpenPanel("mina", "5555", "مقالات");
            Tap("toolbar: pencil");
            Type("entry:", "مقاله بی متن");
            Tap("button: ارسال");
            Shows("MessageView: اطلاعات را کامل وارد کنید!!!");

            Do("back");
            // The same check is repeated on the new-group form, which has a title but no course.
            Tap("button: (icon)");
            Tap("toolbar: pencil");
            Type("entry:", "گروه بی دوره");
            Tap("button: ارسال");
            Shows("MessageView: اطلاعات را کامل وارد کنید!!!");
        }

        [Fact]
        public void GroupDeleteRefusedWhileItHoldsArticles()
        {
            OpenPanel("mina", "5555", "مقالات");
            Tap("toolbar: pencil");
            Tap("button: (icon)");
            Shows("row: مبانی طراحی");
            // The group still holds two articles, so deleting it is refused. After the notice is
            // closed, its row keeps the count of 2.
            Do("action " + Find("row: مبانی طراحی") + " حذف گروه مقاله");
            Do("answer بله");
            Shows("برای این گروه قبلا مقاله ثبت شده است.");
            Do("answer بستن");
            Assert.Contains("row: مبانی طراحی | دوره : | طراحی مقدماتی | تعداد مقاله : | 2", Screen);
        }

        [Fact]
        public void BiographyPlaceholderIsNotSavedAndFirstTextIsAdded()
        {
            // This teacher starts with the placeholder text. Saving it unchanged gives no success
            // notice, while the first real text is saved and shown again on reopening.
            OpenPanel("hamid", "6666", "بیوگرافی");
            Shows("web: بیوگرافی خود را وارد کنید");
            Tap("UpdateBioLayout");
            Assert.DoesNotContain("با موفقیت", Screen);
            Do("back");
            Do("editor <p>بیوگرافی حمید</p>");
            Tap("UpdateBioLayout");
            Shows("اطلاعات کاربری با موفقیت بروز شد.");
            Do("back");
            Do("back");
            Tap("ButtonView: بیوگرافی");
            Shows("web: بیوگرافی حمید");
        }
    }
}
