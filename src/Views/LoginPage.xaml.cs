/*
 * Runs sign-in for two account kinds chosen by a pair of switches that are kept opposite to each
 * other. The constructor sets the thread culture, the logo and the starting switch state, and
 * makes the create-account label open registration when tapped. On login, connectivity and empty
 * fields are checked first. Then the student or teacher service is called. A non-null result is
 * copied into Settings and MainPage becomes the app root; otherwise a message is shown. Back
 * presses close the on-page message or loading views before default handling applies.
 */
using System;
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Each page builds its own service objects. The student one is used only while
        /// StudentSwitch is on, and the teacher one otherwise.
        /// </summary>
        private IStudentService _studentService = new StudentService();
        private ITeacherService _teacherService = new TeacherService();

        /// <summary>
        /// The login type defaults to Student. The culture is set to fa-IR on the current thread
        /// before InitializeComponent, so culture-sensitive formatting on this thread afterwards
        /// uses it.
        /// </summary>
        public LoginPage(LoginType loginType = LoginType.Student)
        {
            System.Globalization.CultureInfo customCulture = new System.Globalization.CultureInfo("fa-IR");
            System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;

            InitializeComponent();
            btnLogo.IconImageSource = Settings.Logo;
            // Exactly one switch ends up on. That state is what BtnLogin_OnClicked reads to choose
            // the service and the LoginType sent.
            if (loginType == LoginType.Student)
            {
                StudentSwitch.IsToggled = true;
                TeacherSwitch.IsToggled = false;
            }
            else
            {
                StudentSwitch.IsToggled = false;
                TeacherSwitch.IsToggled = true;
            }
            tap();
        }

        /// <summary>
        /// Each check returns early with its own message, in this order: no connection, then an
        /// empty user name or password. Only after both pass is a service called.
        /// </summary>
        private async void BtnLogin_OnClicked(object sender, EventArgs e)
        {
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uF1EB";
                    MessageView1.IconColor=Color.OrangeRed;
                    MessageView1.IsVisible = true;
                    return;
                }
                if (string.IsNullOrEmpty(txtLUserName.Text) || string.IsNullOrEmpty(txtLPass.Text))
                {
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.Icon = "\uE827";
                    MessageView1.MessageText = "اطلاعات را کامل وارد کنید!!!";
                    MessageView1.IsVisible = true;
                    return;
                }
                // A failed student login shows the in-page MessageView1. A failed teacher login
                // further down uses a modal DisplayAlert instead.
                if (StudentSwitch.IsToggled)
                {
                    Loadingview.IsVisible = true;
                    // The password is passed through Utility.HashString before it is sent,
                    // never as typed.
                    var result = await _studentService.GetLogin(txtLUserName.Text, Utility.HashString(txtLPass.Text),(int)LoginType.Student);
                    Loadingview.IsVisible = false;
                    // A null result counts as rejected credentials, and any non-null result counts
                    // as success. Replacing Application.Current.MainPage discards this page's
                    // navigation stack, so Back cannot return to the login screen.
                    if (result != null)
                    {
                        Settings.Name = result.Name;
                        Settings.UserName = result.UserName;
                        Settings.Password = result.Password;
                        Settings.AccessToken = result.Token;
                        Settings.Pic = result.Pic;
                        Settings.Id = result.Id;
                        Settings.LoginType = (int)LoginType.Student;
                        Settings.isLogin = true;
                        Application.Current.MainPage = new MainPage();
                        return;
                    }
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.Icon = "\uE827";
                    MessageView1.MessageText = "نام کاربری یا رمز ورود اشتباه می باشد !!!";
                    MessageView1.IsVisible = true;
                }
                else
                {
                    Loadingview.IsVisible = true;
                    var result =
                        await _teacherService.GetLogin(txtLUserName.Text, Utility.HashString(txtLPass.Text),(int)LoginType.Teacher);
                    Loadingview.IsVisible = false;
                    if (result != null)
                    {
                        Settings.Name = result.Name;
                        Settings.UserName = result.UserName;
                        Settings.Password = result.Password;
                        Settings.AccessToken = result.Token;
                        Settings.Pic = result.Pic;
                        Settings.Id = result.Id;
                        Settings.LoginType = (int)LoginType.Teacher;
                        Settings.isLogin = true;
                        Application.Current.MainPage = new MainPage();
                        return;
                    }

                    await DisplayAlert("خطا", "نام کاربری یا رمز ورود اشتباه می باشد !!!",
                        "بستن");
                }
            }
            catch (Exception)
            {
                Loadingview.IsVisible = false;
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.Icon = "\uE827";
                MessageView1.MessageText = "خطایی در برنامه رخ داده است !!!";
                MessageView1.IsVisible = true;
            }

        }

        /// <summary>
        /// This handler and TeacherSwitch_OnToggled mirror each other: each one sets the other
        /// switch to the opposite value. When the second handler fires, it writes back the value
        /// the first switch already holds, so no further change occurs and the back-and-forth
        /// stops.
        /// </summary>
        private void StudentSwitch_OnToggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                TeacherSwitch.IsToggled = false;
            }
            else
            {
                TeacherSwitch.IsToggled = true;
            }
        }

        private void tap()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += async (s, e) =>
            {
                try
                {
                    // Pushes RegAccountPage only when the helper does not report it as already on
                    // top, so repeated taps do not stack duplicate registration pages.
                    if (Utility.PageTypeIsAlreadyAtTopOfStack(this, typeof(RegAccountPage)) != true)
                        await Navigation.PushAsync(new RegAccountPage());
                }
                catch (Exception)
                {
                }
            };
            CreateAccountLb.GestureRecognizers.Add(tap);
        }

        private void TeacherSwitch_OnToggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                StudentSwitch.IsToggled = false;
            }
            else
            {
                StudentSwitch.IsToggled = true;
            }
        }

        private void NetworkErrorBtn_OnClicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returning true consumes the back press. Each press closes one view: MessageView1 first,
        /// then Loadingview. Only when neither is visible does the press go to the default
        /// handling.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (MessageView1.IsVisible)
            {
                MessageView1.IsVisible = false;
                return true;
            }

            if (Loadingview.IsVisible)
            {
                Loadingview.IsVisible = false;
                return true;
            }

            base.OnBackButtonPressed();
            return false;
        }

        private void MenuItem_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // Opens MainPage without any login or change to Settings. Any exception thrown
                // while building it is ignored.
                Application.Current.MainPage = new MainPage();
            }
            catch
            {
            }


        }
    }
}
