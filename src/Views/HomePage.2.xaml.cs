using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CarouselView.FormsPlugin.Abstractions;
using System.Diagnostics;
using AcademyMobileApp.Services;
namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Static handle to the page, set in the constructor, so other code can reach the page that
        /// was built last.
        /// </summary>
        public static HomePage HomePages;
        HomeTopNewsResponse tparams = new HomeTopNewsResponse();
        HomeTopCourseResponse tcparams = new HomeTopCourseResponse();
        HomeTeacherResponse Tepparams = new HomeTeacherResponse();
        HomeStudentResponse Stparams = new HomeStudentResponse();
        HomeGalleryResponse Gparams = new HomeGalleryResponse();
        HomeSliderResponse Sparams = new HomeSliderResponse();
        public ObservableCollection<HomeSliderModels> getSlidersParameters { get; set; }
        public HomePage()
        {
            try
            {
                // Marks the home page as the current screen in the shared settings, as the string
                // "1".
                AppDataManager.AppSettings.IsCurrentHome = "1";
                this.Title = "خانه";
                InitializeComponent();
                // The slider template is built in code, so it needs InitializeComponent to have
                // created CarouselBook first.
                CarouselBook.ItemTemplate = SliderItemTemplate();
                HomePages = this;
              
                // The page is its own binding context, so the carousel's bindings resolve against
                // members of this class such as getSlidersParameters.
                BindingContext = this;               

                // Both the content and the offline view start hidden; SetPage shows the loading
                // view and later swaps it for the content or the offline view.
                MainLayout.IsVisible = false;
                NoInternetview.IsVisible = false;
                SetPage();
            }
            catch (Exception ex)
            {
                // If construction throws, the content is shown anyway rather than leaving a blank
                // page, and the error is logged.
                MainLayout.IsVisible = true;
                NoInternetview.IsVisible = false;
                AppSetting.Trycatch("Homepage construct", ex.Message, ex.StackTrace, ex.Source, ex.GetType().FullName, "HomePage.xaml.cs");

            }
        }
        /// <summary>
        /// Builds one slider card. Each item must expose NewsPic, NewsTitle and Command, because
        /// those names are bound here.
        /// </summary>
        DataTemplate SliderItemTemplate()
        {
            return new DataTemplate(() =>
            {
                Grid grid = new Grid();
                grid.VerticalOptions = LayoutOptions.FillAndExpand;
                grid.HorizontalOptions = LayoutOptions.FillAndExpand;
                // Rows in a 10:2 ratio, so the title band is the bottom sixth of the card. For
                // example, a 240-unit card gives a 200-unit image area and a 40-unit band.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
                Image image = new Image
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFill
                };
                image.SetBinding(Image.SourceProperty, "NewsPic");
                // The image spans both rows, so the title band sits over the bottom of the picture
                // rather than below it.
                grid.Children.Add(image, 0, 1, 0, 2);

                Grid titleGrid = new Grid { ColumnSpacing = 0 };
                titleGrid.VerticalOptions = LayoutOptions.FillAndExpand;
                titleGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                // Columns in a 4:1 ratio, so the title fills the first 80% of the band's width and
                // the dark strip runs under both columns.
                titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
                titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                titleGrid.Children.Add(new BoxView { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.Black, Opacity = 0.7 }, 0, 2, 0, 1);
                Label title = new Label
                {
                    Style = (Style)Resources["AppFontFamily"],
                    TextColor = Color.White,
                    HorizontalTextAlignment =
                        (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"),
                    VerticalTextAlignment =
                        (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                title.SetBinding(Label.TextProperty, "NewsTitle");
                titleGrid.Children.Add(title, 0, 0);
                grid.Children.Add(titleGrid, 0, 1);

                // A transparent button over the whole card catches taps and runs the item's bound
                // Command, so no gesture recognizer is needed on the template.
                Button button = new Button
                {
                    Style = (Style)Resources["AppFontFamily"],
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Transparent
                };
                button.SetBinding(Button.CommandProperty, "Command");
                grid.Children.Add(button, 0, 1, 0, 2);

                var frame = new Frame
                {
                    HasShadow = true,
                    Margin = new Thickness(10),
                    CornerRadius = 15,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Content = grid
                };
                return new StackLayout
                {
                    Padding = 0,
                    Margin = new Thickness(0, 10, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = { frame }
                };
            });
        }
        /// <summary>
        /// Loads every section of the page. This is async void, so callers such as the retry taps
        /// cannot await it, and its exceptions never reach their catch blocks.
        /// </summary>
        public async void SetPage()
        {
            try
            {
                Loadingview.IsVisible = true;
                MainLayout.IsVisible = false;
                NoInternetview.IsVisible = false;
                Loadingview.IsVisible = true;

                // The carousel is fixed to the screen width and reset to its first page before new
                // items arrive.
                CarouselBook.IsBounceEnabled = false;
                CarouselBook.WidthRequest = Helper.UI.ScreenSize.Width;
                CarouselBook.CurrentPage = 0;

                // Both page indicators are transparent, which hides the dots.
                CarouselBook.CurrentPageIndicatorTintColor = Color.Transparent;
                CarouselBook.IndicatorsTintColor = Color.Transparent;

                // A fresh collection is made on every load, and LoadSLider fills it.
                getSlidersParameters = new ObservableCollection<HomeSliderModels>();
                
                // News and courses are awaited in order. Teachers, students, gallery and slider
                // are started without awaiting, so the loading view is hidden before they finish,
                // and each one handles its own failure.
                await LoadTopNews();
                await LoadTopCourse();
                _ = LoadTopTeacher();
                _ = LoadTopStudent();
                _ = LoadGallery();
                _ = LoadSLider();
                // Reached only when neither awaited loader threw. Those loaders catch their own
                // errors, so this can still run after one of them has shown the offline view, and
                // in that case the lines below hide it again.
                Loadingview.IsVisible = false;
                MainLayout.IsVisible = true;
                NoInternetview.IsVisible = false;
                // Records the refresh time only after the awaited sections have run.
                AppSetting.SetLatestRefreshTime();
                // Posted to the main thread because it changes the navigation stack.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    bool res = await AppSetting.IsEmptyUserAndToken();
                    // When the check returns false, LoginPage is put beneath this page and the
                    // stack is popped to it, so the login page becomes the root and the home page
                    // leaves the stack.
                    if (res == false)
                    {
                        Navigation.InsertPageBefore(new LoginPage(), this);
                        await Navigation.PopToRootAsync(false);
                    }
                });
                // The message badge shows only when the count is neither null nor "0".
                MessageView1.IsVisible = AppDataManager.MessageCount == null || AppDataManager.MessageCount == "0" ? false : true;
            }
            catch (Exception ex)
            {
                // The offline view appears only for errors thrown by SetPage's own steps; the
                // loaders catch their own errors first.
                NoInternetview.IsVisible = true;
                Loadingview.IsVisible = false;
                AppSetting.Trycatch("SetPage homepage", ex.Message, ex.StackTrace, ex.Source, ex.GetType().FullName, "HomPage.xaml.cs");
            }
        }
        /// <summary>
        /// Adds up to five news cards to TopNewsLayout and wires the "see all" link. When
        /// PageDetail is null, one placeholder card is shown instead.
        /// </summary>
        public async Task LoadTopNews()
        {
            try
            {
                // Layout changes are batched between BatchBegin and BatchCommit, so the cards are
                // laid out once. BatchCommit is reached only on the success path.
                TopNewsLayout.BatchBegin();
                // Asks for page "0" on every call.
                tparams.PageCount = "0";
                HomeTopNewsResponse value = await AppApiService.Instance.HomeTopNews(tparams);
                if (value != null)
                {
                    // A null list gets the placeholder card, but an empty list adds no cards at
                    // all.
                    if (value.PageDetail != null)
                    {
                        // Caps the section at five cards. For example, 12 items returned give 5
                        // cards, and 3 items give 3.
                        int x = value.PageDetail.Count;
                        if (x>5)
                        {
                            x = 5;
                        }
                        for (int i = 0; i < x; i++)
                        {
                            Grid grid = new Grid { RowSpacing = 0 };
                            grid.VerticalOptions = LayoutOptions.FillAndExpand;
                            grid.HorizontalOptions = LayoutOptions.FillAndExpand;
                            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Star) });
                            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
                            // Image, dark overlay and title all span the grid's two rows and two
                            // columns, so the title is centred over a dimmed picture.
                            grid.Children.Add(new Image
                            {
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Aspect = Aspect.AspectFill,
                                Source = value.PageDetail[i].NewsPic
                            }, 0, 2, 0, 2);
                            grid.Children.Add(new BoxView { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.Black, Opacity = 0.7 }, 0, 2, 0, 2);
                            grid.ColumnSpacing = 0;
                            grid.ColumnDefinitions.Add(new ColumnDefinition
                                { Width = new GridLength(4, GridUnitType.Star) });
                            grid.ColumnDefinitions.Add(new ColumnDefinition
                                { Width = new GridLength(1, GridUnitType.Star) });
                            grid.Children.Add(new Label
                            {
                                Style = (Style)Resources["AppFontFamily"], 
                                Text = value.PageDetail[i].NewsTitle,
                                TextColor = Color.White,
                                HorizontalTextAlignment =
                                    (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"),
                                VerticalTextAlignment =
                                    (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.CenterAndExpand
                            }, 0, 2, 0, 2);
                            var frame = new Frame
                            {
                                HasShadow = true,
                                Margin = new Thickness(10),
                                CornerRadius = 15,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Padding = 0,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Content = grid
                            };
                            // Copies the loop index so that each tap handler keeps its own item
                            // and does not share the loop variable.
                            int index = i;
                            var tgr = new TapGestureRecognizer();
                            tgr.Tapped += (sender, e) =>
                            {
                                // The handler reads the response captured when the card was built,
                                // not a later one.
                                NavigationService.NavigateToNewsDetail(value.PageDetail[index].Id);
                            };
                            frame.GestureRecognizers.Add(tgr);
                            TopNewsLayout.Children.Add(frame);
                        }
                    }
                    else
                    {
                        #region nothing in API
                        Grid grid = new Grid { RowSpacing = 0 };
                        grid.VerticalOptions = LayoutOptions.FillAndExpand;
                        grid.HorizontalOptions = LayoutOptions.FillAndExpand;
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Star) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
                        grid.Children.Add(new Image
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Aspect = Aspect.AspectFill,
                            Source = ImageSource.FromFile("TopNew3.png")
                        }, 0, 2, 0, 2);
                        grid.Children.Add(new BoxView { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.Black, Opacity = 0.7 }, 0, 2, 0, 2);
                        grid.ColumnSpacing = 0;
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        // Placeholder text shown when the service returns no news list.
                        grid.Children.Add(new Label { Style = (Style)Resources["AppFontFamily"], Text = "مطلب خبری جهت نمایش وجود ندارد", TextColor = Color.White, HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"), VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"), VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand }, 0, 2, 0, 2);
                        Frame frame = new Frame { HasShadow = true, Margin = new Thickness(10), CornerRadius = 15, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0, VerticalOptions = LayoutOptions.FillAndExpand, Content = grid };
                        TopNewsLayout.Children.Add(frame);
                        #endregion
                    }
                }

                // The "see all" tap is wired only after a response arrives, and every call adds
                // one more recognizer to the same button, including calls from a retry.
                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => NavigationService.NavigateToAllNews();
                SeeNewsAllbtn.GestureRecognizers.Add(tap);
                TopNewsLayout.BatchCommit();

            }
            catch (Exception ex)
            {
                NoInternetview.IsVisible = true;
                Loadingview.IsVisible = false;
                AppSetting.Trycatch("loadtopnews homepage", ex.Message, ex.StackTrace, ex.Source, ex.GetType().FullName, "HomPage.xaml.cs");
                // On failure, tapping the offline view reruns the whole page load. Each failed
                // call adds another recognizer, so after several failures one tap can start
                // several loads.
                TapGestureRecognizer ntap = new TapGestureRecognizer();
                ntap.Tapped += async (s, e) =>
                {
                    try
                    {
                        NoInternetview.IsVisible = false;
                        SetPage();
                    }
                    catch
                    {
                    }
                };
                NoInternetview.GestureRecognizers.Add(ntap);
            }
        }
        /// <summary>
        /// Same pattern as the news loader, for courses. Up to five cards open the course detail
        /// page, and a null list gets a placeholder.
        /// </summary>
        public async Task LoadTopCourse()
        {
            try
            {
                TopCourseLayout.BatchBegin();
                // Asks for page "0" on every call.
                tcparams.PageCount = "0";
                HomeTopCourseResponse value = await AppApiService.Instance.HomeTopCourse(tcparams);
                if (value != null)
                {
                    if (value.CourseDetail != null)
                    {
                        // Five-card cap, as for news.
                        int x = value.CourseDetail.Count;
                        if (x > 5)
                        {
                            x = 5;
                        }
                        for (int i = 0; i < x; i++)
                        {
                            Grid grid = new Grid { RowSpacing = 0 };
                            grid.VerticalOptions = LayoutOptions.FillAndExpand;
                            grid.HorizontalOptions = LayoutOptions.FillAndExpand;
                            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Star) });
                            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });

                            grid.Children.Add(new Image
                            {
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Aspect = Aspect.AspectFill,
                                Source = value.CourseDetail[i].CoursePic
                            }, 0, 2, 0, 2);
                            grid.Children.Add(new BoxView { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.Black, Opacity = 0.7 }, 0, 2, 0, 2);
                            grid.ColumnSpacing = 0;
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                            grid.Children.Add(new Label { Style = (Style)Resources["AppFontFamily"], Text = value.CourseDetail[i].CourseTitle, TextColor = Color.White, HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"), VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"), VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand }, 0, 2, 0, 2);
                            var frame = new Frame
                            {
                                HasShadow = true,
                                Margin = new Thickness(10),
                                CornerRadius = 15,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Padding = 0,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Content = grid
                            };
                            // Per-card copy of the index for the tap handler.
                            int index = i;
                            var tgr = new TapGestureRecognizer();
                            tgr.Tapped += (sender, e) =>
                            {
                                NavigationService.NavigateToCourseDetail(value.CourseDetail[index].Id);
                            };
                            frame.GestureRecognizers.Add(tgr);
                            TopCourseLayout.Children.Add(frame);
                        }
                    }
                    else
                    {
                        #region nothing in API
                        Grid grid = new Grid { RowSpacing = 0 };
                        grid.VerticalOptions = LayoutOptions.FillAndExpand;
                        grid.HorizontalOptions = LayoutOptions.FillAndExpand;
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Star) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
                        grid.Children.Add(new Image
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Aspect = Aspect.AspectFill,
                            Source = ImageSource.FromFile("TopNew2.jpg")

                        }, 0, 2, 0, 2);
                        grid.Children.Add(new BoxView { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.Black, Opacity = 0.7 }, 0, 2, 0, 2);
                        grid.ColumnSpacing = 0;
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        // Placeholder text shown when the service returns no course list.
                        grid.Children.Add(new Label { Style = (Style)Resources["AppFontFamily"], Text = "دوره آموزشی جهت نمایش وجود ندارد", TextColor = Color.White, HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"), VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"), VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand }, 0, 2, 0, 2);
                        Frame frame = new Frame { HasShadow = true, Margin = new Thickness(10), CornerRadius = 15, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0, VerticalOptions = LayoutOptions.FillAndExpand, Content = grid };
                        TopCourseLayout.Children.Add(frame);

                        #endregion
                    }
                }
                // "See all" opens the top course list. A new recognizer is added on each call.
                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => NavigationService.NavigateToTopCourse();
                MoreTopCoursebtn.GestureRecognizers.Add(tap);
                TopCourseLayout.BatchCommit();
            }
            catch (Exception ex)
            {
                NoInternetview.IsVisible = true;
                Loadingview.IsVisible = false;
                AppSetting.Trycatch("load top course HomePage", ex.Message, ex.StackTrace, ex.Source, ex.GetType().FullName, "HomePage.xaml.cs");
                // Retry on tap reruns SetPage, as in the news loader.
                TapGestureRecognizer ntap = new TapGestureRecognizer();
                ntap.Tapped += async (s, e) =>
                {
                    try
                    {
                        NoInternetview.IsVisible = false;
                        SetPage();
                    }
                    catch
                    {
                    }
                };
                NoInternetview.GestureRecognizers.Add(ntap);
            }
        }
        /// <summary>
        /// Fetches teachers and wires the "see all" link to the teacher list. It adds no cards to
        /// TeachersLayout.
        /// </summary>
        public  async Task LoadTopTeacher()
        {
            try
            {
                TeachersLayout.BatchBegin();
                // Asks for page "0" on every call.
                Tepparams.PageCount = "0";
                HomeTeacherResponse value = await AppApiService.Instance.HomeTopTeacher(Tepparams);

                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => NavigationService.NavigateToTeachersList();
                TeacherAllbtn.GestureRecognizers.Add(tap);

                TeachersLayout.BatchCommit();

            }
            catch (Exception ex)
            {
                NoInternetview.IsVisible = true;
                Loadingview.IsVisible = false;
                AppSetting.Trycatch("load top teacher HomePage", ex.Message, ex.StackTrace, ex.Source, ex.GetType().FullName, "HomePage.xaml.cs");
                // Retry on tap reruns SetPage, as in the other loaders.
                TapGestureRecognizer ntap = new TapGestureRecognizer();
                ntap.Tapped += async (s, e) =>
                {
                    try
                    {
                        NoInternetview.IsVisible = false;
                        SetPage();
                    }
                    catch
                    {
                    }
                };
                NoInternetview.GestureRecognizers.Add(ntap);
            }
        }
        /// <summary>
        /// Adds up to five student cards. Each card shows the photo, the name, the course title and
        /// a level image.
        /// </summary>
        public async Task LoadTopStudent()
        {
            try
            {
                TopStudentLayout.BatchBegin();
                // Asks for page "0" on every call.
                Stparams.PageCount = "0";
                HomeStudentResponse value = await AppApiService.Instance.HomeTopStudent(Stparams);
                if (value != null)
                {
                    // As for news, a null list gets the placeholder card and an empty list adds
                    // nothing.
                    if (value.StudentDetail != null)
                    {
                        // Five-card cap, as in the other sections.
                        int x = value.StudentDetail.Count;
                        if (x > 5)
                        {
                            x = 5;
                        }
                        for (int i = 0; i < x; i++)
                        {
                            Grid grid = new Grid { RowSpacing = 0 };
                            grid.VerticalOptions = LayoutOptions.FillAndExpand;
                            grid.HorizontalOptions = LayoutOptions.FillAndExpand;

                            grid.Children.Add(new Image
                            {
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Aspect = Aspect.AspectFit,
                                Source = value.StudentDetail[i].FilePath
                               
                            }, 0, 2, 0, 2);
                            grid.ColumnSpacing = 0;
                            // White card clipped to its rounded corners, with no margin, unlike
                            // the other sections.
                            var frame = new Frame
                            {
                                HasShadow = true,
                                Margin = 0,
                                CornerRadius = 15,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Padding = 0,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                BackgroundColor = Color.White,
                                IsClippedToBounds = true,
                                Content = new StackLayout
                                {
                                    Children =
                    {
                                         grid,
                                              new StackLayout
                                              {
                                                  Children =
                                                { new StackLayout
                                              {Spacing=1.5,
                                                  VerticalOptions = LayoutOptions.CenterAndExpand,
                                                  HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                  Children =
                                                { new Label { Style = (Style)Resources["AppFontFamily"], FontSize=7.5, Text = value.StudentDetail[i].Name, TextColor = Color.Gray, HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"), VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"), VerticalOptions = LayoutOptions.FillAndExpand,
                                                     HorizontalOptions = LayoutOptions.FillAndExpand ,LineBreakMode=LineBreakMode.WordWrap},
                                                  new Label { Style = (Style)Resources["AppFontFamily"], FontSize=7.5,  Text ="بابت دوره : "+value.StudentDetail[i].CourseTitle, TextColor = Color.Gray, HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"), VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"), VerticalOptions = LayoutOptions.FillAndExpand,
                                                     HorizontalOptions = LayoutOptions.FillAndExpand ,LineBreakMode=LineBreakMode.WordWrap},
                                                }},
                                                 new Xamarin.Forms.Image{Source =Helper.UI.EMIImage.GetImage(value.StudentDetail[i].Level.ToString()),WidthRequest=50,HeightRequest=30, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, } }}
                              }
                    }
                            };
                            // Per-card copy of the index for the tap handler.
                            int index = i;
                            var tgr = new TapGestureRecognizer();
                            tgr.Tapped += (sender, e) =>
                            {
                                NavigationService.NavigateToStudentsListDetail(value.StudentDetail[index].Id);
                            };
                            frame.GestureRecognizers.Add(tgr);
                            TopStudentLayout.Children.Add(frame);
                        }
                    }
                    else
                    {
                        #region nothing in API
                        // Placeholder card with a generic user image and fixed labels, shown when
                        // the service returns no student list.
                        Grid grid = new Grid { RowSpacing = 0 };
                        grid.VerticalOptions = LayoutOptions.FillAndExpand;
                        grid.HorizontalOptions = LayoutOptions.FillAndExpand;

                        grid.Children.Add(new Image
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Aspect = Aspect.AspectFit,
                            Source = ImageSource.FromFile("user.png")
                        }, 0, 2, 0, 2);
                        var frame = new Frame
                        {
                            HasShadow = true,
                            Margin = 0,
                            CornerRadius = 15,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Padding = 0,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            BackgroundColor = Color.White,
                            IsClippedToBounds = true,
                            Content = new StackLayout
                                {
                                    Children =
                    {
                                         grid,
                                              new StackLayout
                                              {
                                                  Children =
                                                { new StackLayout
                                              {Spacing=1.5,
                                                  VerticalOptions = LayoutOptions.CenterAndExpand,
                                                  HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                  Children =
                                                { new Label { Style = (Style)Resources["AppFontFamily"], FontSize=7.5, Text = "دانشجو", TextColor = Color.Gray, HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"), VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"), VerticalOptions = LayoutOptions.FillAndExpand,
                                                     HorizontalOptions = LayoutOptions.FillAndExpand ,LineBreakMode=LineBreakMode.WordWrap},
                                                  new Label { Style = (Style)Resources["AppFontFamily"], FontSize=7.5, Text ="بابت دوره خوانندگی در باشگاه" , TextColor = Color.Gray, HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"), VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"), VerticalOptions = LayoutOptions.FillAndExpand,
                                                     HorizontalOptions = LayoutOptions.FillAndExpand ,LineBreakMode=LineBreakMode.WordWrap},
                                                }},
                                                 new Xamarin.Forms.Image{Source =Helper.UI.EMIImage.GetImage("Bronze") ,WidthRequest=50,HeightRequest=30, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand } }}
                              }
                    }
                        };
                        TopStudentLayout.Children.Add(frame);
                        #endregion
                    }

                }

                // "See all" opens the student list. A new recognizer is added on each call.
                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => NavigationService.NavigateToStudentsList();
                StudentAllbtn.GestureRecognizers.Add(tap);

                TopStudentLayout.BatchCommit();

            }
            catch (Exception ex)
            {
                NoInternetview.IsVisible = true;
                Loadingview.IsVisible = false;
                AppSetting.Trycatch("load top student HomePage", ex.Message, ex.StackTrace, ex.Source, ex.GetType().FullName, "HomePage.xaml.cs");
                // Retry on tap reruns SetPage.
                TapGestureRecognizer ntap = new TapGestureRecognizer();
                ntap.Tapped += async (s, e) =>
                {
                    try
                    {
                        NoInternetview.IsVisible = false;
                        SetPage();
                    }
                    catch
                    {
                    }
                };
                NoInternetview.GestureRecognizers.Add(ntap);
            }
        }
        /// <summary>
        /// Adds up to five gallery cards. Each card opens the article detail page with the item's
        /// Id.
        /// </summary>
        public async Task LoadGallery()
        {
            try
            {
                GallerytLayout.BatchBegin();
                // Asks for page "0" on every call.
                Gparams.PageCount = "0";
                HomeGalleryResponse value = await AppApiService.Instance.HomeGallery(Gparams);
                if (value != null)
                {
                    if (value.GalleryDetail != null)
                    {
                        // Five-card cap, as in the other sections.
                        int x = value.GalleryDetail.Count;
                        if (x > 5)
                        {
                            x = 5;
                        }
                        for (int i = 0; i < x; i++)
                        {
                            Grid grid = new Grid { RowSpacing = 0 };
                            grid.VerticalOptions = LayoutOptions.FillAndExpand;
                            grid.HorizontalOptions = LayoutOptions.FillAndExpand;
                            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Star) });
                            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
                            grid.Children.Add(new Image
                            {
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Aspect = Aspect.AspectFill,
                                Source = value.GalleryDetail[i].Picture
                            }, 0, 2, 0, 2);
                            grid.Children.Add(new BoxView { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.Black, Opacity = 0.7 }, 0, 2, 0, 2);
                            grid.ColumnSpacing = 0;
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                            grid.Children.Add(new Label { Style = (Style)Resources["AppFontFamily"], Text = value.GalleryDetail[i].Title, TextColor = Color.White, HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"), VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"), VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand }, 0, 2, 0, 2);
                            var frame = new Frame { HasShadow = true, Margin = new Thickness(10), CornerRadius = 15, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0, VerticalOptions = LayoutOptions.FillAndExpand, Content = grid };
                            // Per-card copy of the index for the tap handler.
                            int index = i;
                            var tgr = new TapGestureRecognizer();
                            tgr.Tapped += (sender, e) =>
                            {
                                NavigationService.NavigateToArticleDetail(value.GalleryDetail[index].Id);
                            };
                            frame.GestureRecognizers.Add(tgr);
                            GallerytLayout.Children.Add(frame);
                        }
                    }
                    else
                    {
                        #region nothing in API
                        Grid grid = new Grid { RowSpacing = 0 };
                        grid.VerticalOptions = LayoutOptions.FillAndExpand;
                        grid.HorizontalOptions = LayoutOptions.FillAndExpand;
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Star) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
                        grid.Children.Add(new Image
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Aspect = Aspect.AspectFill,
                            Source = ImageSource.FromFile("TopNew1.png")
                        }, 0, 2, 0, 2);
                        grid.Children.Add(new BoxView { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.Black, Opacity = 0.7 }, 0, 2, 0, 2);
                        grid.ColumnSpacing = 0;
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        // Placeholder text shown when the service returns no gallery list.
                        grid.Children.Add(new Label { Style = (Style)Resources["AppFontFamily"], Text = "تصویر جهت نمایش وجود ندارد", TextColor = Color.White, HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"), VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"), VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand }, 0, 2, 0, 2);
                        var frame = new Frame { HasShadow = true, Margin = new Thickness(10), CornerRadius = 15, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0, VerticalOptions = LayoutOptions.FillAndExpand, Content = grid };
                        GallerytLayout.Children.Add(frame);
                        #endregion
                    }

                }

                // "See all" opens the full gallery. A new recognizer is added on each call.
                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => NavigationService.NavigateToAllGallery();
                GalleryAllbtn.GestureRecognizers.Add(tap);

                GallerytLayout.BatchCommit();

            }
            catch (Exception ex)
            {
                NoInternetview.IsVisible = true;
                Loadingview.IsVisible = false;
                AppSetting.Trycatch("load top Gallery HomePage", ex.Message, ex.StackTrace, ex.Source, ex.GetType().FullName, "HomePage.xaml.cs");
                // Retry on tap reruns SetPage.
                TapGestureRecognizer ntap = new TapGestureRecognizer();
                ntap.Tapped += async (s, e) =>
                {
                    try
                    {
                        NoInternetview.IsVisible = false;
                        SetPage();
                    }
                    catch
                    {
                    }
                };
                NoInternetview.GestureRecognizers.Add(ntap);
            }
        }
        /// <summary>
        /// Fills the slider's collection. An empty list hides the slider. A null response or null
        /// list leaves the slider's visibility as it was.
        /// </summary>
        public async Task LoadSLider()
        {
            try
            {
                // Sends the same request object each time; unlike the other loaders, no page value
                // is set here.
                HomeSliderResponse msg = await AppApiService.Instance.HomeSlider(Sparams);
                if (msg != null)
                {
                    if (msg.SliderDetail != null)
                    {
                        if (msg.SliderDetail.Count > 0)
                        {
                            try
                            {
                                // Cleared before filling, so a reload does not append a second
                                // copy of the slides.
                                getSlidersParameters.Clear();
                                for (int i = 0; i < msg.SliderDetail.Count; i++)
                                {
                                    getSlidersParameters.Add(msg.SliderDetail[i]);
                                }
                                // Width is set again once items arrive, so the carousel matches
                                // the current screen width.
                                CarouselBook.WidthRequest = Helper.UI.ScreenSize.Width;
                                CarouselSliderItem.IsVisible = true;
                            }
                            catch (Exception ex)
                            {
                                AppSetting.Trycatch("load slider", ex.Message, ex.StackTrace, ex.Source, ex.GetType().FullName, "HomePage.xaml.cs");
                            }
                        }
                        else
                        {
                            CarouselSliderItem.IsVisible = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure hides the slider, and unlike the other loaders it does not
                // show the offline view.
                CarouselSliderItem.IsVisible = false;
                AppSetting.Trycatch("load slider", ex.Message, ex.StackTrace, ex.Source, ex.GetType().FullName, "HomePage.xaml.cs");
            }
        }
        /// <summary>
        /// Intercepts the hardware back button to ask before leaving the page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // The dialog is awaited on the main thread, while the method itself has to return at
            // once.
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool result = await this.DisplayAlert("خروج", "آیا می‌خواهید از اپلیکیشن خارج شوید؟", "بله", "خیر");
                if (result == true)
                {
                    // Only after "yes" is this page popped, without animation.
                    await Navigation.PopAsync(false);
                }
                else { }
            });
            // Returning true always cancels the default back action, so leaving the page happens
            // only through the pop above.
            return true;
        }
    }
}
