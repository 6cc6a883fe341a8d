/*
 * Shows the students held in the view model's Items, filters them locally by name, and on a tap
 * fills a picker with the courses that student is registered in. The constructor binds the view
 * model and calls LastPageCommand to show the full list; the search and close buttons switch the
 * list between search results and Items. Tapping a student reveals NomreView, and CheckGradeForm
 * with Error checks that view's picker and text entry. Tapping a course stores its id in _cid and
 * hides NomreView again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using AcademyMobileApp.Models;
using AcademyMobileApp.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace AcademyMobileApp.Views
{
    public partial class RegStudentsItemsPage : ContentPage
    {
        /// <summary>
        /// Built once in the constructor and also set as BindingContext; its Items collection is
        /// the source for both the full list and the local search.
        /// </summary>
        RegStudentsViewModel _viewModel;
        private int _page = 1;
        private string _key = "";

        public RegStudentsItemsPage()
        {
            InitializeComponent();
            // These two fixed entries stay only until a student is tapped, when the picker is
            // cleared and refilled with that student's courses.
            NomreTypePicker.Items.Add("کتبی");
            NomreTypePicker.Items.Add("شفاهی");
            // Built with whatever _cid holds at construction; a later change to _cid in
            // CourseListview1_OnItemTapped does not rebuild this view model.
            BindingContext = _viewModel = new RegStudentsViewModel(_cid)
            {
                IsBusy = false,
                empty = false
            };
            LastPageCommand();
        }
        async void Btnsearch1_OnClicked(object sender, EventArgs e)
        {
            // Empty or whitespace-only text shows an alert instead of searching.
            if (!string.IsNullOrWhiteSpace(txtkey.Text))
            {
                // Matches names that begin or end with the typed text, not text in the middle; the
                // search runs over the loaded Items only, not the whole list on the server.
                var searchResult =
                    _viewModel.Items.Where(i =>
                        i.SName.StartsWith(txtkey.Text) || i.SName.EndsWith(txtkey.Text));
                // For example, typing "Ali" matches "Ali Karimi" and "Reza Ali" but not "Reza Ali
                // Karimi".
                if (searchResult.Any())
                {
                    _viewModel.IsBusy = false;
                    _viewModel.empty = false;
                    ItemListview1.IsVisible = false;
                    ItemListview1.IsVisible = true;
                    // ToList runs the query once, so the list shows a fixed snapshot of the
                    // matches.
                    _ = ItemListview1.ItemsSource = searchResult.ToList();
                }
                else
                {
                    _viewModel.IsBusy = false;
                    // The empty flag marks the no-result state while the list stays hidden.
                    _viewModel.empty = true;
                    ItemListview1.IsVisible = false;
                }

            }
            else
            {
                await DisplayAlert("", "متن جستجو را وارد نمائید", "تائید");
            }

        }
        /// <summary>
        /// Rebinds the list to the view model's Items; IsBusy goes true and back to false with no
        /// await in between.
        /// </summary>
        public async void LastPageCommand()
        {
            _viewModel.IsBusy = true;
            ItemListview1.IsVisible = true;
            _ = ItemListview1.ItemsSource = _viewModel.Items;
            _viewModel.IsBusy = false;
        }
        private async void ItemListview1_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // If SelectedItem is null or not a StudentShortInformation, the exception falls to
                // the outer catch and the tap does nothing more.
                var student = (StudentShortInformation)((ListView)sender).SelectedItem;
                NomreView.IsVisible = true;
                _rid = student.RegId;
                searchLayout.IsVisible = false;
                RegStudentsViewModel view3 = new RegStudentsViewModel(_cid)
                {
                    IsBusy = true
                };
                List<ShortRegInfo> courses = await _viewModel._courseDataService.GetAllCourse(0, 0, 10);
                lblStudentName.Text = student.SName;
                List<ShortRegInfo> studentRegs = await _studentService.GetAllReg(student.SId, 0, 10);
                // Keeps only courses whose CId appears in the student's registrations, e.g. course
                // ids 1, 2, 3 with registrations 2 and 3 leave courses 2 and 3.
                List<ShortRegInfo> studentCourses = (from u in courses
                           where studentRegs.Any(w => w.CId== u.CId) select u).ToList();

                // The picker is cleared for every student, so a student with no matching course
                // is left with an empty picker, not the previous student's courses.
                NomreTypePicker.Items.Clear();
                if (studentCourses?.Count > 0)
                {
                    foreach (var item in studentCourses)
                    {
                        try
                        {
                            // Entries look like "CourseName ( GroupName )"; the Contains check
                            // drops duplicate labels.
                            var res = item.CrName + " ( " + item.GroupName + " )";
                            if (!NomreTypePicker.Items.Contains(res))
                            {
                                RegStudentsViewModel view4 = new RegStudentsViewModel(_cid)
                                {
                                    IsBusy = true
                                };
                                NomreTypePicker.Items.Add(res);

                            }

                        }
                        catch (Exception ex)
                        {
                            // A failure on one course is skipped and the loop continues with the
                            // rest.
                        }
                    }

                    // Busy state and selection are reset only when at least one course matched.
                    _viewModel.IsBusy = false;
                    ((ListView)sender).SelectedItem = null;
                }
            }
            catch (Exception ex)
            {
            }

        }
        private void Btnclosesearch_OnClicked(object sender, EventArgs e)
        {
            ItemListview1.IsVisible = false;
            txtkey.Text = "";
            LastPageCommand();
        }
        bool CheckGradeForm()
        {
            // The picker is checked before the text entry, so only the first missing field is
            // reported.
            if (NomreTypePicker.SelectedIndex < 0)
            {
                Error("لطفأ  نوع نمره را انتخاب نمایید", NomreTypePicker, TimeSpan.FromSeconds(3.0));
                return false;
            }
            else if (string.IsNullOrWhiteSpace(txtNomre.Text))
            {
                Error("لطفأ نمره راوارد نمایید", txtNomre, TimeSpan.FromSeconds(3.0));
                return false;
            }
            return true;
        }
        async void Error(string strTitle, VisualElement View, TimeSpan interval)
        {
            try
            {
                await DisplayAlert("", strTitle, "تائید");
                // Focus goes to the offending field only after the user closes the alert.
                _ = View.Focus();
            }
            catch (Exception ex)
            {
            }
        }

        private void CourseListview1_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                var course = (ShortRegInfo)((ListView)sender).SelectedItem;
                // CId is nullable, and a null value throws here; the catch swallows it, leaving
                // NomreView as it was.
                _cid = course.CId.Value;
                ((ListView)sender).SelectedItem = null;
                NomreView.IsVisible = false;
                SetHtmlBody();
            }
            catch (Exception ex)
            {
            }

        }
        public void SetHtmlBody()
        {
            RegStudentsViewModel f = new RegStudentsViewModel(_cid);
            StringBuilder htmlButtons = new StringBuilder();
        }
    }
}
