using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using AcademyMobileApp.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using static AcademyMobileApp.ClassHelper.ResourceExtension;
namespace AcademyMobileApp.Views
{
    [DesignTimeVisible(false)]
    public partial class RegStudentsItemsPage : ContentPage
    {
        RegStudentsItemsViewModel _viewModel;
        private int _page = 1;
        private string _key = "";

        public RegStudentsItemsPage()
        {
            InitializeComponent();
            _ = NomreTypePicker.Items.Add("کتبی");
            _ = NomreTypePicker.Items.Add("شفاهی");
            BindingContext = _viewModel = new RegStudentsItemsViewModel
            {
                IsBusy = false,
                empty = false
            };
            // Loads the first page through the view model's command as soon as the page is built.
            _viewModel.LastPageCommand.Execute(0);
        }
        private void BtnSearch_OnClicked(object sender, EventArgs e)
        {
            searchLayout.IsVisible = true;
            StudentCloseSearch();
        }
        async void Btnsearch1_OnClicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(txtkey.Text))
            {
                // Matches names that begin or end with the typed text, not text in the middle; the
                // search runs over StudentsList, not the currently shown Items.
                var searchResult =
                    _viewModel.StudentsList.Where(i =>
                        i.Name.StartsWith(txtkey.Text) || i.Name.EndsWith(txtkey.Text));
                if (searchResult.Any())
                {
                    _viewModel.IsBusy = false;
                    _viewModel.empty = false;
                    ItemListview1.IsVisible = false;
                    // Mode 2 is passed for search results and mode 1 for the full list in
                    // LastPageCommand.
                    await _viewModel.aaa("حستجوی هنرجو", searchResult.ToList(), 2);
                    ItemListview1.IsVisible = true;
                    _ = ItemListview1.ItemsSource = _viewModel.aa;
                }
                else
                {
                    _viewModel.IsBusy = false;
                    // No match sets empty, which shows the Emptylist overlay bound to it, and
                    // hides the list.
                    _viewModel.empty = true;
                    ItemListview1.IsVisible = false;
                }

            }
            else
            {
                _ = await DisplayAlert("", "متن جستجو را وارد نمائید", "تائید");
            }

        }
        public async void LastPageCommand()
        {
            _viewModel.IsBusy = true;
            // Items is cast to List of Student, so this throws if the view model exposes another
            // collection type.
            var vv = await _viewModel.aaa("لیست هنرجویان", (List<MyClass.Student>)_viewModel.Items, 1);
            ItemListview1.IsVisible = true;
            _ = ItemListview1.ItemsSource = vv;
            // IsBusy drives both the loading overlay and the infinite-scroll footer, so it must be
            // reset after the load.
            _viewModel.IsBusy = false;
        }
        private async void ItemListview1_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                MyClass.Student sppt = new MyClass.Student();
                // SelectedItem is read rather than e.Item, so this relies on selection being set
                // before ItemTapped fires; the selection is cleared afterwards so the same row can
                // be tapped again.
                sppt = (MyClass.Student)((ListView)sender).SelectedItem;
                NomreView.IsVisible = true;
                // Marks the grade-entry overlay as the active view for shared state in Statics.
                Statics.mainView = "regNomre";
                ResourceExtension.StudentId = sppt.Id;
                StudentCloseSearch();
                RegStudentViewModel view3 = new RegStudentViewModel
                {
                    IsBusy = true
                };
                // Course list is fetched on every tap; only courses whose Id matches one of the
                // tapped student's Courses are kept for the picker.
                List<MyClass.CourseDto> contentItems3 = await _viewModel.DataStoreService3.FetchItemsAsync();
                lblStudentName.Text = sppt.AccountObjectName;
                List<StudentCourseRequest> asd2 = sppt.Courses;
                List<MyClass.CourseDto> asd = (from u in contentItems3
                           where asd2.Any(w => w.Id== u.Id) select u).ToList();

                if (asd?.Count > 0)
                {
                    // The picker is cleared only when courses matched, so a student with no
                    // matching course leaves the previous picker entries, including the two
                    // default grade types added in the constructor.
                    if (contentItems3.Count > 0)
                    {
                        NomreTypePicker.Items.Clear();
                    }

                    foreach (var item in asd)
                    {
                        try
                        {
                            var res = item.Name + " ( " + item.CrsGroupType + " )";
                            // Name plus group type is the picker text, and duplicates are skipped,
                            // so two courses with the same name and group appear once.
                            if (!NomreTypePicker.Items.Contains(res))
                            {
                                RegStudentViewModel view4 = new RegStudentViewModel
                                {
                                    IsBusy = true
                                };
                                _ = NomreTypePicker.Items.Add(res);

                            }

                        }
                        catch (Exception ex)
                        {
                            // A failure on one course is logged and the loop continues with the
                            // rest.
                            Statics.Crash_Handler(ex, MethodBase.GetCurrentMethod().Name,
                                MethodBase.GetCurrentMethod().DeclaringType);
                        }
                    }

                    _viewModel.IsBusy = false;
                    ((ListView)sender).SelectedItem = null;
                }
            }
            catch (Exception ex)
            {
                Statics.Crash_Handler(ex, MethodBase.GetCurrentMethod().Name,
                    MethodBase.GetCurrentMethod().DeclaringType);
            }

        }
        private void Btnclosesearch_OnClicked(object sender, EventArgs e)
        {
            // Hiding the list before reloading avoids showing the stale search results while the
            // full list returns.
            ItemListview1.IsVisible = false;
            txtkey.Text = "";
            LastPageCommand();
        }
        private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }
        /// <summary>
        /// Returns false and shows a message for the first missing field only: grade type before
        /// grade value.
        /// </summary>
        bool CheckStyle8()
        {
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
                // A new behavior is added on every call, so repeated errors stack behaviors on the
                // same view.
                View.Behaviors.Add(new BorderColorBehavior
                {
                    IsError = false
                });
                _ = await DisplayAlert("", strTitle, "تائید");
                _ = View.Focus();
            }
            catch (Exception ex)
            {
                Statics.Crash_Handler(ex, MethodBase.GetCurrentMethod().Name,
                    MethodBase.GetCurrentMethod().DeclaringType);
            }
        }

        private void CourseListview1_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                MyClass.CourseDto sppt = new MyClass.CourseDto();
                sppt = (MyClass.CourseDto)((ListView)sender).SelectedItem;
                Guid crsID = sppt.Id;
                ResourceExtension.CourseId = crsID;
                ResourceExtension.CrsGroupType = sppt.CrsGroupType;
                ((ListView)sender).SelectedItem = null;
                NomreView.IsVisible = false;
                SetHtmlBody();
            }
            catch (Exception ex)
            {
                Statics.Crash_Handler(ex, MethodBase.GetCurrentMethod().Name,
                    MethodBase.GetCurrentMethod().DeclaringType);
            }

        }
        public void SetHtmlBody()
        {
            RegStudentViewModel f = new RegStudentViewModel();
            StringBuilder htmlButtons = new StringBuilder();
        }
    }
}
