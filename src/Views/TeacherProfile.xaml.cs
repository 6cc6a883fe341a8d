using System;
using AcademyMobileApp.Models;
using AcademyWebService.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    /// <summary>
    /// The teacher's own record from the service; the edited fields are saved back whole.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeacherProfile : ContentPage
    {
        ITeacherService _teacherService = new TeacherService();
        TbTeacher _teacher;
        int _tId;

        public TeacherProfile(int tId)
        {
            InitializeComponent();
            _tId = tId;
            GetData();
        }

        async void GetData()
        {
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    ShowMessage("اتصال به اینترنت وجود ندارد !!!", "\uF1EB", Color.OrangeRed);
                    return;
                }
                Loadingview.IsVisible = true;
                _teacher = await _teacherService.GetTeacher(_tId);
                Loadingview.IsVisible = false;
                txtName.Text = _teacher.tName;
                txtFamily.Text = _teacher.tFamily;
                txtMob.Text = _teacher.tMob;
                txtEmail.Text = _teacher.tEmail;
                txtAddress.Text = _teacher.tAddress;
            }
            catch
            {
                Loadingview.IsVisible = false;
                ShowMessage("خطا در دریافت اطلاعات", "\uE80B", Color.Red);
            }
        }

        private async void BtnSave_OnClicked(object sender, EventArgs e)
        {
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    ShowMessage("اتصال به اینترنت وجود ندارد !!!", "\uF1EB", Color.OrangeRed);
                    return;
                }
                if (_teacher == null || String.IsNullOrWhiteSpace(txtName.Text) || String.IsNullOrWhiteSpace(txtFamily.Text))
                {
                    ShowMessage("نام و نام خانوادگی را وارد کنید", "\uE80B", Color.Red);
                    return;
                }
                _teacher.tName = txtName.Text;
                _teacher.tFamily = txtFamily.Text;
                _teacher.tMob = txtMob.Text;
                _teacher.tEmail = txtEmail.Text;
                _teacher.tAddress = txtAddress.Text;
                Loadingview.IsVisible = true;
                await _teacherService.UpdateTeacher(_tId, _teacher);
                Loadingview.IsVisible = false;
                ShowMessage("اطلاعات با موفقیت ذخیره شد", "\uE80E", Color.Green);
            }
            catch
            {
                Loadingview.IsVisible = false;
                ShowMessage("خطا در ذخیره اطلاعات", "\uE80B", Color.Red);
            }
        }

        void ShowMessage(string text, string icon, Color color)
        {
            MessageView1.MessageText = text;
            MessageView1.Icon = icon;
            MessageView1.IconColor = color;
            MessageView1.IsVisible = true;
        }
    }
}
