/*
 * Loads a payment page for a registration and amount into a web view, then reads a result field
 * from each loaded page to choose between the success and failure callbacks before closing itself.
 * When there is no connection at construction, it shows an offline message and never sets the web
 * view source.
 */
using AcademyMobileApp.Models;
using Plugin.Connectivity;
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentPage : ContentPage
    {
        public PaymentPage(int regId,int amount, Action successAction = null, Action unSuccessAction = null)
        {
            InitializeComponent();
            btnLogo.IconImageSource = Helpers.Settings.Logo;
            _successAction = successAction;
            _unSuccessAction = unSuccessAction;
            if (!CrossConnectivity.Current.IsConnected)
            {
                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                MessageView1.Icon = "\uf1eb";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
                return;
            }
            // For regId 5 and amount 1000 this yields the domain followed by
            // "/api/Payment?regId=5&Amount=1000".
            PaymentWebView.Source = StaticValue.WebServiceDomain+"/api/Payment?regId="+regId+"&Amount="+amount;
        }

        private void MenuItem_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // Replaces the app's root page rather than popping this one; any exception is
                // swallowed.
                Application.Current.MainPage = new MainPage();
            }
            catch
            {
            }
        }

        private System.Action _successAction;
        private System.Action _unSuccessAction;

        private void PaymentWebView_OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Runs after every navigation in the web view, so it checks each page that loads.
                string result = await PaymentWebView.EvaluateJavaScriptAsync(@"document.getElementById('txtPayResult').value;");
                
                // A null result leaves the page open.
                if (result != null)
                {
                    // Any other non-null value counts as failure.
                    if (result=="Ok")
                    {
                        _successAction?.Invoke();
                        Navigation.PopAsync();

                    }
                    else
                    {
                        _unSuccessAction?.Invoke();
                        Navigation.PopAsync();
                    }
                }
            });
        }
    }
}
