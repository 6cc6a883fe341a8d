/*
 * Fills a course details page with the fields of one registration row (`ShortRegInfo`). The
 * constructors run `InitializeComponent` and store the row. Each time the page appears,
 * `OnAppearing` calls `ShowCourseDetails`, which copies the row's values into the header, info and
 * description labels and sets the row as the page's `BindingContext`. It also resets the
 * attendance and grade panels to hidden and empty, with the loading view shown around the work.
 * `BuildLayout` builds a matching view tree in code, assigning the same named elements that
 * `ShowCourseDetails` writes to, and stacks the list panels and overlays over the scrolling
 * content.
 */
using AcademyMobileApp.Models;
using AcademyMobileApp.Views.UserControl;
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    

    public partial class TeacherCourseDetailsPage : ContentPage
    {
        ObservableCollection<object> mycollection = new ObservableCollection<object>();
        ObservableCollection<object> mycollectionNomre = new ObservableCollection<object>();
       
       
        
        /// <summary>
        /// The row whose fields `ShowCourseDetails` copies into the labels. It stays null when the
        /// page is built from a course id alone, which sends `ShowCourseDetails` to its error
        /// alert.
        /// </summary>
        public ShortRegInfo course;
        ShortRegInfo _shortRegInfo;

        private int _courseId;
        /// <summary>
        /// `InitializeComponent` creates the named elements (labels, panels, `Loadingview`) that
        /// `ShowCourseDetails` writes to, so it must run before the page appears. This constructor
        /// leaves `course` null.
        /// </summary>
        public TeacherCourseDetailsPage(int courseId)
        {
            InitializeComponent();
            _courseId = courseId;
        }

        /// <summary>
        /// Opened from the teacher's course list with the tapped row, which already holds the
        /// course's details. Nothing on this page changes the course, so the action is not called.
        /// </summary>
        public TeacherCourseDetailsPage(ShortRegInfo shortRegInfo, Action action) : this(shortRegInfo.CId.Value)
        {
            // The call chains to the int constructor first, so `InitializeComponent` has already
            // run when these fields are set. `CId.Value` throws `InvalidOperationException` when
            // the row has no id, before any of this body runs.
            _shortRegInfo = shortRegInfo;
            course = shortRegInfo;
        }

        public TeacherCourseDetailsPage()
        {
            
        }

        /// <summary>
        /// Looks a style up in the application-wide resources by key. The `ResourceDictionary`
        /// indexer throws if the key is missing, and the cast throws if the resource is not a
        /// `Style`, so every key used here must be defined at application level.
        /// </summary>
        private static Style GetStyle(string key)
        {
            return (Style)Application.Current.Resources[key];
        }

        /// <summary>
        /// Builds the whole page in code rather than from XAML; the constructors load the XAML's
        /// layout, so this is not called.
        /// </summary>
        private void BuildLayout()
        {
            Title = "جزئیات دوره";

            // The `Clicked` handler is attached before the item is added, so the toolbar button is
            // live as soon as it shows. Priority 0 with `Primary` order places it among the main
            // toolbar items.
            btnLogo = new ToolbarItem
            {
                Text = "Logo",
                Priority = 0,
                Order = ToolbarItemOrder.Primary
            };
            btnLogo.Clicked += btnLogo_Clicked;
            ToolbarItems.Add(btnLogo);

            // Header: image, title and teacher, status
            CourseImage = new Image { Source = "courseicon.png", Aspect = Aspect.AspectFill };
            // The frame's rounded corners and zero padding clip the image to a rounded rectangle
            // filling column 0 of the header grid.
            var imageFrame = new Frame
            {
                Padding = new Thickness(0),
                CornerRadius = 15f,
                Content = CourseImage
            };
            Grid.SetColumn(imageFrame, 0);

            CourseTitle = new Label
            {
                Style = GetStyle("AppFontFamily"),
                TextColor = Color.Black,
                FontSize = 18,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(CourseTitle, 1);

            CourseTeacher = new Label
            {
                Style = GetStyle("AppFontFamily"),
                TextColor = Color.DarkGray,
                FontSize = 15,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(CourseTeacher, 2);

            // The two equal star rows around the two `Auto` rows centre the title and teacher
            // labels vertically. For example, in a 140-unit cell with 20-unit labels, each star
            // row gets 50.
            var titleGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                },
                Children = { CourseTitle, CourseTeacher }
            };
            var titleLayout = new StackLayout
            {
                Padding = new Thickness(5, 0, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { titleGrid }
            };
            Grid.SetColumn(titleLayout, 1);

            var statusIcon = new Label
            {
                Style = GetStyle("buttonIcon"),
                TextColor = Color.DarkBlue,
                FontSize = 30,
                Text = "\uE81F",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(statusIcon, 0);

            LblStatus = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = GetStyle("AppFontFamily"),
                TextColor = Color.Gray,
                FontSize = 10,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(LblStatus, 1);

            // There are three equal rows, but only rows 0 and 1 are used, so the icon and status
            // text sit in the upper two thirds of the column.
            var statusGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                },
                Children = { statusIcon, LblStatus }
            };
            Grid.SetColumn(statusGrid, 2);

            // Star widths of 1.2 : 2 : 1 split the header among image, title and status. On a
            // 420-unit width that gives 120, 200 and 100.
            var headerGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1.2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                Children = { imageFrame, titleLayout, statusGrid }
            };
            var headerLayout = new StackLayout
            {
                Padding = new Thickness(10),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { headerGrid }
            };
            Grid.SetRow(headerLayout, 0);

            // Course information rows
            var separator = new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = Color.DarkBlue,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(separator, 0);
            Grid.SetColumnSpan(separator, 2);

            LblSDate = new Label();
            LblEDate = new Label();
            LblCFasl = new Label();
            LblCTotalTime = new Label();
            LblCShahriehKol = new Label();

            // The separator takes row 0 and `CreateInfoRow` places each row at the index passed
            // in, so rows 1 to 5 must stay distinct and in step with the row definitions added
            // below.
            var infoGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    separator,
                    CreateInfoRow(1, "\uE833", "شروع دوره :", LblSDate, Color.LightSeaGreen),
                    CreateInfoRow(2, "\uE833", "پایان دوره :", LblEDate, Color.Brown),
                    CreateInfoRow(3, "\uE810", "ترم :", LblCFasl, Color.DarkOrange),
                    CreateInfoRow(4, "\uF252", "مدت :", LblCTotalTime, Color.DarkBlue),
                    CreateInfoRow(5, "\uF155", "شهریه :", LblCShahriehKol, Color.DarkBlue)
                }
            };
            // Six equal star rows cover the separator row plus the five info rows. Adding an info
            // row means raising this count.
            for (int i = 0; i < 6; i++)
            {
                infoGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            }
            var infoLayout = new StackLayout
            {
                Padding = new Thickness(5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { infoGrid }
            };
            Grid.SetRow(infoLayout, 1);

            // Description
            var descCaption = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                BackgroundColor = Color.DarkBlue,
                TextColor = Color.White,
                FontSize = 20,
                Text = "توضیحات",
                Style = GetStyle("AppFontFamily")
            };
            Grid.SetRow(descCaption, 0);
            Grid.SetColumn(descCaption, 0);

            var descLine = new BoxView
            {
                BackgroundColor = Color.DarkBlue,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(descLine, 1);
            Grid.SetColumn(descLine, 0);
            Grid.SetColumnSpan(descLine, 2);

            // A 30-unit caption row over a 1-unit line row. The caption takes 3 of 10 width parts
            // (30%), while the line spans both columns to draw under the full width.
            var descCaptionGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = 30 },
                    new RowDefinition { Height = 1 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) }
                },
                Children = { descCaption, descLine }
            };
            var descCaptionLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { descCaptionGrid }
            };
            Grid.SetRow(descCaptionLayout, 0);

            LbDesc = new Label
            {
                Margin = new Thickness(5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Style = GetStyle("AppFontFamily"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(LbDesc, 1);

            var descGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children = { descCaptionLayout, LbDesc }
            };
            var descLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { descGrid }
            };
            Grid.SetRow(descLayout, 2);

            // The header gets a fixed 150 units, and the info and description rows size to their
            // content. The whole grid scrolls inside the `ScrollView` built next.
            var mainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = 150 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children = { headerLayout, infoLayout, descLayout }
            };
            var scrollView = new ScrollView
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = mainGrid
            };

            // Buttons
            btnRegNomre = new Button
            {
                IsVisible = true,
                BackgroundColor = Color.DodgerBlue,
                TextColor = Color.White,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "ثبت نمرات",
                Style = GetStyle("ButtonAppFontFamily")
            };
            // With four equal columns in the button grid, spanning columns 0–1 here and 2–3 for
            // the other button gives each button exactly half the width.
            Grid.SetColumn(btnRegNomre, 0);
            Grid.SetColumnSpan(btnRegNomre, 2);
            btnRegNomre.Clicked += btnRegNomre_Clicked;

            btnStudents = new Button
            {
                IsVisible = true,
                BackgroundColor = Color.Firebrick,
                TextColor = Color.White,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "لیست هنرجویان",
                Style = GetStyle("ButtonAppFontFamily")
            };
            Grid.SetColumn(btnStudents, 2);
            Grid.SetColumnSpan(btnStudents, 2);
            btnStudents.Clicked += btnStudents_Clicked;

            var buttonGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(2, 2, 2, 2),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                Children = { btnRegNomre, btnStudents }
            };
            var buttonLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { buttonGrid }
            };
            Grid.SetRow(buttonLayout, 1);

            // Attendance list
            HozoroghiabListview1 = new ListView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(new AttendanceCellTemplate().LoadDataTemplate)
            };
            // The binding path resolves against the page's `BindingContext`, which
            // `ShowCourseDetails` sets to `course`.
            HozoroghiabListview1.SetBinding(ListView.ItemsSourceProperty, "Items");

            // A fresh empty-message layout is made for each panel because a view can have only one
            // parent. One shared instance could not sit in both panels.
            emptyLayout = CreateEmptyLayout();

            // The panel starts hidden and spans both rows of the root grid. When shown, it covers
            // both the scrolling details and the button bar.
            HozoroghiabView = new StackLayout
            {
                BackgroundColor = Color.White,
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { HozoroghiabListview1, emptyLayout }
            };
            Grid.SetRow(HozoroghiabView, 0);
            Grid.SetRowSpan(HozoroghiabView, 2);

            // Grade list
            NomreListview1 = new ListView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                ItemTemplate = LoadDataTemplate()
            };
            // This binds to the same `Items` path as the attendance list, against the same page
            // `BindingContext`.
            NomreListview1.SetBinding(ListView.ItemsSourceProperty, "Items");

            emptynomreLayout = CreateEmptyLayout();

            NomreView = new StackLayout
            {
                BackgroundColor = Color.White,
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { NomreListview1, emptynomreLayout }
            };
            Grid.SetRow(NomreView, 0);
            Grid.SetRowSpan(NomreView, 2);

            // Loading and message overlays
            Loadingview = new StackLayout
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new LoadingView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    }
                }
            };
            // Spanning both rows lets the loading overlay cover the whole page, buttons included,
            // while it is visible.
            Grid.SetRow(Loadingview, 0);
            Grid.SetRowSpan(Loadingview, 2);

            // The message overlay also spans the full page and starts hidden, like the loading
            // overlay.
            MessageView1 = new MessageView
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(MessageView1, 0);
            Grid.SetRowSpan(MessageView1, 2);

            // Later children draw over earlier ones. So the two list panels sit above the content,
            // and the loading and message views sit above everything when visible. The root's
            // 10-star row takes all height left after the fixed 50-unit button row.
            Content = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(10, GridUnitType.Star) },
                    new RowDefinition { Height = 50 }
                },
                Children = { scrollView, buttonLayout, HozoroghiabView, NomreView, Loadingview, MessageView1 }
            };
        }

        /// <summary>
        /// Builds one icon, caption and value line and returns it already tagged with its grid row,
        /// so the caller only has to add it to the info grid. The three `Auto` columns size to
        /// their content and keep the parts side by side.
        /// </summary>
        private StackLayout CreateInfoRow(int row, string icon, string caption, Label valueLabel, Color valueColor)
        {
            var iconLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = icon,
                Style = GetStyle("buttonIcon")
            };
            Grid.SetColumn(iconLabel, 0);

            var captionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = caption,
                Style = GetStyle("AppFontFamily")
            };
            Grid.SetColumn(captionLabel, 1);

            // The caller's label is styled and placed here rather than copied, so the same
            // instance that `ShowCourseDetails` later writes to is the one shown in column 2.
            valueLabel.TextColor = valueColor;
            valueLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            valueLabel.Style = GetStyle("AppFontFamily");
            Grid.SetColumn(valueLabel, 2);

            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Children = { iconLabel, captionLabel, valueLabel }
            };
            var layout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { grid }
            };
            // `Grid.Row` is set on the returned layout, not on the inner grid, because the layout
            // is the direct child of the caller's grid.
            Grid.SetRow(layout, row);
            return layout;
        }

        /// <summary>
        /// Returns a new hidden layout on every call, with the message centred in the space left
        /// below the list.
        /// </summary>
        private StackLayout CreateEmptyLayout()
        {
            return new StackLayout
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    new Label
                    {
                        Text = "اطلاعات جهت نمایش وجود ندارد",
                        TextColor = Color.Gray,
                        FontSize = 20,
                        Style = GetStyle("AppFontFamily")
                    }
                }
            };
        }

        /// <summary>
        /// This runs on every appearance, including returns from pages pushed on top, so the labels
        /// and panel states are rewritten each time from `course`.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ShowCourseDetails();
        }




        /// <summary>
        /// The method is `async void`, so nothing awaits it. Exceptions from the labels or the
        /// alerts are handled only by the catch below and never reach `OnAppearing`.
        /// </summary>
        public async void ShowCourseDetails()
        {
            
            // The loading view is hidden again at the end, or in the catch with the error shown,
            // so no path leaves it on screen.
            Loadingview.IsVisible = true;
            try
            {

            // Everything shown comes from the row passed to the constructor. No data is fetched
            // here, so a null `course` is the only case that goes to the alert.
            if (course != null)
            {
              
                CourseTitle.Text = course.CrName;
                CourseTeacher.Text = course.TeacherName;
                LblStatus.Text = course.StRlock;
                // The caption text is part of each value label's text, so every label reads as a
                // full line on its own.
                LblSDate.Text = "شروع دوره : " + course.CSDate;
                LblEDate.Text = "پایان دوره : " + course.CEDate;
                LblCFasl.Text = "ترم : " + course.CFasl;
                LblCTotalTime.Text = "مدت : " + course.CTotalTime;
                // The custom format `"##,###"` groups thousands, so 1250000 prints as 1,250,000
                // with the current culture's separator. A value of 0 prints no digits, and a null
                // fee gives an empty string through `?.`, leaving only the fixed prefix and
                // suffix.
                LblCShahriehKol.Text = "شهریه : " + course.CShKol?.ToString("##,###") + " ریال";
                LbDesc.Text = course.RDisc;
                // Setting the `BindingContext` here gives any bindings on the page, including the
                // lists' `Items` path, the current row as their source.
                BindingContext = course;
                // Both list panels are closed and emptied on each appearance, so a panel left open
                // on an earlier visit starts hidden again.
                HozoroghiabListview1.ItemsSource = null;
                    HozoroghiabListview1.HasUnevenRows = true;
                    HozoroghiabView.IsVisible = false;
                emptyLayout.IsVisible = false;

                // The grade list loses its template as well as its items.
                NomreView.IsVisible = false;
                NomreListview1.ItemTemplate = null;
                NomreListview1.HasUnevenRows = true;

                NomreListview1.ItemsSource = null;

            }
            else
            {
                // `course` is null in this branch, so `course?.CrName` adds nothing and the
                // message ends with just the period. The alert is awaited before the line after
                // the if–else runs, so the loading view stays visible under the alert until it is
                // dismissed.
                await DisplayAlert("خطا", "خطا در دریافت اطلاعات " + course?.CrName + ".", "باشه");
            }
            Loadingview.IsVisible = false;

        }
        catch (Exception es)
        {
            // Here the loading view is hidden before the alert, unlike the else branch. The same
            // message is shown, naming the course when it is set.
            Loadingview.IsVisible = false;
            await DisplayAlert("خطا", "خطا در دریافت اطلاعات " + course?.CrName + ".", "باشه");
        }


        }

       
        }
}
