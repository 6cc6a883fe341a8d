/*
 * Builds the page's view tree in code: a file list bound to Items, with infinite scroll and a busy
 * footer, stacked in one grid with a hidden search bar, loading and empty overlays, a hidden
 * send-file dialog and a hidden message view. The loading view and footer follow IsBusy, and the
 * empty notice follows empty.
 */
#pragma warning disable 1591

using Xamarin.Forms;
using Xamarin.Forms.Extended;

namespace AcademyMobileApp.Views {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\FileItemsPage.xaml")]
    public partial class FileItemsPage : global::Xamarin.Forms.ContentPage {
        
        private FileItemsPage BrowseItemsPage;
        private ToolbarItem btnUpload;
        private ToolbarItem btnSearch;
        private ListView ItemListview1;
        private StackLayout searchLayout;
        private Entry txtkey;
        private Button btnsearch1;
        private Button btnclosesearch;
        private StackLayout Loadingview;
        private StackLayout Emptylist;
        private StackLayout SendFileLayout;
        private Entry txtDesc;
        private Label txtfilelocation;
        private Picker FileTypePicker;
        private Button btnSend;
        private UserControl.MessageView MessageView1;

        /// <summary>
        /// Later children of mainGrid draw above earlier ones, so the message view, added last,
        /// covers the send dialog, overlays and list whenever it is shown.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            var accentColor = Color.FromRgb(248, 105, 74);

            BrowseItemsPage = this;
            Title = "فایل ها";

            btnUpload = new ToolbarItem { Icon = "upload.png", Priority = 0, Order = ToolbarItemOrder.Primary };
            btnUpload.Clicked += BtnUpload_OnClicked;
            ToolbarItems.Add(btnUpload);

            btnSearch = new ToolbarItem { Icon = "searchicon.png", Priority = 0, Order = ToolbarItemOrder.Primary };
            btnSearch.Clicked += BtnSearch_OnClicked;
            ToolbarItems.Add(btnSearch);

            var rootLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var mainGrid = new Grid {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // File list
            var listGrid = new Grid();
            Grid.SetRow(listGrid, 0);
            Grid.SetRowSpan(listGrid, 2);
            listGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var listLayout = new StackLayout();
            Grid.SetRow(listLayout, 0);

            ItemListview1 = new ListView { HasUnevenRows = true };
            ItemListview1.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("Items"));
            ItemListview1.ItemTapped += ItemListview1_OnItemTapped;
            ItemListview1.ItemSelected += ListView_OnItemSelected;

            var infiniteScroll = new InfiniteScrollBehavior();
            infiniteScroll.SetBinding(InfiniteScrollBehavior.IsLoadingMoreProperty, new Binding("IsBusy"));
            ItemListview1.Behaviors.Add(infiniteScroll);

            var templateLoader = new FileItemCellTemplate {
            };
            var itemTemplate = new DataTemplate(templateLoader.LoadDataTemplate);
            ItemListview1.ItemTemplate = itemTemplate;

            var footerGrid = new Grid { Padding = new Thickness(6) };
            footerGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
            var hiddenTrigger = new Trigger(typeof(Grid)) { Property = VisualElement.IsVisibleProperty, Value = false };
            hiddenTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 0d });
            footerGrid.Triggers.Add(hiddenTrigger);

            var footerLabel = new Label {
                Text = "درحال بارگذاری اطلاعات...",
                Style = (Style)Application.Current.Resources["AppFontFamily"],
                TextColor = accentColor,
                FontSize = 20,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            footerGrid.Children.Add(footerLabel);
            ItemListview1.Footer = footerGrid;

            listLayout.Children.Add(ItemListview1);
            listGrid.Children.Add(listLayout);
            mainGrid.Children.Add(listGrid);

            // Search bar
            searchLayout = new StackLayout {
                BackgroundColor = Color.White,
                IsVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(searchLayout, 0);

            var searchGrid = new Grid {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            txtkey = new Entry {
                Style = (Style)Application.Current.Resources["EntryAppFontFamily"],
                Placeholder = "جستجو عنوان فایل",
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(txtkey, 0);
            searchGrid.Children.Add(txtkey);

            btnsearch1 = new Button {
                Style = (Style)Application.Current.Resources["buttonIcon1"],
                Text = "\uE819"
            };
            Grid.SetColumn(btnsearch1, 1);
            btnsearch1.Clicked += Btnsearch1_OnClicked;
            searchGrid.Children.Add(btnsearch1);

            btnclosesearch = new Button {
                TextColor = Color.OrangeRed,
                Style = (Style)Application.Current.Resources["buttonIcon1"],
                Text = "\uE80C"
            };
            Grid.SetColumn(btnclosesearch, 2);
            btnclosesearch.Clicked += Btnclosesearch_OnClicked;
            searchGrid.Children.Add(btnclosesearch);

            searchLayout.Children.Add(searchGrid);
            mainGrid.Children.Add(searchLayout);

            // Loading indicator
            Loadingview = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(Loadingview, 0);
            Grid.SetRowSpan(Loadingview, 2);
            Loadingview.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
            Loadingview.Children.Add(new UserControl.LoadingView {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            });
            mainGrid.Children.Add(Loadingview);

            // Empty list notice
            Emptylist = new StackLayout {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(Emptylist, 0);
            Grid.SetRowSpan(Emptylist, 2);
            Emptylist.SetBinding(VisualElement.IsVisibleProperty, new Binding("empty"));
            Emptylist.Children.Add(new Label {
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 25,
                Text = "اطلاعاتی جهت نمایش وجود ندارد",
                Style = (Style)Application.Current.Resources["AppFontFamily"],
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50,
                BackgroundColor = Color.Transparent
            });
            mainGrid.Children.Add(Emptylist);

            // Send file dialog
            SendFileLayout = new StackLayout {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(SendFileLayout, 0);
            Grid.SetRowSpan(SendFileLayout, 2);

            var overlayGrid = new Grid {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var dimLayer = new StackLayout {
                BackgroundColor = Color.Black,
                Opacity = 0.8,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(dimLayer, 0);
            overlayGrid.Children.Add(dimLayer);

            var dialogLayout = new StackLayout {
                Padding = new Thickness(10),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(dialogLayout, 0);

            var dialogFrame = new Frame {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasShadow = true,
                BackgroundColor = Color.DarkGray,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                CornerRadius = 20f
            };

            var dialogGrid = new Grid {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Gainsboro,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            dialogGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            dialogGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            dialogGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dialogGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dialogGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dialogGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });

            var headerLayout = new StackLayout {
                BackgroundColor = Color.Black,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(headerLayout, 0);

            var headerGrid = new Grid();
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.3, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

            var headerIcon = new Label {
                Style = (Style)Application.Current.Resources["buttonIcon"],
                FontSize = 35,
                Margin = new Thickness(10, 0, 10, 0),
                Text = "\uE824",
                TextColor = accentColor,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(headerIcon, 0);
            headerGrid.Children.Add(headerIcon);

            var headerTitle = new Label {
                FontSize = 20,
                Style = (Style)Application.Current.Resources["AppFontFamily"],
                Text = "ارسال فایل",
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(headerTitle, 1);
            headerGrid.Children.Add(headerTitle);

            headerLayout.Children.Add(headerGrid);
            dialogGrid.Children.Add(headerLayout);

            var separator = new BoxView { BackgroundColor = Color.DarkGray };
            Grid.SetRow(separator, 1);
            dialogGrid.Children.Add(separator);

            txtDesc = new Entry {
                BackgroundColor = Color.White,
                HeightRequest = 50,
                Margin = new Thickness(10, 0, 10, 0),
                PlaceholderColor = Color.Gainsboro,
                Placeholder = "نام فایل",
                Style = (Style)Application.Current.Resources["AppFontFamily"]
            };
            Grid.SetRow(txtDesc, 2);
            dialogGrid.Children.Add(txtDesc);

            var fileGrid = new Grid {
                ColumnSpacing = 0,
                Padding = new Thickness(0)
            };
            Grid.SetRow(fileGrid, 3);
            fileGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            fileGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            txtfilelocation = new Label {
                Margin = new Thickness(10, 0, 10, 0),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsEnabled = false,
                Text = "مسیر فایل ...",
                Style = (Style)Application.Current.Resources["AppFontFamily"]
            };
            Grid.SetColumn(txtfilelocation, 0);
            fileGrid.Children.Add(txtfilelocation);

            var pickButton = new Button {
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 10, 0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontSize = 30,
                Text = "\uE844",
                TextColor = Color.Brown,
                BackgroundColor = Color.Transparent,
                Style = (Style)Application.Current.Resources["buttonIcon1"]
            };
            Grid.SetColumn(pickButton, 1);
            pickButton.Clicked += PickButton_OnClicked;
            fileGrid.Children.Add(pickButton);

            dialogGrid.Children.Add(fileGrid);

            var typeGrid = new Grid {
                ColumnSpacing = 0,
                Padding = new Thickness(0)
            };
            Grid.SetRow(typeGrid, 4);
            typeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            typeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var typeLabel = new Label {
                Margin = new Thickness(10, 0, 10, 0),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsEnabled = false,
                TextColor = Color.Black,
                Text = "نوع فایل :",
                Style = (Style)Application.Current.Resources["AppFontFamily"]
            };
            Grid.SetColumn(typeLabel, 0);
            typeGrid.Children.Add(typeLabel);

            FileTypePicker = new Picker {
                Margin = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                TitleColor = Color.CornflowerBlue,
                Title = "نوع فایل",
                Style = (Style)Application.Current.Resources["PickerAppFontFamily"],
                TextColor = Color.Black
            };
            Grid.SetColumn(FileTypePicker, 1);
            FileTypePicker.SelectedIndexChanged += FileTypePicker_OnSelectedIndexChanged;
            typeGrid.Children.Add(FileTypePicker);

            dialogGrid.Children.Add(typeGrid);

            btnSend = new Button {
                Style = (Style)Application.Current.Resources["ButtonAppFontFamily"],
                FontSize = 20,
                TextColor = Color.White,
                BackgroundColor = Color.FromRgb(12, 130, 222),
                Text = "ارسال"
            };
            Grid.SetRow(btnSend, 5);
            btnSend.Clicked += BtnSend_OnClicked;
            dialogGrid.Children.Add(btnSend);

            dialogFrame.Content = dialogGrid;
            dialogLayout.Children.Add(dialogFrame);
            overlayGrid.Children.Add(dialogLayout);
            SendFileLayout.Children.Add(overlayGrid);
            mainGrid.Children.Add(SendFileLayout);

            // Message overlay
            MessageView1 = new UserControl.MessageView {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(MessageView1, 0);
            Grid.SetRowSpan(MessageView1, 2);
            mainGrid.Children.Add(MessageView1);

            rootLayout.Children.Add(mainGrid);
            Content = rootLayout;
        }
    }
}
#pragma warning restore 1591
