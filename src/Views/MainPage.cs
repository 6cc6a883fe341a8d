/*
 * Hosts the app's master-detail shell, with a menu pane and a detail pane that starts each
 * navigation. At construction it starts three background checks without waiting for them. One
 * drops a saved login the server rejects, one raises a local notification when the server reports
 * more top news than the stored count, and one records merchant status. Those checks and the menu
 * handlers share state through the static Settings store. NavigateFromMenu maps each menu id to a
 * page, either replacing the detail root or pushing onto its navigation stack.
 */
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using AcademyMobileApp.ViewModels;
using AcademyMobileApp.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AcademyMobileApp.Views
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [DesignTimeVisible(false)]
    public partial class MainPage : MasterDetailPage
    {
        IHomeService _homeService = new HomeService();
        IContactUsService _contactUsService = new ContactUsService();
        /// <summary>
        /// Looked up before every menu action: an id already present as a key is ignored by
        /// NavigateFromMenu.
        /// </summary>
        Dictionary<int, NavigationPage> MenuPages = new Dictionary<int, NavigationPage>();
        /// <summary>
        /// Resolved from the DependencyService only when CheckNews finds new items, so it stays
        /// null otherwise.
        /// </summary>
        INotificationManager notificationManager;
        bool openNews = false;
        /// <summary>
        /// Number of news items new since the last stored count, as computed by CheckNews.
        /// </summary>
        int notificationNumber = 0;

        public MainPage()
        {
            // These async void calls run synchronously only until their first await and then
            // return, so construction never waits for them and their exceptions end in their own
            // empty catch blocks.
            CheckToken();

            InitializeComponent();

            MasterBehavior = MasterBehavior.SplitOnPortrait;

            CheckNews();
            GetLogo();
        }

        async void CheckNews()
        {
            try
            {
                var count = await _homeService.GetTopNewsCount();

                // Example: stored count 5 and server count 8 give 3 new items, and the stored
                // count becomes 8. The next launch raises no notification unless the server count
                // rises again; an equal or lower count does nothing.
                if (count > Settings.NewsCount)
                {
                    notificationNumber = count - Settings.NewsCount;

                    Settings.NewsCount = count;

                    notificationManager = DependencyService.Get<INotificationManager>();

                    // A new handler is attached each time new items are found; a received
                    // notification only sets the Settings.OpenNews flag for other code to read.
                    notificationManager.NotificationReceived += (sender, eventArgs) =>
                    {
                        var evtData = (NotificationEventArgs)eventArgs;

                        Settings.OpenNews = true;
                    };

                    string title = "خبر";

                    string message = string.Format("{0} خبر جدید!", notificationNumber);

                    // The title is fixed, and the message embeds the count of new items.
                    notificationManager.ScheduleNotification(title, message);
                }
            }
            catch (Exception ex)
            {
            }
        }

        async void CheckToken()
        {
            try
            {
                // Without a stored token there is nothing to validate, so no server call is made.
                if (!string.IsNullOrEmpty(Settings.AccessToken))
                {
                    bool isOk = await _homeService.CheckToken();

                    // Clears the same user fields as the Logout menu action. If the call throws
                    // instead, for example on a network error, the saved login is kept.
                    if (!isOk)
                    {
                        Settings.Id = 0;
                        Settings.AccessToken = string.Empty;
                        Settings.LoginType = 0;
                        Settings.Name = string.Empty;
                        Settings.Password = string.Empty;
                        Settings.Pic = string.Empty;
                        Settings.UserName = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        async void GetLogo()
        {
            try
            {
                // Set before the service call, so the logo setting is written even when fetching
                // contact ways fails.
                Settings.Logo = "logoMitarex1.png";

                var ways = await _contactUsService.GetContactWays();

                // A null result leaves the previously stored MerchantStatus unchanged.
                if (ways != null)
                {
                    Settings.MerchantStatus = ways.MerchantStatus;
                }
            }
            catch (Exception ex)
            {
            }
        }

        public async Task NavigateFromMenu(int id)
        {
            if (!MenuPages.ContainsKey(id))
            {
                // Each case closes the menu pane first. An id that matches no case does nothing.
                switch (id)
                {
                    case (int)MenuItemType.Browse:
                        {
                            IsPresented = false;                            

                            // Browse is the only case that replaces Detail with a fresh
                            // NavigationPage, dropping the current stack. The other cases push
                            // onto Detail.Navigation, so they rely on Detail already supporting
                            // navigation.
                            var newPage = new NavigationPage(new HomePage());
                            newPage.BarBackgroundColor = Color.FromHex("#873fbf");

                            Detail = newPage;

                            break;
                        }
                    case (int)MenuItemType.About:
                        {
                            IsPresented = false;                            

                            await Detail.Navigation.PushAsync(new AboutPage());

                            break;
                        }
                    case (int)MenuItemType.PhotoGallery:
                        {
                            IsPresented = false;                            

                            await Detail.Navigation.PushAsync(new ItemsPage(ItemType.PhotoGallery));

                            break;
                        }
                    case (int)MenuItemType.CreateAccount:
                        {
                            IsPresented = false;

                            await Detail.Navigation.PushAsync(new RegAccountPage());

                            break;
                        }
                    case (int)MenuItemType.Panel:
                        {
                            IsPresented = false;

                            // Any LoginType other than Student, including 0 after logout, opens
                            // the teacher panel.
                            if (Settings.LoginType == (int)LoginType.Student)
                            {
                                await Detail.Navigation.PushAsync(new StudentPanelPage());
                            }
                            else
                            {
                                await Detail.Navigation.PushAsync(new TeacherPanelPage());
                            }

                            break;
                        }
                    case (int)MenuItemType.ContacUs:
                        {
                            IsPresented = false;

                            await Detail.Navigation.PushAsync(new ContactUsPage());

                            break;
                        }
                    case (int)MenuItemType.Login:
                        {
                            IsPresented = false;

                            await Detail.Navigation.PushAsync(new LoginPage(LoginType.Student));

                            break;
                        }
                    case (int)MenuItemType.Logout:
                        {
                            IsPresented = false;

                            try
                            {
                                Settings.Id = 0;
                                Settings.AccessToken = string.Empty;
                                Settings.LoginType = 0;
                                Settings.Name = string.Empty;
                                Settings.Password = string.Empty;
                                Settings.Pic = string.Empty;
                                Settings.UserName = string.Empty;

                                // Replacing the application's root page rebuilds the shell and
                                // reruns the startup checks. CheckToken now finds an empty token
                                // and skips its server call.
                                Application.Current.MainPage = new MainPage();
                            }
                            catch
                            {
                            }

                            break;
                        }
                    case (int)MenuItemType.CourseItems:
                        {
                            IsPresented = false;

                            await Detail.Navigation.PushAsync(new CourseItemsPage(0, 0, 1, 0, "", ""));

                            break;
                        }
                    case (int)MenuItemType.Department:
                        {
                            IsPresented = false;

                            await Detail.Navigation.PushAsync(new ItemsPage(ItemType.Department));

                            break;
                        }
                }
            }
        }
    }
}
