using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net.Cache;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using AcademyMobileApp.Services;
using AcademyMobileApp.Views.Effects;
using AcademyMobileApp.Views.UserControl;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Settings;
using Xamarin.Forms;
using MediaFile = Plugin.FilePicker.Abstractions.MediaFile;

namespace AcademyMobileApp.Views
{
    public partial class NewTeacherArtPage : ContentPage
    {

        #region Field

        private ApiServices _apiServices = new ApiServices();
        private ArtGroup _currentArtGroup;
        private List<ArtGroup> _artGroups;
        private MediaFile _mediaPhoto;

        private ToolbarItem btnLogo;
        private Image ArtImage;
        private StackLayout ArtImagebtnLayout;
        private Frame ArtImagebtnFrame;
        private Label ArtImagebtn;
        private StackLayout TextBoxLayout;
        private Entry txtTitle;
        private Label txtGroup;
        private Label txtGrouparrow;
        private WebView ArtWebView;
        private Label lblWebView;
        private StackLayout ArtGroupView;
        private ListView ArtGroupListview1;
        private StackLayout emptyLayout;
        private StackLayout Loadingview;
        private MessageView MessageView1;

        #endregion

        #region Constructor

        public NewTeacherArtPage()
        {
            InitializeComponent();

            // The image source from InitializeComponent is replaced here, so this is the
            // placeholder shown until a photo is picked.
            ArtImage.Source = AppConst.NoPhotoUrl;

        }

        #endregion

        #region Layout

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

            ArtGroupListview1.ItemTemplate = new DataTemplate(LoadArtGroupTemplate);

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

        private static Style GetStyle(string key)
        {
            // Throws if the key is missing from the application resources, because the lookup goes
            // through the indexer.
            return (Style)Application.Current.Resources[key];
        }

        #endregion

        #region Method

        private void GetArtGroups()
        {
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.LoadView(FaIcons.NoInternet, AppResources.NoInternet, AppResources.NoInternetMsg, false);

                    return;
                }

                // Loading stays visible until the callback runs; with no callback, nothing here
                // hides it.
                Loadingview.IsVisible = true;

                _apiServices.GetArtGroups(new ArtGroupInputModel()
                {
                    GroupId = 0,
                    IsDeleted = false,
                    SearchKey = "",
                    UserId = AppSettings.UserId

                }, result =>
                {
                    // Id 0 and -1 are reserved for the two pseudo-entries inserted below, so any
                    // server row with Id 0 is dropped here; the list is sorted by name before
                    // those entries are placed at indexes 0 and 1.
                    _artGroups = result.Where(x => x.Id != 0).OrderBy(x => x.Name).ToList();

                    _artGroups.Insert(0, new ArtGroup()
                    {
                        Id = 0,
                        Name = "انتخاب گروه مقاله"
                    });

                    // Id -1 marks "create new group": selecting it opens the group creation page
                    // instead of becoming the current group.
                    _artGroups.Insert(1, new ArtGroup()
                    {
                        Id = -1,
                        Name = "ایجاد گروه جدید"
                    });

                    ArtGroupListview1.ItemsSource = _artGroups;

                    ArtGroupView.IsVisible = true;

                    Loadingview.IsVisible = false;

                    ArtGroupView.ScaleTo(1, 250,Easing.Linear);

                });

            }

            catch (Exception exception)
            {
                // This catch only covers the synchronous setup; a failure inside the result
                // callback is not routed here.
                MessageView1.LoadException(FaIcons.Support,AppResources.UnknownErrorMessage);
                
                LogHelper.SetLogFile(exception);
            }

        }

        private void SetGalleryPhoto()
        {
            try
            {
                // The continuation runs only when picking completes without fault or cancel, and
                // on the captured UI context so the image source can be set; a null result (user
                // backed out) leaves the previous photo in place.
                CrossFilePicker.Current.PickPhoto().ContinueWith(
                    (result) =>
                    {
                        var file = result.Result;

                        if (file != null)
                        {
                            _mediaPhoto = file;

                            ArtImage.Source = file.MediaPath;
                        }
                    },
                    System.Threading.CancellationToken.None,
                    TaskContinuationOptions.OnlyOnRanToCompletion,
                    TaskScheduler.FromCurrentSynchronizationContext());

            }
            catch (Exception exception)
            {
                LogHelper.SetLogFile(exception);
            }
        }

        private void Submit()
        {
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.LoadView(FaIcons.NoInternet, AppResources.NoInternet, AppResources.NoInternetMsg, false);

                    return;
                }

                if (string.IsNullOrWhiteSpace(txtTitle.Text))
                {
                    MessageView1.LoadView(FaIcons.Warning, AppResources.Warning, AppResources.ArtTitleEmptyMsg, false);

                    return;
                }
                // Id 0 is the placeholder "select a group" entry, so choosing it counts the same
                // as choosing nothing.
                if (_currentArtGroup == null || _currentArtGroup.Id == 0)
                {
                    MessageView1.LoadView(FaIcons.Warning, AppResources.Warning, AppResources.SelectArtGroupMsg, false);

                    return;
                }

                // On success the loading view is never hidden, because the page is popped after
                // the alert.
                Loadingview.IsVisible = true;

                var artItem = new ArtItem()
                {
                    Title = txtTitle.Text,
                    ArtGroupId = _currentArtGroup.Id,
                    Content = ArtWebView.Source.ToString(),
                };

                _apiServices.CreateArt(artItem.Title, artItem.Content, _currentArtGroup.Id, AppSettings.UserId,
                    AppSettings.Token,_mediaPhoto,
                    async result =>
                    {
                         
                        if (result.ResultCode == ServiceResultCode.Success)
                        {
                            await DisplayAlert(AppResources.Success, result.ResultMessage, AppResources.Confirm);

                            await Navigation.PopAsync();
                        }
                        else
                        {
                            MessageView1.LoadView(FaIcons.Warning,AppResources.Warning, result.ResultMessage, false);

                            Loadingview.IsVisible = false;
                        }
                        
                    });
            }
            catch (Exception exception)
            {
                MessageView1.LoadException(FaIcons.Support,AppResources.UnknownErrorMessage);

                LogHelper.SetLogFile(exception);
            }

        }

        #endregion

        
        #region Events

        private void Button_OnClicked(object sender, EventArgs e)
        {
            BtnSubmit_OnClicked(sender, e);
        }

        private void ButtonArtGroup_OnClicked(object sender, EventArgs e)
        {
            if (!ArtGroupView.IsVisible)
            {
                // The overlay is shown before the fetch; GetArtGroups shows it again once the list
                // arrives.
                ArtGroupView.IsVisible = true;

                ArtGroupView.ScaleTo(1, 250, Easing.Linear);
                
                GetArtGroups();
            }
            else
            {
                ArtGroupView.IsVisible = false;

                ArtGroupView.ScaleTo(0, 250, Easing.Linear);
            }

        }

        private void BtnSelectPhoto_OnClicked(object sender, EventArgs e)
        {
            SetGalleryPhoto();
        }

        private void BtnSubmit_OnClicked(object sender, EventArgs e)
        {
            // Submitting is ignored while the group picker overlay is open.
            if (ArtGroupView.IsVisible)
                return;

            Submit();
        }

        private async void ArtGroupListview1_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var selected = e.SelectedItem as ArtGroup;

            if (selected != null)
            {
                txtGroup.Text = selected.Name;
                // The arrow glyph changes once any group is picked, including the "create new"
                // entry.
                txtGrouparrow.Text = "\uF078";

                if (selected.Id == -1)
                {
                    var page = new HubCreateArtGroupPage();

                    await Navigation.PushAsync(page);
                }
                else
                {
                    _currentArtGroup = selected;

                }
            }

            // Any selection closes the overlay, including the null selection a ListView raises
            // when its selection is cleared.
            ArtGroupView.IsVisible = false;

            ArtGroupView.ScaleTo(0, 10, Easing.Linear);


        }
        
        #endregion

        private async void MenuItem_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

    }
}
