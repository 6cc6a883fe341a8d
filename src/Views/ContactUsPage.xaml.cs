/*
 * Backs a contact page. The constructor starts an unawaited load of contact details from
 * IContactUsService into _contactWays, and four tap handlers read that field to dial a phone
 * number, compose an email, or open the Telegram and Instagram links in the browser. The send
 * button checks connectivity, required fields and email format, then posts a TbContactUs through
 * the same service and reports each outcome through MessageView1. The back button first dismisses
 * a visible message before allowing normal navigation, and a menu item replaces the app's root
 * page with MainPage.
 */
using System;
using System.Collections.Generic;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using AcademyMobileApp.ViewModels;
using AcademyMobileApp.Views.UserControl;
using Plugin.Connectivity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsPage : ContentPage
    {

        /// <summary>
        /// Stays null until SetPage's load completes, and stays null for good if that load throws.
        /// Every tap handler checks for null, so taps before then do nothing.
        /// </summary>
        ContactWays _contactWays;
        IContactUsService _contactUsService = new ContactUsService();
        public ContactUsPage()
        {
            InitializeComponent();
             btnLogo.IconImageSource = Helpers.Settings.Logo;
            
            // Not awaited, so the constructor returns before contact details arrive and the
            // handlers wired by tap() may briefly see a null _contactWays.
            SetPage();

            tap();
          

        }

        /// <summary>
        /// Declared async void so the constructor can start it. Any exception from GetContactWays
        /// is swallowed, leaving _contactWays null.
        /// </summary>
        private async void SetPage()
        {
            try
            {

                _contactWays =await _contactUsService.GetContactWays();

            }
            catch
            {

            }
        }

        /// <summary>
        /// Attaches one TapGestureRecognizer to each of the four contact buttons. Each handler
        /// reads _contactWays when tapped rather than when wired, so a load that finishes later is
        /// still picked up.
        /// </summary>
        private void tap()
        {

            var tapGestureRecognizer = new TapGestureRecognizer();

            tapGestureRecognizer.Tapped += async (s, e) =>
            {

                try
                {
                    // An empty or missing phone value skips the dialer entirely instead of opening
                    // it with nothing to call.
                    if (_contactWays != null && !String.IsNullOrEmpty(_contactWays.Tell))
                    {
                        // Any exception the dialer throws is swallowed by the catch below, so a
                        // failure to dial is silent.
                        PhoneDialer.Open(_contactWays.Tell);
                    }
                }
               
#pragma warning disable CS0168 // The variable 'ex' is declared but never used
                catch (Exception ex)
#pragma warning restore CS0168 // The variable 'ex' is declared but never used
                {

                }
                   
              

            };
          

            btnCall.GestureRecognizers.Add(tapGestureRecognizer);


            var tapGestureRecognizer2 = new TapGestureRecognizer();

            tapGestureRecognizer2.Tapped += async (s, e) =>
            {
               
                List<string> toEmail = new List<string>();
                try
                {
                    if (_contactWays != null && !String.IsNullOrEmpty(_contactWays.Email))
                    {
                        toEmail.Add(_contactWays.Email);

                        // The recipient list holds only the one configured address. The subject is
                        // fixed and the body is left empty for the user to write.
                        var message = new EmailMessage
                        {
                            Subject = "درخواست",
                            Body = "",
                            To = toEmail

                        };
                        await Email.ComposeAsync(message);
                    }
                }
                catch (Exception ex)
                {
 
                }
              
            };
            btnEmail.GestureRecognizers.Add(tapGestureRecognizer2);



            var tapGestureRecognizer3 = new TapGestureRecognizer();

            tapGestureRecognizer3.Tapped += async (s, e) =>
            {
                try
                {
                    if (_contactWays != null && !String.IsNullOrEmpty(_contactWays.Telegram))
                    {
                        
                        // The stored value is handed straight to the browser, so it has to be an
                        // absolute URL. A malformed value throws and is swallowed below.
                        await Browser.OpenAsync(_contactWays.Telegram);
                    }
                }
                catch (Exception ex)
                {

                }
              
              

            };
            btnTelegram.GestureRecognizers.Add(tapGestureRecognizer3);

            var tapGestureRecognizer4 = new TapGestureRecognizer();

            tapGestureRecognizer4.Tapped += async (s, e) =>
            {
                try
                {
                    if (_contactWays != null && !String.IsNullOrEmpty(_contactWays.Instagram))
                    {
                        await Browser.OpenAsync(_contactWays.Instagram);
                    }
                }
                catch (Exception ex)
                {
                }
               


            };
            btnInstagram.GestureRecognizers.Add(tapGestureRecognizer4);
        }

        private async void BtnSend_OnClicked(object sender, EventArgs e)
        {
            // Checked first, so no field validation messages appear while the device is offline.
            if (!CrossConnectivity.Current.IsConnected)
            {
                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                MessageView1.Icon = "\uf1eb"; // no internet
                MessageView1.IconColor = Color.OrangeRed;
                this.MessageView1.IsVisible = true;

                return;
            }
            var tbContactUs = new TbContactUs();
            // All three fields are required. Whitespace-only text still passes, because
            // IsNullOrEmpty does not trim.
            if (string.IsNullOrEmpty(txtName.Text) || string.IsNullOrEmpty(txtEmail.Text) || string.IsNullOrEmpty(txtdesc.Text))
            {
                this.MessageView1.IconColor = Color.OrangeRed;
                this.MessageView1.Icon = "\ue827"; // خطا
                this.MessageView1.MessageText = "اطلاعات را کامل وارد کنید!!!";
                this.MessageView1.IsVisible = true;
                return ;
            }

            // The cleaned value is written back into the text box before validation, so the user
            // sees exactly what gets checked and sent.
            txtEmail.Text = Helpers.ReplaceCharacter.Replace(txtEmail.Text);
            if (!Helpers.Email.ValidateEmail(txtEmail.Text))
            {
                this.MessageView1.IconColor = Color.OrangeRed;
                this.MessageView1.Icon = "\ue827"; // خطا
                this.MessageView1.MessageText = "ایمیل وارد شده معتبر نمی باشد!!!";
                this.MessageView1.IsVisible = true;
                return;
            }

            tbContactUs.ConName = txtName.Text;
            tbContactUs.ConEmail = txtEmail.Text;
            tbContactUs.ConText = txtdesc.Text;
            tbContactUs.ConTypeId = 0; // درخواست
            try
            {
                // The loading overlay is hidden both after the await and in the catch, so it does
                // not stay up once Send returns or throws.
                Loadingview.IsVisible = true; 
                var result = await _contactUsService.Send(tbContactUs);
                Loadingview.IsVisible = false;
                if (result)
                {
                    this.MessageView1.IconColor = Color.Green;
                    this.MessageView1.Icon = "\ue80e"; // درستی
                    this.MessageView1.MessageText = "درخواست شما با موفقیت ارسال شد.";
                    
                }
                else
                {
                    this.MessageView1.IconColor = Color.OrangeRed;
                    this.MessageView1.Icon = "\ue827"; // خطا
                    this.MessageView1.MessageText = "خطا در ارسال درخواست !!!";
                    
                }
                // Shown for both a true and a false result. When Send throws, the catch hides the
                // overlay and shows the same error.
                this.MessageView1.IsVisible = true;
            }
#pragma warning disable CS0168 // The variable 'ex' is declared but never used
            catch (Exception ex)
#pragma warning restore CS0168 // The variable 'ex' is declared but never used
            {
                Loadingview.IsVisible = false;
                this.MessageView1.IconColor = Color.OrangeRed;
                this.MessageView1.Icon = "\ue827"; // خطا
                this.MessageView1.MessageText = "خطا در ارسال درخواست !!!";
                this.MessageView1.IsVisible = true;
            }


        }
     
        /// <summary>
        /// Returning true consumes the back press, so the first press only dismisses a visible
        /// message. Returning false lets the platform perform its normal back navigation.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (this.MessageView1.IsVisible)
            {
                this.MessageView1.IsVisible = false;
                return true;
            }
            else
            {
                base.OnBackButtonPressed();
                return false;
            }
        }

        private void MenuItem_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // Replaces the whole root page rather than pushing onto a navigation stack, so
                // this page is discarded. Any exception is ignored.
                Xamarin.Forms.Application.Current.MainPage = new MainPage();
            }
            catch
            {
            }
        }
    }
}
