/*
 * Builds the app's home screen in two phases: the constructor sets the bindings and tap handlers,
 * and SetPage runs later on the main thread to handle pending redirects, the connectivity check,
 * the footer and the content sections. The sections load one after another from HomeViewModel, or
 * from the gallery service for the gallery, and each turns its results into ItemViewCell views
 * appended to a layout declared in the XAML. A section that throws returns false instead of
 * stopping the others. Most tap actions push a page only when
 * Utility.PageTypeIsAlreadyAtTopOfStack says a page of that type is not already on top. The slider
 * and its tap handler share the visible slide through viewModel.Current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using AcademyMobileApp.ViewModels;
using AcademyMobileApp.Views.UserControl;
using Plugin.Connectivity;
using Stormlion.PhotoBrowser;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        INotificationManager notificationManager;
        bool openNews = false;
        /// <summary>
        /// Raised by one on each OnScheduleClick and put into the notification text, so the third
        /// click produces a message containing 3.
        /// </summary>
        int notificationNumber = 0;
        IHomeService _homeService = new HomeService();
        /// <summary>
        /// Used directly by Gallery, both for the category list and for the photos of a tapped
        /// category.
        /// </summary>
        IGalleryService _galleryService = new GalleryService();
        /// <summary>
        /// Assigned once in the constructor and used both as BindingContext and as the source of
        /// every section except the gallery.
        /// </summary>
        HomeViewModel viewModel;
        public HomePage()
        {
            try
            {
                InitializeComponent();
                // Each new HomePage overwrites Instance, so it always refers to the most recently
                // constructed one.
                Instance = this;
                BindingContext = viewModel = new HomeViewModel();

                // The content and the offline view both start hidden; SetPage decides which one
                // becomes visible.
                MainLayout.IsVisible = false;
                NoInternetview.IsVisible = false;
                // Posted to the main thread because SetPage may change the navigation stack, and
                // until the constructor returns the page is not yet in its NavigationPage.
                Device.BeginInvokeOnMainThread(SetPage);
                // Attached in the constructor, so the handlers are added once even when
                // BtnRetry_OnClicked runs SetPage again.
                tap();
            }
            catch (Exception ex)
            {
                // If construction throws, the content is shown anyway rather than leaving a blank
                // page, and the error is written to the console.
                MainLayout.IsVisible = true;
                NoInternetview.IsVisible = false;
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Runs in a fixed order: the pending news redirect, the connectivity check, the pending
        /// login redirect, then the footer and the six sections. Being async void, it is started
        /// but not awaited by both the constructor and the retry button.
        /// </summary>
        private async void SetPage()
        {
            // OpenNews is a one-shot flag, cleared only after the news list has been pushed.
            if (Settings.OpenNews)
            {
                await Navigation.PushAsync(new ItemsPage(ItemType.News));
                Settings.OpenNews = false;
            }

            // When offline, the method stops before the footer and sections are built, so
            // MainLayout stays hidden until a retry finds a connection.
            if (!CrossConnectivity.Current.IsConnected)
            {
                NoInternetview.IsVisible = true;
                return;
            } 
            // After a login the matching panel opens on top of the home page, and isLogin is then
            // cleared so a later SetPage does not push it again. The two LoginType checks are
            // separate ifs, but one stored value can match at most one of them.
            if (Settings.isLogin)
            {
                if (Settings.LoginType==(int)LoginType.Student)
                {
                    await Navigation.PushAsync(new StudentPanelPage());
                }
                if (Settings.LoginType==(int)LoginType.Teacher)
                {
                    await Navigation.PushAsync(new TeacherPanelPage());
                }

                Settings.isLogin = false;
            }
            // The first action leads to the student area and the second to the teacher area. Each
            // opens its panel only when Settings.Id is non-zero and the stored LoginType matches
            // that role; otherwise it opens that role's login page. For example, a logged-in
            // teacher who taps the student action gets the student login page.
            var footer = new FooterView(AcademyEnum.Page.Home,null,
                async  () =>
                {
                    if (Settings.Id!=0 && Settings.LoginType==(int)LoginType.Student)
                    {
                        // This page instance is built only to get its type for the top-of-stack
                        // check; a second instance is the one pushed. The same pattern recurs in
                        // every guarded push below.
                        if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new StudentPanelPage().GetType()))
                        {
                            await Navigation.PushAsync(new StudentPanelPage());
                        }
                    }
                    else
                    {
                        if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new LoginPage(LoginType.Student).GetType()))
                        {
                            await Navigation.PushAsync(new LoginPage(LoginType.Student));
                        }
                    }
                    
                },
                async ()=>
                {
                    if (Settings.Id!=0 && Settings.LoginType==(int)LoginType.Teacher)
                    {
                        if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new TeacherPanelPage().GetType()))
                        {
                            await Navigation.PushAsync(new TeacherPanelPage());
                        }
                    }
                    else
                    {
                        if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new LoginPage(LoginType.Teacher).GetType()))
                        {
                            await Navigation.PushAsync(new LoginPage(LoginType.Teacher));
                        }
                    }
                }
            );
            // The footer is placed in row 1 of RootGrid.
            RootGrid.Children.Add(footer);
            Grid.SetRow(footer, 1);

            // The loading view covers the whole sequence. Each section catches its own errors and
            // its bool result is ignored, so a failed section leaves its layout empty while the
            // later ones still fill in.
            Loadingview.IsVisible = true;
            await Slider();
            await BestStudent();
            await Teachers();
            await TopNews();
            await TopCourse();
            await Gallery();
            
            
            MainLayout.IsVisible = true;
            Loadingview.IsVisible = false;
        }

        async Task<bool> Slider()
        {
            try
            {
                // Binding an empty list first clears any slides from an earlier run before the
                // request starts; the variable is then replaced by the fetched list.
                List<TbNews> sliderItems = new List<TbNews>();
                CarouselBook.ItemsSource = sliderItems;
                sliderItems = await viewModel.GetSlider();

                if (sliderItems != null)
                {
                    foreach (var item in sliderItems)
                    {
                        // Each slide gets its own command, which copies the id, picture, date and
                        // title into the NewsShortInfo that NewsDetailsPage takes.
                        item.Command = new Command(async () =>
                        {
                            NewsShortInfo news = new NewsShortInfo();
                            news.NewsId = item.NewsId;
                            news.NewsPic = item.NewsPic;
                            news.NewsDate = item.NewsDate;
                            news.NewsTitle = item.NewsTitle;

                            if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new NewsDetailsPage(news).GetType())) await Navigation.PushAsync(new NewsDetailsPage(news));
                        });
                    }
                    CarouselBook.ItemsSource = sliderItems;
                    // Current follows the carousel's page, so a tap on the slider opens the slide
                    // in view.
                    viewModel.Current = sliderItems.ElementAtOrDefault(CarouselBook.CurrentPage);
                    CarouselBook.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == nameof(CarouselBook.CurrentPage))
                        {
                            viewModel.Current = sliderItems.ElementAtOrDefault(CarouselBook.CurrentPage);
                        }
                    };
                }
                return true;
            }
            catch (Exception e)
            {
                // A failure in fetching or binding is reported only as false; the carousel keeps
                // whatever ItemsSource was set last.
                return false;
            }
            
        }
        async Task<bool> BestStudent()
        {
            try
            {
                List<StudentShortInformation> list =await viewModel.GetBestStudents();

                if (list != null)
                {
                    foreach (var item in list)
                    {
                        // The title joins first name and family name with a space, and the numbers
                        // 100 and 180 are passed on to ItemViewCell.
                        ItemViewCell itemView =new ItemViewCell(new Item()
                        {
                            Id = item.SId.ToString(),
                            Pic = item.Image,
                            Title = item.SName + " " + item.SFamily,
                            Type = ItemType.TopStudent
                        }, async () =>
                        {
                        },100,180);
                        TopStudentLayout.Children.Add(itemView.View);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        async Task<bool> Teachers()
        {
            try
            {
                List<TeacherShortInfo> list = await viewModel.GetTeachers();
                if (list != null)
                {
                    foreach (var teacher in list)
                    {
                        ItemViewCell itemView = new ItemViewCell(new Item()
                        {
                            Id = teacher.TId.ToString(),
                            Pic = teacher.Image,
                            Title = teacher.TName + " " + teacher.TFamily,
                            Type = ItemType.Teachers
                        }, async () =>
                        {
                            // Opens the course list for this teacher's TId, titled with the
                            // teacher's full name; the other arguments stay fixed at 0, 1, 0 and
                            // an empty string.
                            if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new CourseItemsPage(0, teacher.TId, 1, 0, teacher.TName + " " + teacher.TFamily, "").GetType())) await Navigation.PushAsync(new CourseItemsPage(0, teacher.TId, 1, 0, teacher.TName + " " + teacher.TFamily, ""));
                        },100,180);
                        TeachersLayout.Children.Add(itemView.View);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        async Task<bool> TopNews()
        {
            try
            {
                List<NewsShortInfo> newsList = await viewModel.GetTopNews();
                if (newsList != null)
                {
                    foreach (var news in newsList)
                    {
                        // The news date is shown through the item's Description field.
                        ItemViewCell itemView = new ItemViewCell(
                            new Item()
                            {
                                Id = news.NewsId.ToString(),
                                Pic = news.NewsPic,
                                Description = news.NewsDate,
                                Title = news.NewsTitle,
                                Type = ItemType.News
                            }, async () =>
                            {
                                // The inner try keeps a failed navigation from escaping the async
                                // tap action.
                                try
                                {
                                    if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new NewsDetailsPage(news).GetType())) await Navigation.PushAsync(new NewsDetailsPage(news));
                                }
                                catch
                                {

                                }
                                
                            },280,180);
                        TopNewsLayout.Children.Add(itemView.View);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        async Task<bool> TopCourse()
        {
            try
            {
                List<ShortRegInfo> courses = await viewModel.GetTopCourse();
                if (courses!=null)
                {
                    foreach (var course in courses)
                    {
                        ItemViewCell itemView = new ItemViewCell(new Item()
                        {
                            Id = course.CId.ToString(),
                            Pic = course.Pic,
                            Title = course.CrName,
                            Type = ItemType.TopCourses
                        }, async () =>
                        {
                            // The tapped course is passed to RegDetailsPage with null as its
                            // second argument.
                            if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new RegDetailsPage(course,null).GetType())) await Navigation.PushAsync(new RegDetailsPage(course,null));
                        },220,180);
                        TopCourseLayout.Children.Add(itemView.View);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        async Task<bool> Gallery()
        {
            try
            {
                // The arguments 0 and 8 are passed unchanged to GetAllCat, and the call goes
                // straight to the gallery service, not through the view model.
                List<TbGalleryCategory> categories = await _galleryService.GetAllCat(0,8);

                if (categories!=null)
                {
                    foreach (var category in categories)
                    {
                        ItemViewCell itemView = new ItemViewCell(new Item()
                        {
                            Id = category.GalleryCatId.ToString(),
                            Pic = category.GalleryImage,
                            Title = category.GalleryCatName,
                            Type = ItemType.PhotoGallery
                        }, async () =>
                        {
                            try
                            {
                                // The loading view covers only the photo fetch and is hidden again
                                // on both the success path and the error path.
                                Loadingview.IsVisible = true;
                                List<Photo> photos = new List<Photo>();
                                List<TbGallery> galleryItems = await _galleryService.GetGalleryByCatId(category.GalleryCatId, 0, 100);
                                // A category with no photos opens no browser and shows no message.
                                if (galleryItems.Count > 0)
                                {
                                    foreach (var gallery in galleryItems)
                                    {
                                        Photo photo = new Photo()
                                        {
                                            URL = gallery.GalleryAddress,
                                            Title = gallery.GalleryName
                                        };
                                        photos.Add(photo);
                                    }
                                    PhotoBrowser photoBrowser = new PhotoBrowser()
                                    {
                                        Photos = photos,
                                        ActionButtonPressed = (index) => PhotoBrowser.Close(),
                                        EnableGrid = true
                                    };
                                    photoBrowser.Show();
                                }
                                Loadingview.IsVisible = false;

                            }
                            catch (Exception)
                            {
                                Loadingview.IsVisible = false;
                                // On error, MessageView1 is shown with this text, the icon glyph
                                // and an orange-red icon color; nothing hides it again in this
                                // handler.
                                MessageView1.MessageText = "خطا در واکشی اطلاعات !!!";
                                MessageView1.Icon = "\uE827";
                                MessageView1.IconColor = Color.OrangeRed;
                                MessageView1.IsVisible = true;
                            }
                        },110,160);
                        GalleryLayout.Children.Add(itemView.View);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// Links the "see all" buttons to their list pages and the slider to the details of the
        /// visible slide. Every handler catches its own exceptions, so a failed push cannot escape
        /// the async event handler.
        /// </summary>
        void tap()
        {
            var tap1 = new TapGestureRecognizer();
            tap1.Tapped += async (s, e) =>
            {
                try
                {
                    if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new ItemsPage(ItemType.News).GetType())) await Navigation.PushAsync(new ItemsPage(ItemType.News));
                }
                catch (Exception)
                {
                }
            };
            SeeNewsAllbtn.GestureRecognizers.Add(tap1);
            var tap2 = new TapGestureRecognizer();
            tap2.Tapped += async (s, e) =>
            {
                try
                {
                    if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new ItemsPage(ItemType.PhotoGallery).GetType())) await Navigation.PushAsync(new ItemsPage(ItemType.PhotoGallery));
                }
                catch (Exception)
                {
                }
            };
            GalleryAllbtn.GestureRecognizers.Add(tap2);
            var tap3 = new TapGestureRecognizer();
            tap3.Tapped +=async (s, e) =>
            {
                try
                {
                    // The course list is opened with the fixed arguments 1, 0, 2, 0 and two empty
                    // strings, unlike the per-teacher list, which passes the teacher's id.
                    if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new CourseItemsPage(1, 0, 2, 0, "", "").GetType())) await Navigation.PushAsync(new CourseItemsPage(1, 0, 2, 0, "", ""));
                }
                catch (Exception)
                {
                }
            };
            MoreTopCoursebtn.GestureRecognizers.Add(tap3);
            var tap4 = new TapGestureRecognizer();
            tap4.Tapped += async (s, e) =>
            {
                try
                {
                    if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new ItemsPage(ItemType.Department).GetType())) await Navigation.PushAsync(new ItemsPage(ItemType.Department));
                }
                catch (Exception)
                {
                }
            };
            var tap5 = new TapGestureRecognizer();
            tap5.Tapped +=async (s, e) =>
            {
                try
                {
                    if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new ItemsPage(ItemType.Teachers).GetType())) await Navigation.PushAsync(new ItemsPage(ItemType.Teachers));
                }
                catch (Exception)
                {
                }
            };
            TeacherAllbtn.GestureRecognizers.Add(tap5);
            var tap7 = new TapGestureRecognizer();
            tap7.Tapped += async (s, e) =>
            {
                try
                {
                    if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new ItemsPage(ItemType.TopStudent).GetType()))await Navigation.PushAsync(new ItemsPage(ItemType.TopStudent));
                }
                catch (Exception)
                {
                }
            };
            StudentAllbtn.GestureRecognizers.Add(tap7);
            var tap8 = new TapGestureRecognizer();
            tap8.Tapped += async (s, e) => 
            {
                try
                {
                    // Current is null until Slider has bound at least one slide, so a tap before
                    // that does nothing.
                    if (viewModel.Current != null)
                    {
                        var item = viewModel.Current;
                        NewsShortInfo news = new NewsShortInfo();
                        news.NewsId = item.NewsId;
                        news.NewsPic = item.NewsPic;
                        news.NewsDate = item.NewsDate;
                        news.NewsTitle = item.NewsTitle;

                        if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new NewsDetailsPage(news).GetType())) await Navigation.PushAsync(new NewsDetailsPage(news));
                    }
                        
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception);
                }

            };
            // The same recognizer instance is added to both views, so a tap on either opens the
            // slide held in Current.
            CarouselSliderItem.GestureRecognizers.Add(tap8);
            CarouselBook.GestureRecognizers.Add(tap8);


        }
        /// <summary>
        /// Each click schedules one more notification whose text carries the running count from
        /// notificationNumber.
        /// </summary>
        void OnScheduleClick(object sender, EventArgs e)
        {
            notificationNumber++;
            string title = "خبر";
            string message = $"{notificationNumber} خبر جدید!";
            notificationManager.ScheduleNotification(title, message);
        }
        /// <summary>
        /// The title and message are not used; the handler pushes the news list onto the navigation
        /// of the application's MainPage, not onto this page's own stack.
        /// </summary>
        async void ShowNotification(string title, string message)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new ItemsPage(ItemType.News));
        }
        protected override  void OnAppearing()
        {
            base.OnAppearing();
        }

        private async void BtnRetry_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // Retry reruns SetPage, which shows the offline view again if still offline.
                NoInternetview.IsVisible = false;
                SetPage();
            }
            catch
            {

            }
        }

        private void MenuItem_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // The HomePage built here only supplies a type for the check, but constructing it
                // runs the full constructor, which overwrites Instance and schedules its own
                // SetPage. When no HomePage is on top, the application root is replaced with a new
                // MainPage, which discards the current navigation stack.
                if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new HomePage().GetType()))
                {
                    Application.Current.MainPage = new MainPage();
                }
            }
            catch 
            {
                
            }
        }
    }
}
