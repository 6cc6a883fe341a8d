/*
 * Lists course registrations through CourseItemsViewModel, optionally limited to one teacher
 * (_tid) or one department (_did), and lets the user search them by text. The constructor stores
 * its arguments and calls SetPage once. SetPage sets the title and placeholder, or shows a
 * no-connection message and stops when offline. Otherwise it binds a view model and builds two
 * toolbar buttons. A search binds a new view model with the typed key, saves the current title in
 * oldTitle and shows the clear-filter button. That button binds an empty-key view model and
 * restores the saved title. Tapping an item opens a teacher page or a general details page,
 * depending on the signed-in user.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using AcademyMobileApp.ViewModels;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(false)]
    public partial class CourseItemsPage : ContentPage
    {
        /// <summary>
        /// Each search or clear replaces this with a new instance, which is always also assigned to
        /// BindingContext.
        /// </summary>
        CourseItemsViewModel viewModel;
        int _cLock;
        int _tid;
        int _did;
        int _cType;
        string _teacherName;
        string _depName;
        ToolbarItem _noFiltertoolbarItem;
        ToolbarItem _searchtoolbarItem;
        /// <summary>
        /// The arguments are kept in fields because every view model rebuild reuses them; zero for
        /// tid or did means no teacher or department limit.
        /// </summary>
        public CourseItemsPage(int cLock,int tid=0, int cType = 1, int did = 0,string teacherName="",string depName="")
        {
            _cLock = cLock;
            _tid = tid;
            _cType = cType;
            _did = did;
            _depName = depName;
            _teacherName = teacherName;
            
            InitializeComponent();
            SetPage();
        }
        void SetPage()
        {
            if (_tid != 0)
            {
                txtkey.Placeholder = "جستجو نام دوره";
                this.Title = "دوره های مدرس : " + _teacherName;
            }
            // When both tid and did are nonzero, this check runs second, so the department title
            // wins.
            if (_did != 0)
            {
                txtkey.Placeholder = "جستجو نام دوره";
                this.Title = "دوره های دپارتمان : " + _depName;
            }

            // When offline, the method returns before any toolbar item exists, so the page has no
            // search button and viewModel stays null.
            if (!CrossConnectivity.Current.IsConnected)
            {
                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                MessageView1.Icon = "\uf1eb";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
                return;
            }
            try
            {
                BindingContext = viewModel = new CourseItemsViewModel(_cLock,"",_tid,_cType,_did);

            }
            catch
            {
            }

            // The clear-filter button is built here but is only added to the toolbar after a
            // search.
            _noFiltertoolbarItem = new ToolbarItem();
            _noFiltertoolbarItem.Icon = "NoFiltericon.png";
            _noFiltertoolbarItem.Priority = 0;
            _noFiltertoolbarItem.Order = ToolbarItemOrder.Primary;
            _noFiltertoolbarItem.Clicked += (sender, args) =>
            {
                BindingContext = viewModel = new CourseItemsViewModel(_cLock,"",_tid,_cType,_did);
                // oldTitle was saved by the first search of this filter session, so the title
                // returns to the teacher, department or default title.
                this.Title = oldTitle;
                this.ToolbarItems.Remove(_noFiltertoolbarItem);
            };

            _searchtoolbarItem = new ToolbarItem();
            _searchtoolbarItem.Icon = "searchicon.png";
            _searchtoolbarItem.Priority = 0;
            _searchtoolbarItem.Order = ToolbarItemOrder.Primary;
            _searchtoolbarItem.Clicked += async (sender, args) =>
            {
                try
                {
                    searchLayout.IsVisible = true;
                    // The layout snaps to half size in 1 ms, pauses 100 ms, then grows to full
                    // size over 200 ms.
                    await searchLayout.ScaleTo(0.5, 1, Easing.CubicIn);
                    await Task.Delay(100);
                    await searchLayout.ScaleTo(1, 200, Easing.CubicOut);
                }
                catch
                {
                }

            };
            this.ToolbarItems.Add(_searchtoolbarItem);
        }
        async void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        private void ItemListview1_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // The teacher course page opens only when a signed-in teacher views their own
                // list, meaning _tid equals Settings.Id. Every other case opens RegDetailsPage.
                if (_tid != 0 &&
                    Settings.Id!=0 &&
                    Settings.LoginType == (int)LoginType.Teacher &&
                    _tid == Settings.Id)
                {
                    Navigation.PushAsync(new TeacherCourseDetailsPage(e.Item as ShortRegInfo, null));


                }
                else
                {
                    Navigation.PushAsync(new RegDetailsPage(e.Item as ShortRegInfo, null));
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// This is set only while the clear-filter button is absent, so repeated searches keep the
        /// title from before the first search, not an earlier search title.
        /// </summary>
        string oldTitle;
        private async void Btnsearch1_OnClicked(object sender, EventArgs e)
        {
            try
            {
                BindingContext = viewModel = new CourseItemsViewModel(_cLock, txtkey.Text, _tid,_cType,_did);
                await searchLayout.ScaleTo(1, 1, Easing.CubicIn);
                await Task.Delay(100);
                await searchLayout.ScaleTo(.5, 50, Easing.CubicOut);
                bool filterActive = this.ToolbarItems.Contains(_noFiltertoolbarItem);
                if (!filterActive)
                    oldTitle = this.Title;
                this.Title = "جستجو دوره :" + txtkey.Text;
                if (!filterActive)
                {
                    // The search button is removed and added again so that it stays after the
                    // clear-filter button in the toolbar.
                    this.ToolbarItems.Remove(_searchtoolbarItem);
                    this.ToolbarItems.Add(_noFiltertoolbarItem);
                    this.ToolbarItems.Add(_searchtoolbarItem);
                }
                searchLayout.IsVisible = false;

            }
            catch
            {
            }
        }

        private async void Btnclosesearch_OnClicked(object sender, EventArgs e)
        {
            try
            {
                await searchLayout.ScaleTo(1, 1, Easing.CubicIn);
                await Task.Delay(100);
                // The layout is left at half scale when hidden, which is the same scale the
                // opening animation snaps to first.
                await searchLayout.ScaleTo(.5, 200, Easing.CubicOut);
                searchLayout.IsVisible = false;
            }
            catch
            {

            }
        }
    }
}
