/*
 * Page for writing or editing a teacher's article, with a picked image, an HTML body and a
 * category. The body lives in _artText: GetData fills it from the art service, the rich-text
 * editor replaces it, and SetWebView renders it into ArtWebView. Tap gestures wired in tap() open
 * the file picker, the editor and the category overlay. The back button first dismisses the
 * message or category overlay before leaving the page.
 */
using System;
using System.IO;
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using AcademyMobileApp.ViewModels;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using TEditor;
using TEditor.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views {
    [XamlFilePath("Views\\NewTeacherArtPage.xaml")]
    public  partial class NewTeacherArtPage : global::Xamarin.Forms.ContentPage {
        /// <summary>
        /// Overwritten on every pick with whatever PickFile returned, so it reflects only the
        /// latest attempt.
        /// </summary>
        private FileData filedata;
        
        /// <summary>
        /// Category id from the selected list row; stays 0 until a row is chosen.
        /// </summary>
        private int _artCatId;
        
        private TbTeacherArt tbTeacherArt;
        
        private AcademyEnum.PageMode _mode;
        
        private TeacherArt _teacherArt;
        
        private Action _callback;
        
        global::Xamarin.Forms.Image ArtImage;
        
        global::Xamarin.Forms.Entry txtTitle;
        
        global::Xamarin.Forms.Label txtGroup;
        
        global::Xamarin.Forms.Label txtGrouparrow;
        
        global::Xamarin.Forms.WebView ArtWebView;
        
        global::Xamarin.Forms.Label lblWebView;
        
        global::Xamarin.Forms.StackLayout ArtGroupView;
        
        global::Xamarin.Forms.ListView ArtGroupListview1;
        
        global::Xamarin.Forms.StackLayout emptyLayout;
        
        global::Xamarin.Forms.StackLayout Loadingview;
        
        global::Xamarin.Forms.ToolbarItem btnLogo;
        
        global::Xamarin.Forms.StackLayout ArtImagebtnLayout;
        
        global::Xamarin.Forms.Frame ArtImagebtnFrame;
        
        global::Xamarin.Forms.Label ArtImagebtn;
        
        global::Xamarin.Forms.StackLayout TextBoxLayout;
        
        global::AcademyMobileApp.Views.UserControl.MessageView MessageView1;
        
        private IContactUsService _contactUsService = new ContactUsService();
        
        private IArtService _artService = new ArtService();
        
        /// <summary>
        /// Shared HTML body; while empty, the editor opens with a placeholder paragraph instead.
        /// </summary>
        private string _artText = "";
        
        public NewTeacherArtPage(AcademyEnum.PageMode mode, TeacherArt teacherArt = null, Action callback = null) {
            // Must run first, because it assigns the named controls used by every later line.
            InitializeComponent();
            btnLogo.IconImageSource = Settings.Logo;
            _mode = mode;
            _callback = callback;
            // A null argument leaves _teacherArt unset rather than clearing it.
            if (teacherArt != null) {
                _teacherArt = teacherArt;
            }
            LoadArt();
            // Gestures are attached only after LoadArt has run.
            tap();
        }
        
        /// <summary>
        /// As an async void method it cannot report failure to callers, so any exception, including
        /// one from a null _teacherArt, hides the spinner and shows the error overlay.
        /// </summary>
        private async void GetData() {
            try {
                Loadingview.IsVisible = true;
                string details = await _artService.GetTeacherArtDetails(_teacherArt.TArtId);
                if (details != null) {
                    var source = new HtmlWebViewSource();
                    // Wraps the returned fragment in a right-to-left, justified page using the
                    // bundled IRANSans font; SetWebView builds the same wrapper.
                    source.Html = "<!DOCTYPE html><html><head><style type=\"text/css\">@font-face {font-family:IRANSans;src: url('Fonts/IRANSansMobile.ttf')}body{font-family:IRANSans;font-size: 15px;direction: rtl;text-align:justify;}</style></head><body>" + details + "</body></html>";
                    ArtWebView.Source = source;
                }
                // Runs even when details is null, which empties _artText while the WebView keeps
                // its previous source.
                _artText = details;
                Loadingview.IsVisible = false;
            } catch {
                Loadingview.IsVisible = false;
                MessageView1.MessageText = "خطا در واکشی اطلاعات !!!";
                MessageView1.Icon = "\uE827";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
            }
        }
        
        private void SetWebView() {
            var source = new HtmlWebViewSource();
            source.Html = "<!DOCTYPE html><html><head><style type=\"text/css\">@font-face {font-family:IRANSans;src: url('Fonts/IRANSansMobile.ttf')}body{font-family:IRANSans;font-size: 15px;direction: rtl;text-align:justify;}</style></head><body>" + _artText + "</body></html>";
            ArtWebView.Source = source;
            // Reload follows the new source so the edited body is shown at once.
            ArtWebView.Reload();
        }
        
        private void tap() {
            var imageTap = new TapGestureRecognizer();
            imageTap.Tapped += async (s, e) => {
                try {
                    // Passing null applies no file-type filter.
                    filedata = await CrossFilePicker.Current.PickFile(null);
                    if (filedata != null) {
                        // The factory makes a new stream over the picked bytes each time the
                        // image source asks for it.
                        byte[] data = filedata.DataArray;
                        ArtImage.Source = ImageSource.FromStream(() => new MemoryStream(data));
                    }
                } catch (Exception) {
                }
            };
            ArtImagebtnLayout.GestureRecognizers.Add(imageTap);
            
            var textTap = new TapGestureRecognizer();
            textTap.Tapped += async (s, e) => {
                try {
                    // The placeholder is passed only as editor input and is never stored as the
                    // body.
                    string html = !string.IsNullOrEmpty(_artText) ? _artText : "<p>متن مقاله</p>";
                    TEditorResponse response = await CrossTEditor.Current.ShowTEditor(html, null);
                    // An empty result or the untouched placeholder leaves the existing body and
                    // preview as they were.
                    if (!string.IsNullOrEmpty(response.HTML) && response.HTML != "<p>متن مقاله</p>") {
                        _artText = response.HTML;
                        SetWebView();
                    }
                } catch (Exception) {
                }
            };
            lblWebView.GestureRecognizers.Add(textTap);
            
            var groupTap = new TapGestureRecognizer();
            groupTap.Tapped += ArtGroup_Tapped;
            txtGroup.GestureRecognizers.Add(groupTap);
        }
        
        protected override bool OnBackButtonPressed() {
            // Returning true consumes the press, so one press closes one overlay; only with both
            // hidden does navigation go back.
            if (MessageView1.IsVisible) {
                MessageView1.IsVisible = false;
                return true;
            }
            if (ArtGroupView.IsVisible) {
                ArtGroupView.IsVisible = false;
                return true;
            }
            base.OnBackButtonPressed();
            return false;
        }
        
        private void ArtGroupListview1_OnItemSelected(object sender, SelectedItemChangedEventArgs e) {
            try {
                // A deselection gives a null item, and the resulting exception is swallowed,
                // leaving the previous choice.
                var category = (TeacherArtCat)e.SelectedItem;
                _artCatId = category.TArtCatId;
                // For a category "A" in course "B", the label shows "A" on one line and the course
                // caption with "B" on the next.
                txtGroup.Text = category.TArtCatName + "\nدوره : " + category.CourseName;
                ArtGroupView.IsVisible = false;
            } catch {
            }
        }
        
        private void ButtonArtGroup_OnClicked(object sender, EventArgs e) {
            try {
                Navigation.PushAsync(new TeacherArtGroupItemsPage(Settings.Id, () => {
                    // After the group page calls back, the overlay's list is rebound to a fresh
                    // view model for the current user.
                    ArtGroupView.BindingContext = new TeacherArtGroupItemsViewModel(Settings.Id, "");
                }));
            } catch {
            }
        }
        
        private void MenuItem_OnClicked(object sender, EventArgs e) {
            try {
                // Replaces the whole navigation stack with a new main page instead of popping this
                // one.
                Application.Current.MainPage = new MainPage();
            } catch {
            }
        }
    }
}
