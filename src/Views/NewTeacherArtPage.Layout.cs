/*
 * Builds the article-entry page in code: a scrolling form with an image, a title entry, a group
 * picker and a web view for the body text, with a submit button below it. Hidden overlays for the
 * group list, loading and messages each span both rows of the main grid. Picking a file stores it
 * in filedata and shows it in the image. Submit is ignored while the group list is showing;
 * otherwise Confirm runs.
 */
using System;
using System.Threading.Tasks;
using AcademyMobileApp.Views.Effects;
using AcademyMobileApp.Views.UserControl;
using Plugin.FilePicker;
using Xamarin.Forms;

namespace AcademyMobileApp.Views
{
    public partial class NewTeacherArtPage : ContentPage
    {

        #region Layout

        /// <summary>
        /// Overlays are added after the form because later grid children draw on top.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = Color.White;
            Title = "ثبت مقاله";

            btnLogo = new ToolbarItem
            {
                Text = "Logo",
                Priority = 0,
                Order = ToolbarItemOrder.Primary
            };
            btnLogo.Clicked += MenuItem_OnClicked;
            ToolbarItems.Add(btnLogo);

            var mainGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var scrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(scrollView, 0);

            var scrollGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            scrollGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Star) });
            scrollGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.2, GridUnitType.Star) });

            var contentLayout = new StackLayout();
            Grid.SetRow(contentLayout, 0);

            var contentGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2.5, GridUnitType.Star) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.3, GridUnitType.Star) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            ArtImage = new Image
            {
                Aspect = Aspect.AspectFill,
                Source = "notfound.png",
                HeightRequest = 300
            };
            Grid.SetRowSpan(ArtImage, 3);
            contentGrid.Children.Add(ArtImage);

            ArtImagebtnLayout = new StackLayout
            {
                Padding = new Thickness(0, 17, 0, 0),
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(ArtImagebtnLayout, 2);

            ArtImagebtnFrame = new Frame
            {
                BackgroundColor = Color.FromHex("#0C82DE"),
                HeightRequest = 20,
                CornerRadius = 20,
                Padding = new Thickness(12)
            };

            ArtImagebtn = new Label
            {
                Text = "تصویر مقاله",
                Style = GetStyle("AppFontFamily"),
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center
            };

            ArtImagebtnFrame.Content = ArtImagebtn;
            ArtImagebtnLayout.Children.Add(ArtImagebtnFrame);
            contentGrid.Children.Add(ArtImagebtnLayout);

            TextBoxLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5, 20, 5, 0)
            };
            Grid.SetRow(TextBoxLayout, 4);

            var textBoxStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Title
            var titleFrame = new Frame
            {
                CornerRadius = 10,
                Padding = new Thickness(0),
                Style = GetStyle("TextBoxFrameBG"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50
            };

            var titleGrid = new Grid
            {
                Style = GetStyle("TextBoxGrid"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

            var titleLabel = new Label
            {
                BackgroundColor = Color.DarkGray,
                Style = GetStyle("AppFontFamily"),
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "عنوان",
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(titleLabel, 0);
            titleGrid.Children.Add(titleLabel);

            txtTitle = new Entry
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            txtTitle.Effects.Add(new BackgroundEntryEffect());
            Grid.SetColumn(txtTitle, 1);
            titleGrid.Children.Add(txtTitle);

            titleFrame.Content = titleGrid;
            textBoxStack.Children.Add(titleFrame);

            // Group
            var groupFrame = new Frame
            {
                CornerRadius = 10,
                Padding = new Thickness(0),
                Style = GetStyle("TextBoxFrameBG"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50
            };

            var groupGrid = new Grid
            {
                Style = GetStyle("TextBoxGrid"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            groupGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            groupGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

            var groupLabel = new Label
            {
                BackgroundColor = Color.DarkGray,
                Style = GetStyle("AppFontFamily"),
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "گروه",
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(groupLabel, 0);
            groupGrid.Children.Add(groupLabel);

            var groupSelectGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            groupSelectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            groupSelectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            groupSelectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            Grid.SetColumn(groupSelectGrid, 1);

            txtGroup = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Text = "گروه مقاله را انتخاب کنید",
                Style = GetStyle("AppFontFamily"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(txtGroup, 0);
            groupSelectGrid.Children.Add(txtGroup);

            txtGrouparrow = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Text = "\uF13A",
                Style = GetStyle("buttonIcon"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(txtGrouparrow, 1);
            groupSelectGrid.Children.Add(txtGrouparrow);

            var groupButton = new Button
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = GetStyle("buttonIcon1"),
                BackgroundColor = Color.Transparent,
                Text = "\uE809",
                TextColor = Color.Aqua
            };
            groupButton.Clicked += ButtonArtGroup_OnClicked;
            Grid.SetColumn(groupButton, 2);
            groupSelectGrid.Children.Add(groupButton);

            groupGrid.Children.Add(groupSelectGrid);
            groupFrame.Content = groupGrid;
            textBoxStack.Children.Add(groupFrame);

            // Content
            var contentFrame = new Frame
            {
                CornerRadius = 10,
                Padding = new Thickness(0),
                Style = GetStyle("TextBoxFrameBG"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 150
            };

            var contentTextGrid = new Grid
            {
                Style = GetStyle("TextBoxGrid"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            contentTextGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            contentTextGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

            var contentLabel = new Label
            {
                BackgroundColor = Color.DarkGray,
                Style = GetStyle("AppFontFamily"),
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "متن مقاله",
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(contentLabel, 0);
            contentTextGrid.Children.Add(contentLabel);

            ArtWebView = new WebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(ArtWebView, 1);
            contentTextGrid.Children.Add(ArtWebView);

            lblWebView = new Label
            {
                BackgroundColor = Color.Transparent,
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(lblWebView, 1);
            contentTextGrid.Children.Add(lblWebView);

            contentFrame.Content = contentTextGrid;
            textBoxStack.Children.Add(contentFrame);

            TextBoxLayout.Children.Add(textBoxStack);
            contentGrid.Children.Add(TextBoxLayout);

            contentLayout.Children.Add(contentGrid);
            scrollGrid.Children.Add(contentLayout);
            scrollView.Content = scrollGrid;
            mainGrid.Children.Add(scrollView);

            // Submit
            var submitButton = new Button
            {
                TextColor = Color.White,
                FontSize = 18,
                Style = GetStyle("ButtonAppFontFamily"),
                Text = "ارسال",
                BackgroundColor = Color.FromHex("#0C82DE")
            };
            submitButton.Clicked += Button_OnClicked;
            Grid.SetRow(submitButton, 1);
            mainGrid.Children.Add(submitButton);

            // Art groups
            ArtGroupView = new StackLayout
            {
                BackgroundColor = Color.White,
                IsVisible = false,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(ArtGroupView, 0);
            Grid.SetRowSpan(ArtGroupView, 2);

            var overlayGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var backdrop = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Black,
                Opacity = 0.8
            };
            overlayGrid.Children.Add(backdrop);

            var groupListGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(30),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            ArtGroupListview1 = new ListView
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true
            };
            ArtGroupListview1.SetBinding(ListView.ItemsSourceProperty, "Items");
            ArtGroupListview1.ItemSelected += ArtGroupListview1_OnItemSelected;

            var listHeader = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = 50,
                Padding = new Thickness(5, 5, 30, 5)
            };

            var listHeaderLabel = new Label
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                FontSize = 20,
                Text = "لیست گروه مقاله ها",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = GetStyle("AppFontFamily")
            };
            listHeader.Children.Add(listHeaderLabel);
            ArtGroupListview1.Header = listHeader;

            ArtGroupListview1.ItemTemplate = CreateArtGroupCellTemplate();

            groupListGrid.Children.Add(ArtGroupListview1);

            emptyLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            emptyLayout.SetBinding(VisualElement.IsVisibleProperty, "empty");
            Grid.SetRow(emptyLayout, 0);

            var emptyLabel = new Label
            {
                Text = "هیچ گروه مقاله ای ثبت نشده است!!!",
                TextColor = Color.Gray,
                FontSize = 15,
                Style = GetStyle("AppFontFamily")
            };
            emptyLayout.Children.Add(emptyLabel);
            groupListGrid.Children.Add(emptyLayout);

            overlayGrid.Children.Add(groupListGrid);
            ArtGroupView.Children.Add(overlayGrid);
            mainGrid.Children.Add(ArtGroupView);

            // Loading
            Loadingview = new StackLayout
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(Loadingview, 0);
            Grid.SetRowSpan(Loadingview, 2);
            Loadingview.Children.Add(new LoadingView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            });
            mainGrid.Children.Add(Loadingview);

            // Message
            MessageView1 = new MessageView
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(MessageView1, 0);
            Grid.SetRowSpan(MessageView1, 2);
            mainGrid.Children.Add(MessageView1);

            Content = mainGrid;
        }

        #endregion

        #region Method

        private void SetGalleryPhoto()
        {
            try
            {
                // The continuation runs only if picking completes, and it runs on the UI context,
                // so setting ArtImage.Source stays on the UI thread.
                CrossFilePicker.Current.PickFile().ContinueWith(
                    (result) =>
                    {
                        var file = result.Result;

                        // A null result leaves the earlier filedata and image unchanged.
                        if (file != null)
                        {
                            filedata = file;

                            ArtImage.Source = file.FilePath;
                        }
                    },
                    System.Threading.CancellationToken.None,
                    TaskContinuationOptions.OnlyOnRanToCompletion,
                    TaskScheduler.FromCurrentSynchronizationContext());

            }
            catch (Exception exception)
            {
            }
        }

        #endregion

        
        #region Events

        private void Button_OnClicked(object sender, EventArgs e)
        {
            BtnSubmit_OnClicked(sender, e);
        }

        private void BtnSelectPhoto_OnClicked(object sender, EventArgs e)
        {
            SetGalleryPhoto();
        }

        private void BtnSubmit_OnClicked(object sender, EventArgs e)
        {
            // The group list overlay also covers the submit button's row, so presses are dropped
            // while it is open.
            if (ArtGroupView.IsVisible)
                return;

            Confirm();
        }

        #endregion
    }
}
