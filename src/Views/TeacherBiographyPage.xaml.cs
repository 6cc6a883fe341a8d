/*
 * Shows the signed-in teacher's biography and lets them edit it. SetPage fetches the record for
 * Settings.Id, wraps its decoded HTML in a right-to-left template with an embedded font, and loads
 * it into BioWebView. Tapping UpdateBioLayout opens the rich-text editor seeded with the current
 * HTML. Non-placeholder edits are saved through the teacher service and the page then reloads
 * through SetPage. _tbTeacherBiography carries the record from load to edit, and MessageView1 is
 * the shared status overlay that the back button dismisses first.
 */
using System;
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using TEditor;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeacherBiographyPage : ContentPage
    {
        readonly ITeacherService _teacherService = new TeacherService();
        /// <summary>
        /// Stays null until SetPage's fetch returns, so taps on the update area before then do
        /// nothing.
        /// </summary>
        private TbTeacherBiography _tbTeacherBiography;
        public TeacherBiographyPage()
        {
            InitializeComponent();
            btnLogo.IconImageSource = Settings.Logo;
            tap();
            // SetPage is async void, so the constructor returns before the fetch finishes;
            // SetPage's own catch handles any failures.
            SetPage();
        }

        async void SetPage()
        {
            try
            {
                UserLb.Text = Settings.Name;
                UserImage.Source = Settings.Pic;
                this.Loadingview.IsVisible = true;

                // If this call throws, the catch below hides the loading overlay and shows the
                // error.
                _tbTeacherBiography = await _teacherService.GetBiography(Settings.Id);
                #region html

                var template = new HtmlWebViewSource();

                // A null result means no biography is stored yet. A placeholder record bound to
                // the teacher's id gives the editor something to open and gives a later save the
                // right TId.
                if (_tbTeacherBiography == null)
                {
                    _tbTeacherBiography = new TbTeacherBiography
                    {
                        TbText = "<p style='direction:rtl;'>بیوگرافی خود را وارد کنید</p>",
                        TId = Settings.Id
                    };
                }

                // The stored text is HTML-decoded before it is embedded, so stored markup renders
                // instead of showing as literal text.
                template.Html =
                    "<!DOCTYPE html><html><head><style type=\"text/css\">@font-face {font-family:IRANSans;src: url('Fonts/IRANSansMobile.ttf')}body{font-family:IRANSans;font-size: medium;text-align:justify;direction:rtl;}</style></head><body>"
                    + System.Web.HttpUtility.HtmlDecode(_tbTeacherBiography.TbText) + "</body></html>";
                BioWebView.Source = template;
                #endregion
                this.Loadingview.IsVisible = false;
            }
            catch (Exception)
            {
                this.Loadingview.IsVisible = false;
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.Icon = "\ue827";
                MessageView1.MessageText = "خطا در واکشی اطلاعات !!!";
                MessageView1.IsVisible = true;
            }
        }

        void tap()
        {
            var gesture = new TapGestureRecognizer();
            gesture.Tapped += async (s, e) =>
            {
                // Both arguments are passed as null because the handler never reads them.
                BtnUpdate_OnClicked(null, null);
            };
            UpdateBioLayout.GestureRecognizers.Add(gesture);
        }
        private async void BtnUpdate_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // Guards against a tap that arrives before SetPage has assigned the record.
                if (_tbTeacherBiography != null)
                {
                    var res = await CrossTEditor.Current.ShowTEditor(_tbTeacherBiography.TbText);
                    // An empty editor result leaves the record, the view and the overlays
                    // untouched.
                    if (!string.IsNullOrEmpty(res.HTML))
                    {
                        // The record is changed before the save, so if the save fails it keeps the
                        // edited text.
                        _tbTeacherBiography.TbText = res.HTML;
                        this.Loadingview.IsVisible = true;
                        // Text equal to the placeholder paragraph is never sent to the service.
                        if (_tbTeacherBiography.TbText != "<p style='direction:rtl;'>بیوگرافی خود را وارد کنید</p>")
                        {
                            var template = new HtmlWebViewSource();
                            if (await _teacherService.UpdateBiography(_tbTeacherBiography))
                            {
                                template.Html = "<!DOCTYPE html><html><head><style type=\"text/css\">@font-face {font-family:IRANSans;src: url('Fonts/IRANSansMobile.ttf')}body{font-family:IRANSans;font-size: medium;text-align:justify;}</style></head><body style='font-size:20px'>" + res.HTML + "</body></html>";
                                BioWebView.Source = template;
                                BioWebView.Reload();
                                // Refetches from the service, which replaces the template set just
                                // above with the stored version in the standard right-to-left
                                // layout.
                                SetPage();

                                MessageView1.IconColor = Color.Green;
                                MessageView1.Icon = "\ue80e";
                                MessageView1.MessageText = "اطلاعات کاربری با موفقیت بروز شد.";
                            }
                            else
                            {
                                MessageView1.IconColor = Color.OrangeRed;
                                MessageView1.Icon = "\ue827";
                                MessageView1.MessageText = "خطا در بروز رسانی اطلاعات !!!";
                            }
                        }
                        this.Loadingview.IsVisible = false;
                        MessageView1.IsVisible = true;
                    }
                }
            }
            catch
            {
                this.Loadingview.IsVisible = false;
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.Icon = "\ue827";
                MessageView1.MessageText = "خطا در بروز رسانی اطلاعات !!!";
                MessageView1.IsVisible = true;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // While the status overlay is visible, returning true consumes the back press so it
            // only closes the overlay.
            if (MessageView1.IsVisible)
            {
                MessageView1.IsVisible = false;
                return true;
            }
            base.OnBackButtonPressed();
            return false;
        }

        private void MenuItem_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // Replaces the application's root page instead of navigating back, which discards
                // this page.
                Application.Current.MainPage = new MainPage();
            }
            catch (Exception)
            {
            }
        }
    }
}
