/*
 * Drives a logged-in teacher through the course list, a course's details and its student list in
 * attendance or grade mode. It also covers grade entry and deletion, messages, and the
 * check-in/out log. OpenStudents returns only when the student list page and its send-message text
 * are both shown, so the caller can tap rows at once. Grade changes are checked on the reloaded
 * grade list. Two flows end with the service down, to check for the error notice or the empty-data
 * label.
 */
using Xunit;

namespace AcademyMobileApp.Tests
{
    public class TeacherCourseTests : PhoneTest
    {
        /// <summary>
        /// Logs in as mina (teacher 1) and opens a course's student list from its details page.
        /// </summary>
        void OpenStudents(string course, string button)
        {
            LogIn("mina", "5555", true);
            Shows("ButtonView: دوره ها");
            Tap("ButtonView: دوره ها");
            Shows("row: " + course);
            Tap("row: " + course);
            Shows("button: " + button);
            Tap("button: " + button);
            Shows("(RegStudentsItemsPage)");
            Shows("ارسال پیام");
        }

        [Fact]
        public void J20_TeacherCoursesOpenDetailsAndBothButtons()
        {
            LogIn("mina", "5555", true);
            Shows("ButtonView: دوره ها");
            Tap("ButtonView: دوره ها");
            Shows("row: طراحی چهره");
            Assert.Contains("row: طراحی مقدماتی", Screen);
            Assert.Contains("row: آبرنگ", Screen);
            // The list holds only the courses it is given for this teacher, so one course name
            // must be absent.
            Assert.DoesNotContain("سه تار", Screen);

            Tap("row: نقاشی رنگ روغن");
            Shows("(TeacherCourseDetailsPage)");
            Assert.Contains("label: نقاشی رنگ روغن", Screen);
            // The details page shows the fee with thousands separators and the term text.
            Assert.Contains("شهریه : 3,200,000 ریال", Screen);
            Assert.Contains("ترم : پاییز 1402", Screen);

            // Attendance mode: the course's students, a tap opens no grades.
            Tap("button: ثبت حضور و غیاب");
            Shows("row: ندا رحیمی");
            Assert.Contains("row: سارا کریمی", Screen);
            Assert.DoesNotContain("علی احمدی", Screen);
            Tap("row: سارا کریمی");
            // In attendance mode a tap on a student must not open the grade-type picker, while the
            // same tap in grade mode does.
            Assert.DoesNotContain("picker (نوع نمره)", Screen);

            Do("back");
            Shows("(TeacherCourseDetailsPage)");
            Tap("button: ثبت نمره");
            Shows("row: سارا کریمی");
            Tap("row: سارا کریمی");
            Shows("picker (نوع نمره)");
        }

        [Fact]
        public void J21_CourseStudentsSearchGradesAndMessage()
        {
            OpenStudents("طراحی مقدماتی", "ثبت نمره");
            Assert.Contains("row: علی احمدی", Screen);
            Assert.Contains("row: رضا مرادی", Screen);
            Assert.Contains("row: ندا رحیمی", Screen);

            Tap("toolbar: searchicon.png");
            // Searching by name narrows the student list to the matching student.
            Type("entry (جستجو هنرجو", "سارا");
            Tap("icon btnsearch1");
            Shows("row: سارا کریمی");
            Assert.DoesNotContain("علی احمدی", Screen);

            Tap("row: سارا کریمی");
            Shows("row: کتبی | نمره : | 19");
            Assert.Contains("row: عملی | نمره : | 19.5", Screen);
            // The grade page lists the student's existing grades and the picker's four grade
            // types.
            Assert.Contains("items کتبی / شفاهی / عملی / پروژه پایانی", Screen);

            // The picker and the entry are addressed by their screen line numbers. After the save,
            // the list reloads with the new grade row.
            Do("pick " + Find("picker (نوع نمره)") + " شفاهی");
            Do("type " + Find("entry:") + " 16");
            Tap("button: ثبت نمره");
            Shows("نمره با موفقیت ثبت شد.");
            Shows("row: شفاهی | نمره : | 16");

            Tap("button: ارسال پیام");
            // The message page is titled with the student's name and shows that student's message
            // text.
            Shows("== سارا کریمی == (MessagePage)");
            Shows("اثرت برای نمایشگاه پذیرفته شد");

            // A grade list that fails to load is reported.
            Do("back");
            // The backs return to the student list before the service goes down, so the next row
            // tap fails to load grades.
            Do("back");
            Do("back");
            Service.Down = true;
            Tap("row: سارا کریمی");
            Shows("MessageView: خطا در واکشی لیست نمره ها !!!");
            Assert.DoesNotContain("error: ", Screen);
            Tap("toolbar: searchicon.png");
            Type("entry (جستجو هنرجو", "رضا");
            Tap("icon btnsearch1");
            Shows("label: اطلاعاتی جهت نمایش وجود ندارد");
            Assert.DoesNotContain("error: ", Screen);
        }

        [Fact]
        public void J22_CheckInOutLogShamsiSearchAndScroll()
        {
            LogIn("mina", "5555", true);
            Shows("ButtonView: ورود و خروج");
            Tap("ButtonView: ورود و خروج");
            // Rows run newest first, and only the first page is loaded, so the oldest dates are
            // absent until the scroll.
            Shows("row: 1402/08/04 | شیفت : | 08:02");
            Assert.Contains("row: 1402/07/07", Screen);
            Assert.DoesNotContain("1402/07/04", Screen);

            Do("scroll");
            Shows("row: 1402/07/01 | شیفت : | 08:00 | تاریخ شروع : | 1402/07/01");
            Assert.Contains("row: 1402/07/04", Screen);
            // A check-in without a check-out keeps its row, on a later page and on a first one.
            Assert.Contains("row: 1402/06/29 | شیفت : | 08:05 | تاریخ شروع : | 1402/06/29", Screen);
            Tap("toolbar: searchicon.png");
            // Search matches part of a date. "06/2" finds the row that has no check-out, and
            // "07/1" keeps 07/10 and 07/19 while dropping 08/04 and 07/22.
            Type("entry (قسمتی از تاریخ", "06/2");
            Tap("icon btnsearch1");
            Shows("row: 1402/06/29 | شیفت : | 08:05");

            Tap("toolbar: searchicon.png");
            Type("entry (قسمتی از تاریخ", "07/1");
            Tap("icon btnsearch1");
            Shows("row: 1402/07/19");
            Assert.Contains("row: 1402/07/10", Screen);
            Assert.DoesNotContain("1402/08/04", Screen);
            Assert.DoesNotContain("1402/07/22", Screen);

            Service.Down = true;
            Tap("toolbar: searchicon.png");
            Type("entry (قسمتی از تاریخ", "07/2");
            Tap("icon btnsearch1");
            Shows("label: اطلاعاتی جهت نمایش وجود ندارد");
            Assert.DoesNotContain("error: ", Screen);
        }

        [Fact]
        public void RecordGradeWithoutValueIsRefused()
        {
            OpenStudents("طراحی مقدماتی", "ثبت نمره");
            Tap("row: علی احمدی");
            Shows("row: عملی | نمره : | 18.5");

            // Saving with an empty value shows the enter-a-value notice and saves nothing. The
            // list keeps its two delete actions, one for each existing grade.
            Tap("button: ثبت نمره");
            Shows("MessageView: مقدار نمره را وارد کنید !!!");
            Assert.DoesNotContain("نمره با موفقیت ثبت شد.", Screen);
            Assert.Equal(2, Screen.Split("actions: حذف نمره").Length - 1);
        }

        [Fact]
        public void DeleteGradeAsksFirstAndReloadsTheList()
        {
            OpenStudents("طراحی مقدماتی", "ثبت نمره");
            Tap("row: علی احمدی");
            Shows("row: کتبی | نمره : | 17");

            // A No answer keeps the grade. A second action answered Yes deletes it, and the
            // reloaded list keeps only the other grade.
            Do("action " + Find("row: کتبی | نمره : | 17") + " حذف نمره");
            Assert.Contains("از حذف این نمره مطمئن هستید؟", Screen);
            Do("answer خیر");
            Assert.Contains("row: کتبی | نمره : | 17", Screen);

            Do("action " + Find("row: کتبی | نمره : | 17") + " حذف نمره");
            Do("answer بله");
            Shows("MessageView: نمره با موفقیت حذف شد.");
            Assert.DoesNotContain("row: کتبی", Screen);
            Assert.Contains("row: عملی | نمره : | 18.5", Screen);

            // Deleting a student's only grade leaves the empty-list notice.
            Do("back");
            Do("back");
            // This student has one grade, so after its deletion the reload shows the empty notice
            // and no delete action at all.
            Tap("row: رضا مرادی");
            Shows("row: عملی | نمره : | 11");
            Do("action " + Find("row: عملی | نمره : | 11") + " حذف نمره");
            Do("answer بله");
            Shows("اطلاعات جهت نمایش وجود ندارد");
            Assert.DoesNotContain("actions: حذف نمره", Screen);
        }
    }
}
