/*
 * Handles the actions on a course registration details page: loading grades, registering the
 * student, deleting the registration, starting payment, and opening related pages or links.
 * `_shortRegInfo` is the current registration record shared by all of them. `postRegCourse` and
 * `SabtOnlineCompleted` replace it with the server's copy and call `BindData` to redraw.
 * `MessageView1` is the common feedback banner, and `Loadingview` is shown around each service
 * call. Most handlers check connectivity before any network call, and every network call sits in a
 * try that reports failure locally instead of letting it escape the `async void` method.
 */
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using Plugin.Connectivity;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    public partial class RegDetailsPage : ContentPage
    {

        /// <summary>
        /// Loads the grades for the current registration id, then switches the page between the
        /// grade list and its empty placeholder.
        /// </summary>
        private async void getNomre()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                MessageView1.Icon = "\xf1eb";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
                return;
            }

            try
            {

                // The list is shown and the placeholder hidden before loading, so a repeat call
                // starts from the list state; the count check below reverses this when nothing
                // comes back.
                NomreListview1.IsVisible = true;
                emptynomreLayout.IsVisible = false;
                Loadingview.IsVisible = true;


                System.Collections.Generic.List<TbRegNomre> _nomre = await _nomreService.GetAllNomre(_shortRegInfo.RId);

                Loadingview.IsVisible = false;

                // A null reply throws in this loop and lands in the catch.
                foreach (var nomre in _nomre)
                {
                    // Copies the type name onto each grade so the list template can bind to a flat
                    // property; a grade with no NomreType gets no title.
                    nomre.NomreTitle = nomre.NomreType?.NName;
                }

                NomreListview1.ItemsSource = _nomre;

                NomreView.IsVisible = true;

                // With zero grades returned, the list is hidden and the placeholder shown, while
                // `NomreView` stays visible from the step above.
                if(_nomre.Count == 0)
                {
                    NomreListview1.IsVisible = false;
                    emptynomreLayout.IsVisible = true;
                }

            }
            catch
            {
                // The loading indicator is cleared and the failure shown; the previous list state
                // stays on screen.
                Loadingview.IsVisible = false;
                MessageView1.MessageText = "خطا در واکشی اطلاعات !!!";
                MessageView1.Icon = "\xe827";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
            }

        }


        /// <summary>
        /// Registers the signed-in student for this course, or sends the user to login first.
        /// </summary>
        private async void postRegCourse()
        {

            if (!CrossConnectivity.Current.IsConnected)
            {
                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                MessageView1.Icon = "\xf1eb";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
                return;
            }
            // A zero `Id`, or a login that is not a student login, takes the login path. That path
            // never posts the registration, so the action must be repeated after signing in.
            if (Settings.Id == 0 || Settings.LoginType != (int)LoginType.Student)
            {
                // A `LoginPage` instance is built only to get its type, so a second login page is
                // not stacked on one already at the top.
                if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new LoginPage(LoginType.Student).GetType()))
                    await Navigation.PushAsync(new LoginPage(LoginType.Student));
                else
                    return;
            }
            else
            {
                // The student id from settings is stamped on the record so the server links the
                // registration to this student.
                _shortRegInfo.SId = Settings.Id;
                // The lock value is set on the outgoing record just before posting; a reply with a
                // registration id then replaces the whole local record.
                _shortRegInfo.Rlock = 5;

                try
                {
                    Loadingview.IsVisible = true;

                    ShortRegInfo shortRegInfo = await _studentService.PostRegCourse(_shortRegInfo);

                    Loadingview.IsVisible = false;

                    // A zero RId in the reply means the registration was not created, so no
                    // success message is shown and the page is left as it was. No reply at all
                    // throws here and is shown as a failure by the catch.
                    if(shortRegInfo.RId != 0)
                    {
                        _shortRegInfo = shortRegInfo;
                        MessageView1.Icon = "\xe80e";
                        MessageView1.IconColor = Color.Green;
                        MessageView1.MessageText = "ثبت نام در دوره با موفقیت انجام شد.";
                        // The page is redrawn from the returned record before the success banner
                        // is shown.
                        BindData();

                        MessageView1.IsVisible = true;
                    }
                }
                catch
                {
                    Loadingview.IsVisible = false;
                    MessageView1.Icon = "\xe827";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.MessageText = "ثبت نام در دوره با خطا مواجه شد !!!";
                    MessageView1.IsVisible = true;
                    return;
                }
            }


        }
        /// <summary>
        /// Asks for confirmation before anything else, so connectivity is only checked after the
        /// user answers yes.
        /// </summary>
        private async void deleteReg()
        {
            bool Res = await this.DisplayAlert("", "آیا از حذف این دوره مطمئن هستید؟", "بله", "خیر");

            if (Res)
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\xf1eb";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.IsVisible = true;
                    return;
                }

                try
                {
                    Loadingview.IsVisible = true;
                    // A false result and a thrown exception both end in the same failure banner.
                    bool result = await _studentService.DeleteReg(_shortRegInfo.RId);
                    Loadingview.IsVisible = false;
                    if (result)
                    {
                        // The caller's callback runs before the page is popped, so the previous
                        // page can refresh its list.
                        _callback?.Invoke();
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        MessageView1.Icon = "\xe827";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.MessageText = "حذف این دوره امکان پذیر نمی باشد.";
                        MessageView1.IsVisible = true;
                    }
                }
                catch
                {
                    Loadingview.IsVisible = false;
                    MessageView1.Icon = "\xe827";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.MessageText = "حذف این دوره امکان پذیر نمی باشد.";
                    MessageView1.IsVisible = true;
                    return;
                }
            }

        }


        /// <summary>
        /// Starts payment for this registration, but only when connected and the merchant gateway
        /// is enabled in settings.
        /// </summary>
        private async void paymentAsync()
        {

            if (!CrossConnectivity.Current.IsConnected)
            {
                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                MessageView1.Icon = "\xf1eb";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
                return;
            }
            if (!Settings.MerchantStatus)
            {
                MessageView1.MessageText = "درگاه پرداخت درحال حاضر غیرفعال است و پرداخت  به صورت نقدی انجام پذیر می باشد !!!";
                MessageView1.Icon = "\xe827";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
                return;
            }
            // `PaymentType` 2 hands payment to the browser with the id and amount in the query.
            // For example, `RId` 12 and `CShKol` 3500000 give
            // "/api/Payment?regId=12&Amount=3500000" after the domain. On this route no completion
            // callback is wired here.
            if (StaticValue.PaymentType == 2)
            {
                pay = 0;
                await Browser.OpenAsync(StaticValue.WebServiceDomain + "/api/Payment?regId=" + _shortRegInfo.RId + "&Amount=" + _shortRegInfo.CShKol);
            }
            else
            {
                // Any other type opens `PaymentPage` with the amount converted to `int`. Its
                // success callback refreshes this page through `SabtOnlineCompleted`, and its
                // second callback runs `PrintInvoice`.
                await Navigation.PushAsync(new PaymentPage(_shortRegInfo.RId, Convert.ToInt32(_shortRegInfo.CShKol), () => SabtOnlineCompleted(), () => PrintInvoice()));
            }

        }

        void PrintInvoice()
        {
            
        }
        
        /// <summary>
        /// Opens the course art items page for the registered course.
        /// </summary>
        private async void CourseArts()
        {
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\xf1eb";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.IsVisible = true;
                    return;
                }

                // A record without `CId` throws at `.Value`; the empty catch swallows it, so the
                // tap has no effect.
                await Navigation.PushAsync(new CourseArtItemsPage(_shortRegInfo.CId.Value));
            }
            catch
            { }
        }

        /// <summary>
        /// Opens the course link, preferring `cLink` over `MajaziLink`. When both are empty nothing
        /// happens.
        /// </summary>
        private async void Catalog()
        {
            try
            {
                if (!string.IsNullOrEmpty(_shortRegInfo.cLink) || !string.IsNullOrEmpty(_shortRegInfo.MajaziLink))
                {
                    if (!string.IsNullOrEmpty(_shortRegInfo.cLink))
                        _ = Browser.OpenAsync(new Uri(_shortRegInfo.cLink));
                    else
                        _ = Browser.OpenAsync(new Uri(_shortRegInfo.MajaziLink));
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Opens the grade entry page for this registration; there is no connectivity check on this
        /// path.
        /// </summary>
        private async void NomreView_OnTapped(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new RegisterNomrePage(_shortRegInfo.RId));
        }

        /// <summary>
        /// Runs after a successful in-app payment. The success banner is shown first, and then the
        /// registration is re-fetched so the page reflects the new payment state.
        /// </summary>
        private async void SabtOnlineCompleted()
        {
            MessageView1.MessageText = "پرداخت با موفقیت انجام شد";
            MessageView1.Icon = "\xe80e";
            MessageView1.IconColor = Color.Green;
            MessageView1.IsVisible = true;

            try
            {
                Loadingview.IsVisible = true;
                ShortRegInfo shortRegInfo = await _studentService.GetReg(_shortRegInfo.RId);

                // A null reply keeps the old record and skips the redraw, but the caller is still
                // notified.
                if (shortRegInfo != null)
                {
                    _shortRegInfo = shortRegInfo;
                    BindData();
                }
                Loadingview.IsVisible = false;
                
                _callback?.Invoke();
            }
            catch
            {
                Loadingview.IsVisible = false;
                return;
            }

        }

    }
}
