/*
 * Loads the about content into this page when it is constructed, as long as the device reports a
 * network connection. It calls the about service, shows the returned title, and wraps the decoded
 * HTML text in a styled document for the web view. The loading view is shown only while the
 * request runs, and any failure closes the page.
 */
using System;
using System.ComponentModel;
using System.Net.Http;
using AcademyMobileApp.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Services.Interfaces;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace AcademyMobileApp.Views
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [DesignTimeVisible(false)]
    public partial class AboutPage : ContentPage
    {
        IAboutService _aboutService = new AboutService();
        public AboutPage()
        {
            InitializeComponent();
            // GetData is async void, so the constructor returns before loading finishes;
            // exceptions are caught inside it.
            GetData();
        }
        async void GetData()
        {
            try
            {
                // When offline, only the message view is shown and the service is never called.
                if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uF1EB";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.IsVisible = true;
                    return;
                }
                Loadingview.IsVisible = true;
                var res = await _aboutService.Get();
                // A null result leaves the title and web view unchanged, but the loading view is
                // still hidden.
                if (res != null)
                {
                    lblTitle.Text = res.AboutTitle;
                    HtmlWebViewSource html = new HtmlWebViewSource();
                    // The font is loaded by a relative path, and the body text is justified.
                    html.Html = @"<!DOCTYPE html><html><head><style type=""text/css"">@font-face " +
                                 "{font-family:IRANSans;" +
                                 "src: url('Fonts/IRANSansMobile.ttf')}" +
                                 "body{font-family:IRANSans;font-size: medium;text-align:justify;}</style></head>" +
                                 "<body>" +
                                 System.Web.HttpUtility.HtmlDecode(res.AboutText) +
                                 "</body></html>";
                    AboutWebView.Source = html;
                }
                Loadingview.IsVisible = false;
            }
            catch
            {
                Loadingview.IsVisible = false;
                // PopAsync is not awaited, so the page is removed after this method returns.
                Navigation.PopAsync();
            }
        }

        private void MenuItem_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // This replaces the whole root page, discarding the current navigation stack, and
                // any error is swallowed.
                Application.Current.MainPage = new MainPage();
            }
            catch
            {
                // ignored
            }
        }
    }
}
