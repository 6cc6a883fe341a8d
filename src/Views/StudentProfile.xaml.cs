using System;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    /// <summary>
    /// The student's own record from the service; the edited fields are saved back whole.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentProfile : ContentPage
    {
        IStudentService _studentService = new StudentService();
        TbStudent _student;
        int _sId;

        public StudentProfile(int sId)
        {
            InitializeComponent();
            _sId = sId;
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
                _student = await _studentService.GetStudent(_sId);
                Loadingview.IsVisible = false;
                txtName.Text = _student.sName;
                txtFamily.Text = _student.sFamily;
                txtMob.Text = _student.sMob;
                txtEmail.Text = _student.sEmail;
                txtAddress.Text = _student.sAddress;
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
                if (_student == null || String.IsNullOrWhiteSpace(txtName.Text) || String.IsNullOrWhiteSpace(txtFamily.Text))
                {
                    ShowMessage("نام و نام خانوادگی را وارد کنید", "\uE80B", Color.Red);
                    return;
                }
                _student.sName = txtName.Text;
                _student.sFamily = txtFamily.Text;
                _student.sMob = txtMob.Text;
                _student.sEmail = txtEmail.Text;
                _student.sAddress = txtAddress.Text;
                Loadingview.IsVisible = true;
                await _studentService.UpdateStudent(_sId, _student);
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
