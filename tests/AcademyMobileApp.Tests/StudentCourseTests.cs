/*
 * Drives a logged-in student through registration, payment, grades, attendance, the financial
 * account and articles, and checks each screen's rows and buttons. Every test starts from a fresh
 * login, either through LogIn or through OpenRegistration, which also opens one registration's
 * details. Three tests turn Service.Down on partway through. They then check that a failed load
 * shows the empty-data label and no error line. Other tests change static state in Settings or
 * StaticValue before a tap. PaymentType is put back to 2 in a finally block.
 */
using System.Text.RegularExpressions;
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using Xunit;

namespace AcademyMobileApp.Tests
{
    /// <summary>
    /// The student's course jobs: registration and payment, a registration's details, the
    /// financial account and the academy's articles.
    /// </summary>
    public class StudentCourseTests : PhoneTest
    {
        /// <summary>
        /// Status text of a registration that has not been paid. It is checked after a new
        /// registration, on an unpaid seeded one and after a refused payment answer.
        /// </summary>
        const string Unpaid = "ثبت نام اولیه (پرداخت نشده)";

        /// <summary>
        /// Logs in as ali and opens one of his registrations from the panel's "my courses".
        /// </summary>
        void OpenRegistration(string course)
        {
            // Each Shows waits for its text before the next Tap, because Find reads the screen as
            // it is at that moment and throws when no numbered line holds the text.
            LogIn("ali", "1111");
            Shows("ButtonView: دوره ها");
            Tap("ButtonView: دوره ها");
            Shows("row: " + course);
            Tap("row: " + course);
            // The label check confirms that the chosen course's details page, and not the list, is
            // on screen.
            Shows("label: " + course);
        }

        [Fact]
        public void J12_RegisterPayAndCancelACourse()
        {
            LogIn("ali", "1111");
            Shows("ButtonView: ثبت نام جدید");
            Tap("ButtonView: ثبت نام جدید");
            Shows("row: آبرنگ");
            Tap("row: آبرنگ");
            Shows("ButtonView: ثبت نام در دوره");

            // Registering shows the success notice and the unpaid status on the same page. Tapping
            // the notice clears it before the page's buttons are tapped.
            Tap("ButtonView: ثبت نام در دوره");
            Shows("ثبت نام در دوره با موفقیت انجام شد.");
            Assert.Contains(Unpaid, Screen);
            Tap("MessageView");

            Tap("ButtonView: پرداخت شهریه");
            // The payment button opens a browser on the web service's payment path. The regId is
            // whatever id the service gave the new registration, so only digits are matched there,
            // while Amount must be exactly 2700000.
            Assert.Matches("browser: " + Regex.Escape(StaticValue.WebServiceDomain) + @"/api/Payment\?regId=\d+&Amount=2700000", Screen);

            // Cancelling asks for confirmation. After the yes answer the app lands on the course
            // items page, and the reopened list holds the other registration but not the cancelled
            // course.
            Tap("ButtonView: انصراف از دوره");
            Assert.Contains("آیا از حذف این دوره مطمئن هستید؟", Screen);
            Do("answer بله");
            Shows("(CourseItemsPage)");
            Do("back");
            Tap("ButtonView: دوره ها");
            Shows("row: خوشنویسی نستعلیق");
            Assert.DoesNotContain("آبرنگ", Screen);
        }

        [Fact]
        public void J13_PaidRegistrationShowsGradesAttendanceArticlesAndLink()
        {
            OpenRegistration("طراحی مقدماتی");
            Shows("شنبه , دوشنبه ,");

            // The grade button first shows a short list. Tapping its layout opens the full grade
            // page, where a second grade row appears.
            Tap("ButtonView: نمرات");
            Shows("row: عملی | نمره : | 18.5");
            Tap("layout: نمرات");
            Shows("(RegisterNomrePage)");
            Shows("row: کتبی | نمره : | 17");
            Do("back");

            Tap("ButtonView: حضور و غیاب");
            Shows("row: 1402/07/15 | وضعیت : | غیبت مجاز");
            Assert.Contains("row: 1402/07/17 | وضعیت : | غیبت غیرمجاز", Screen);

            // The class-link button opens the browser on the course's room address.
            Tap("button: اینجا کلیک نمائید");
            Assert.Contains("browser: https://class.academy.example/room1", Screen);

            Tap("ButtonView: مقالات دوره");
            Shows("row: پرسپکتیو یک نقطه ای");
            Tap("row: اصول خط و سایه");
            Shows("web: اصول خط و سایه متن مقاله");

            Do("back");
            Do("back");
            // With the service down, the course article list and then, three backs later, the
            // panel's course list must both show the empty-data label and no error line.
            Service.Down = true;
            Tap("ButtonView: مقالات دوره");
            Shows("label: اطلاعاتی جهت نمایش وجود ندارد");
            Assert.DoesNotContain("error: ", Screen);
            Do("back");
            Do("back");
            Do("back");
            Tap("ButtonView: دوره ها");
            Shows("label: اطلاعاتی جهت نمایش وجود ندارد");
            Assert.DoesNotContain("error: ", Screen);
        }

        [Fact]
        public void J14_FinancialAccountOfStudentAndTeacher()
        {
            LogIn("ali", "1111");
            Shows("ButtonView: امور مالی");
            Tap("ButtonView: امور مالی");
            Shows("row: پرداخت هزینه کتاب | 1402/07/02 | بستانکار | 350,000");
            Assert.Contains("row: شهریه دوره طراحی مقدماتی | 1402/06/25 | بدهکار | 2,500,000", Screen);
            Assert.DoesNotContain("خرید دفتر طراحی", Screen);
            // Only the first page of entries is listed, so a later entry appears only after the
            // scroll command loads more.
            Do("scroll");
            Shows("row: خرید دفتر طراحی | 1402/08/10 | بدهکار | 180,000");

            Do("back");
            Tap("ButtonView: خروج از حساب");
            // After logging out, the teacher's account lists its own entries and none of the
            // student's.
            LogIn("mina", "5555", teacher: true);
            Shows("ButtonView: امور مالی");
            Tap("ButtonView: امور مالی");
            Shows("row: مساعده | 1402/08/05 | بدهکار | 3,000,000");
            Assert.Contains("row: حق التدریس آبان 1402", Screen);
            Assert.DoesNotContain("کتاب", Screen);

            Do("back");
            Service.Down = true;
            Tap("ButtonView: امور مالی");
            Shows("label: اطلاعاتی جهت نمایش وجود ندارد");
            Assert.DoesNotContain("error: ", Screen);
        }

        [Fact]
        public void J15_AcademyArticlesListSearchAndText()
        {
            LogIn("ali", "1111");
            Shows("ButtonView: مقالات");
            Tap("ButtonView: مقالات");
            Shows("row: آشنایی با مجسمه سازی | گروه : | هنرهای تجسمی");
            Assert.Contains("row: نکات نگهداری از ساز", Screen);
            Assert.DoesNotContain("تاریخچه نگارگری ایرانی", Screen);
            // The older article is absent until the scroll loads the next page.
            Do("scroll");
            Shows("row: تاریخچه نگارگری ایرانی");

            // Each search replaces the previous results, so the second search's rows must not
            // include the first search's rows.
            Tap("toolbar: searchicon.png");
            Type("entry (جستجو", "ساز");
            Tap("btnsearch1");
            Shows("row: معرفی سازهای ایرانی");
            Assert.DoesNotContain("تاریخچه نگارگری ایرانی", Screen);
            Tap("toolbar: searchicon.png");
            Type("entry (جستجو", "خوشنویسی و تذهیب");
            Tap("btnsearch1");
            Shows("row: آداب خوشنویسی");
            Assert.DoesNotContain("سازهای ایرانی", Screen);

            Tap("row: آداب خوشنویسی");
            Shows("web: آداب خوشنویسی متن مقاله");

            Do("back");
            Do("back");
            Service.Down = true;
            Tap("ButtonView: مقالات");
            Shows("label: اطلاعاتی جهت نمایش وجود ندارد");
            Assert.DoesNotContain("error: ", Screen);
        }

        [Fact]
        public void RegistrationStateDecidesTheButtons()
        {
            // An unpaid registration offers only cancel and pay, with no grades and no class link.
            OpenRegistration("سه تار مقدماتی");
            Shows("ButtonView: انصراف از دوره");
            Assert.Contains("ButtonView: پرداخت شهریه", Screen);
            Assert.Contains(Unpaid, Screen);
            Assert.DoesNotContain("نمرات", Screen);
            Assert.DoesNotContain("لینک کلاس", Screen);

            Do("back");
            Do("back");
            // MarkPaid changes the registration on the service side, and the list is reopened so
            // the app fetches it again. Grades, attendance, articles and the class link then
            // appear, and both payment-stage buttons are gone.
            Service.MarkPaid(3);
            Tap("ButtonView: دوره ها");
            Shows("row: سه تار مقدماتی");
            Tap("row: سه تار مقدماتی");
            Shows("ButtonView: نمرات");
            Assert.Contains("ButtonView: حضور و غیاب", Screen);
            Assert.Contains("ButtonView: مقالات دوره", Screen);
            Assert.Contains("لینک کلاس", Screen);
            Assert.DoesNotContain("پرداخت شهریه", Screen);
            Assert.DoesNotContain("انصراف از دوره", Screen);
        }

        [Fact]
        public void AttendanceRowsComeFromTheDateStrings()
        {
            OpenRegistration("پیانو مقدماتی");
            Tap("ButtonView: حضور و غیاب");
            Shows("row: 1402/07/23 | وضعیت : | غیبت غیرمجاز");
            Assert.Contains("row: 1402/07/02 | وضعیت : | حضور", Screen);
            Assert.Contains("row: 1402/07/16 | وضعیت : | حضور", Screen);
            Assert.DoesNotContain("غیبت مجاز", Screen);
            // Exactly four dated rows must appear: the three checked by text plus one more. None
            // of them may carry the excused-absence status.
            Assert.Equal(4, Regex.Matches(Screen, @"row: 1402/").Count);
        }

        [Fact]
        public void PaymentIsRefusedWhileTheGatewayIsOff()
        {
            OpenRegistration("سه تار مقدماتی");
            // With MerchantStatus off, the pay button shows the disabled-gateway notice and opens
            // no browser.
            Settings.MerchantStatus = false;
            Tap("ButtonView: پرداخت شهریه");
            Shows("درگاه پرداخت درحال حاضر غیرفعال است");
            Assert.DoesNotContain("browser:", Screen);
        }

        [Fact]
        public void TheGatewaysUnpaidAnswerLeavesTheRegistrationUnpaid()
        {
            // Back from the browser the phone keeps the result (the registration id before the 'P')
            // and the student panel opens that registration.
            OpenRegistration("خوشنویسی نستعلیق");
            Do("back");
            // The result is set while the panel is closed, so it is read when the menu's header
            // opens the panel.
            Settings.PaymentResult = "4P1";
            Do("menu");
            Tap("label: علی احمدی");
            Shows("عملیات پرداخت ناموفق بود !!!");
            Assert.Contains(Unpaid, Screen);
            Assert.Contains("ButtonView: پرداخت شهریه", Screen);

            // The in-app gateway page reads its answer and goes back.
            Tap("MessageView");
            // PaymentType 1 sends the pay button to the in-app gateway page, which answers and
            // returns to the details page. The finally block restores 2 even if the wait fails,
            // because the value is static and other tests use it.
            StaticValue.PaymentType = 1;
            try
            {
                Tap("ButtonView: پرداخت شهریه");
                Shows("(RegDetailsPage)");
            }
            finally
            {
                StaticValue.PaymentType = 2;
            }
            Assert.Contains(Unpaid, Screen);
            Assert.Contains("ButtonView: پرداخت شهریه", Screen);
        }
    }
}
