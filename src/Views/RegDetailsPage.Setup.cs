using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using Plugin.Connectivity;
using System;
using System.Net.Http;
using TEditor;
using TEditor.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    public partial class RegDetailsPage : ContentPage
    {
        ShortRegInfo _shortRegInfo;
        Action _callback;
        ICourseService _courseService = new CourseService();
        IStudentService _studentService = new StudentService();
        INomreService _nomreService = new NomreService();
        /// <summary>
        /// Outcome of the last payment for the next BindData: 1 paid, 2 not paid.
        /// </summary>
        int pay = 0;

        /// <summary>
        /// A null shortRegInfo is allowed only while Settings.PaymentResult holds a registration
        /// to reload; callback runs after the registration is cancelled or paid.
        /// </summary>
        public RegDetailsPage(ShortRegInfo shortRegInfo, Action callback)
        {
            InitializeComponent();
            _shortRegInfo = shortRegInfo;
            _callback = callback;

            HozoroghiabListview1.ItemTemplate = new DataTemplate(new AttendanceCellTemplate().LoadDataTemplate);
            btnReg.ButtonAction = postRegCourse;
            btnDelete.ButtonAction = deleteReg;
            btnPay.ButtonAction = paymentAsync;
            btnNomre.ButtonAction = getNomre;
            btnHozorGhiab.ButtonAction = LoadHozoroghiab;
            btnArt.ButtonAction = CourseArts;
            btnOnlineLink.Clicked += (s, e) => Catalog();

            BindData();
        }

        /// <summary>
        /// Reloads the registration a payment came back for and binds it; the payment result is
        /// cleared first so the page is not opened for it again.
        /// </summary>
        private async void RefPage(int rId)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                MessageView1.Icon = "\xf1eb";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
                return;
            }
            Settings.PaymentResult = string.Empty;

            try
            {
                Loadingview.IsVisible = true;
                ShortRegInfo shortRegInfo = await _studentService.GetReg(rId);
                Loadingview.IsVisible = false;

                if (shortRegInfo != null)
                {
                    _shortRegInfo = shortRegInfo;
                    pay = _shortRegInfo.RShDar != 0 ? 1 : 2;
                    BindData();
                }
            }
            catch
            {
                Loadingview.IsVisible = false;
            }
        }
    }
}
