/*
 * Builds a footer bar with three tabs (home, student panel, teacher panel) that highlights the tab
 * for the given page and runs a caller-supplied callback when a tab is tapped. The constructor
 * stores the three callbacks, colours the tabs, then calls tap() to wire the gestures. The tap
 * handlers read the stored fields when a tap happens, so the callbacks are the only state shared
 * between the constructor and the handlers.
 */
using AcademyMobileApp.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views.UserControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FooterView : ContentView
    {
        private AcademyEnum.Page _page;
        /// <summary>
        /// Tab callbacks may be null; the handlers use null-conditional invocation, so tapping a
        /// tab whose callback is null does nothing.
        /// </summary>
        private Action _home;
        private Action _student;
        private Action _teacher;

        public FooterView(AcademyEnum.Page page, Action home, Action student, Action teacher)
        {
            // Must run first: it creates the named XAML elements such as FooterHomePagebtn, and
            // the colour assignments and gesture wiring below would hit null references without
            // it.
            InitializeComponent();
            this._home = home;
            this._student = student;
            this._teacher = teacher;
            this._page = page;
            // Exactly one tab gets the highlight background with white icon and label, while the
            // other two get a transparent background with dim gray text; a page value not listed
            // here matches no case and leaves the colours as the XAML defines them.
            switch (page)
            {
                case AcademyEnum.Page.Home:
                    {
                        FooterHomePagebtn.BackgroundColor = Color.FromHex("#0C82DE");
                        FooterHomePageIcon.TextColor = Color.White;
                        FooterHomePageLabel.TextColor = Color.White;
                        FooterStudentPanelbtn.BackgroundColor = Color.Transparent;
                        FooterStudentPanelIcon.TextColor = Color.DimGray;
                        FooterStudentPanelLabel.TextColor = Color.DimGray;
                        FooterTeacherPanelbtn.BackgroundColor = Color.Transparent;
                        FooterTeacherPanelIcon.TextColor = Color.DimGray;
                        FooterTeacherPanelLabel.TextColor = Color.DimGray;
                        break;
                    }

                case AcademyEnum.Page.StudentPanel:
                    {
                        FooterHomePagebtn.BackgroundColor = Color.Transparent;
                        FooterHomePageIcon.TextColor = Color.DimGray;
                        FooterHomePageLabel.TextColor = Color.DimGray;
                        FooterStudentPanelbtn.BackgroundColor = Color.FromHex("#0C82DE");
                        FooterStudentPanelIcon.TextColor = Color.White;
                        FooterStudentPanelLabel.TextColor = Color.White;
                        FooterTeacherPanelbtn.BackgroundColor = Color.Transparent;
                        FooterTeacherPanelIcon.TextColor = Color.DimGray;
                        FooterTeacherPanelLabel.TextColor = Color.DimGray;
                        break;
                    }

                case AcademyEnum.Page.TeacherPanel:
                    {
                        FooterHomePagebtn.BackgroundColor = Color.Transparent;
                        FooterHomePageIcon.TextColor = Color.DimGray;
                        FooterHomePageLabel.TextColor = Color.DimGray;
                        FooterStudentPanelbtn.BackgroundColor = Color.Transparent;
                        FooterStudentPanelIcon.TextColor = Color.DimGray;
                        FooterStudentPanelLabel.TextColor = Color.DimGray;
                        FooterTeacherPanelbtn.BackgroundColor = Color.FromHex("#0C82DE");
                        FooterTeacherPanelIcon.TextColor = Color.White;
                        FooterTeacherPanelLabel.TextColor = Color.White;
                        break;
                    }
            }
            // Runs after the callback fields are set, though the handlers read those fields only
            // when a tap occurs.
            tap();
        }

        /// <summary>
        /// Each block creates its own recognizer and attaches it to both a tab's button and its
        /// label, so a tap on either element fires the same callback.
        /// </summary>
        private void tap()
        {
            {
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (s, e) =>
                {
                    // Any exception thrown by the callback is caught and discarded, so it does not
                    // propagate out of the tap event.
                    try
                    {
                        this._home?.Invoke();
                    }
                    catch (Exception) { }
                };
                // The same recognizer instance is added to both views rather than one per view.
                FooterHomePagebtn.GestureRecognizers.Add(tapGestureRecognizer);
                FooterHomePageLabel.GestureRecognizers.Add(tapGestureRecognizer);
            }
            {
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (s, e) =>
                {
                    try
                    {
                        this._student?.Invoke();
                    }
                    catch (Exception) { }
                };
                // Student tab wiring follows the same pattern as the home tab, calling _student.
                FooterStudentPanelbtn.GestureRecognizers.Add(tapGestureRecognizer);
                FooterStudentPanelLabel.GestureRecognizers.Add(tapGestureRecognizer);
            }
            {
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (s, e) =>
                {
                    try
                    {
                        this._teacher?.Invoke();
                    }
                    catch (Exception) { }
                };
                // Teacher tab wiring follows the same pattern, calling _teacher.
                FooterTeacherPanelbtn.GestureRecognizers.Add(tapGestureRecognizer);
                FooterTeacherPanelLabel.GestureRecognizers.Add(tapGestureRecognizer);
            }
        }
    }
}
