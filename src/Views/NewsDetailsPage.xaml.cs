/*
 * Shows the full text of one news item. The constructor stores the summary and sets the logo. If
 * there is no connection, it shows a message and stops. Otherwise it binds the summary and starts
 * GetData, which fetches the details by id and loads the decoded HTML into a right-to-left styled
 * web view.
 */
using System;
using Xamarin.Forms;
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using Xamarin.Essentials;
using AcademyMobileApp.Services.Interfaces;
using Plugin.Connectivity;

namespace AcademyMobileApp.Views
{
	public partial class NewsDetailsPage : ContentPage
	{
	    private NewsShortInfo _news = new NewsShortInfo();
	    private INewsService _newsService;
		public NewsDetailsPage (NewsShortInfo news)
		{
		    _newsService = new NewsService();
		    _news = news;
			InitializeComponent ();
			btnLogo.IconImageSource = Settings.Logo;

			// Returning here skips both the binding and GetData, so an offline page stays empty
			// apart from the message.
			if (!CrossConnectivity.Current.IsConnected)
			{
			    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
			    MessageView1.Icon = "\uf1eb";
			    MessageView1.IconColor = Color.OrangeRed;
			    MessageView1.IsVisible = true;
			    return;
			}

            this.BindingContext = news;
            GetData();
		}

	    /// <summary>
	    /// This is async void so the constructor can start it without awaiting, and that is why
	    /// every failure is caught inside.
	    /// </summary>
	    private async void GetData()
	    {
	        try
	        {
                Loadingview.IsVisible = true;
	            var item = await _newsService.GetNewsDetails(_news.NewsId);
                // A null result only hides the loading view and leaves the web view blank, with no
                // message.
                if(item != null)
                {
                    HtmlWebViewSource webViewSource = new HtmlWebViewSource();
                    // NewsText is HTML-decoded so that entities become real markup before it is
                    // wrapped in the page.
                    webViewSource.Html =
                        "<!DOCTYPE html><html><head><style type=\"text/css\">@font-face {font-family:IRANSans;src: url('Fonts/IRANSansMobile.ttf')}body{font-family:IRANSans;font-size: 15px;direction: rtl;text-align:justify;}</style></head><body>" +
                        System.Web.HttpUtility.HtmlDecode(item.NewsText) + "</body></html>";
                    NewsWebView.Source = webViewSource;
                }
                Loadingview.IsVisible = false;
            }
	        catch
	        {
	            Loadingview.IsVisible = false;
	            MessageView1.MessageText = "خطا در واکشی اطلاعات !!!";
	            MessageView1.Icon = "\uE827";
	            MessageView1.IconColor = Color.OrangeRed;
	            MessageView1.IsVisible = true;
            }
	        
	    }
		private void MenuItem_OnClicked(object sender, EventArgs e)
		{
			try
			{
				// Any failure while replacing the main page is ignored.
				Xamarin.Forms.Application.Current.MainPage = new MainPage();
			}
			catch 
			{
			}
		}
	}
}
