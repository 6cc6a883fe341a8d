/*
 * Shows the detail text of a teacher art item passed in by the caller. The constructor binds the
 * item and starts a fire-and-forget load. When online, the load fetches HTML from one of two
 * services, chosen by ArtType, and wraps it in a right-to-left styled page for the web view.
 * Offline, it shows the message view and never shows the loading overlay.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AcademyMobileApp.Views;

namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArtDetailsPage : ContentPage
    {
        /// <summary>
        /// Overwritten by the constructor argument, so this default instance is only seen during
        /// field initialization.
        /// </summary>
        Models.TeacherArt _art = new Models.TeacherArt();

        Services.Interfaces.ICourseService _courseArtService = new Services.CourseService();
        Services.Interfaces.IArtService _artService = new Services.ArtService();

        public ArtDetailsPage(Models.TeacherArt art)
        {
            // Must be set before GetData runs, because the load reads ArtType and TArtId from this
            // field.
            _art = art;
            InitializeComponent();
            btnLogo.IconImageSource = Helpers.Settings.Logo;
            this.BindingContext = art;
            // Async void and not awaited, so the constructor returns before any content arrives.
            GetData();
        }

        private async void GetData()
        {
            try
            {
                if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected == false)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uF1EB";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.IsVisible = true;
                    return;
                }
                Loadingview.IsVisible = true;
                // ArtType 1 uses the admin endpoint with 15px text; every other value uses the
                // course service with 20px text.
                if (_art.ArtType == 1)
                {
                    var strAdminArt = await _artService.GetAdminArtDetails(_art.TArtId);
                    // A null response leaves the web view unchanged, but the overlay is still
                    // hidden below.
                    if (strAdminArt!=null)
                    {
                        HtmlWebViewSource html = new HtmlWebViewSource();
                        html.Html = "<!DOCTYPE html><html><head><style type=\"text/css\">@font-face {font-family:IRANSans;src: url('Fonts/IRANSansMobile.ttf')}body{font-family:IRANSans;font-size: 15px;direction: rtl;text-align:justify;}</style></head><body>" + strAdminArt + "</body></html>";
                        NewsWebView.Source = html;
                    }


                }
                else
                {
                    var artText = await _courseArtService.GetArtDetails(_art.TArtId);
                    if (artText != null)
                    {
                        HtmlWebViewSource html = new HtmlWebViewSource();
                        html.Html = "<!DOCTYPE html><html><head><style type=\"text/css\">@font-face {font-family:IRANSans;src: url('Fonts/IRANSansMobile.ttf')}body{font-family:IRANSans;font-size: 20px;direction: rtl;text-align:justify;}</style></head><body>" + artText + "</body></html>";
                        NewsWebView.Source = html;
                    }
                }

                Loadingview.IsVisible = false;
            }
            catch
            {
                // Any failure only hides the overlay so it does not stay up; no message is shown.
                Loadingview.IsVisible = false;
            }
        }

        private void MenuItem_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // Replaces the whole root page with a new MainPage instead of popping this one;
                // any exception is swallowed.
                Application.Current.MainPage = new MainPage();
            }
            catch { }
        }
    }


}
