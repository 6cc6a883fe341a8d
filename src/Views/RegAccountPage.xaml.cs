/*
 * Runs the registration screen. The button handler checks the entries in a fixed order and posts
 * the new student through the student service. If the server answers "Ok", it logs in with the
 * same user name and hashed password, stores the session in Settings and replaces the app's root
 * page. MessageView1 and Loadingview are overlays shared by the handler and by back-button
 * handling, which closes them before allowing normal back navigation.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AcademyMobileApp.Services;
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services.Interfaces;
using Plugin.Connectivity;
using Application = Xamarin.Forms.Application;

namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegAccountPage : ContentPage
    {
        public RegAccountPage()
        {
            InitializeComponent();
            // btnLogo is created by InitializeComponent from the XAML, so this assignment has to
            // come after that call.
            btnLogo.IconImageSource = Settings.Logo;
        }

        /// <summary>
        /// One service instance per page serves both calls in the register flow, the registration
        /// post and the automatic login.
        /// </summary>
        private readonly IStudentService _studentService = new StudentService();

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure: empty fields,
        /// connection, e-mail, national code, mobile, repeated password. Each failure shows
        /// MessageView1 and returns before any server call. A failed request (any other answer,
        /// or an exception in either await) hides Loadingview and shows which step failed.
        /// </summary>
        private async void BtnReg_OnClicked(object sender, EventArgs e)
        {
            // Filled only after every check has passed, so an early return leaves it unused.
            var tbStudent = new TbStudent();
            // Kept outside the try so the catch can tell a failed registration from a failed
            // automatic login after "Ok".
            string registerResult = null;

            try
            {
                // A false result means CheckTextBox has already marked the first empty field red
                // and focused it; no message overlay is shown for that case.
                if (CheckTextBox())
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uF1EB";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                        return;
                    }

                    // The normalized text is written back into the entry before validation, so the
                    // user sees the same value that is checked and later sent.
                    txtEmail.Text = ReplaceCharacter.Replace(txtEmail.Text);
                    if (!Email.ValidateEmail(txtEmail.Text))
                    {
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.Icon = "\uE827";
                        MessageView1.MessageText = "ایمیل وارد شده معتبر نمی باشد!!!";
                        MessageView1.IsVisible = true;
                        return;
                    }

                    // Only the length is checked here, not the characters: a 9-character entry
                    // fails, and any 10 characters pass. Text cannot be null at this point because
                    // CheckTextBox rejected null or empty values.
                    if (txtCodeMeli.Text.Length != 10)
                    {
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.Icon = "\uE827";
                        MessageView1.MessageText = "کد ملی باید 10 رقمی باشد";
                        MessageView1.IsVisible = true;
                        return;
                    }

                    // Example: "01234567890" passes (11 characters, first is '0'), while
                    // "1234567890" fails on length. The length test comes first and ||
                    // short-circuits, so indexing [0] only runs on an 11-character string.
                    if (txtMobile.Text.Length != 11 || txtMobile.Text.ToCharArray()[0] != '0')
                    {
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.Icon = "\uE827";
                        MessageView1.MessageText = "شماره همراه باید 11 رقمی باشد و با صفر شروع شود";
                        MessageView1.IsVisible = true;
                        return;
                    }

                    tbStudent.sName = txtName.Text;
                    tbStudent.sFamily = txtFamily.Text;
                    tbStudent.sMob = txtMobile.Text;
                    tbStudent.sEmail = txtEmail.Text;
                    tbStudent.sUserName = txtUserName.Text;
                    tbStudent.sCodeMeli = txtCodeMeli.Text;

                    // Equals is ordinal and case-sensitive, so "Abc" and "abc" do not match. Only
                    // the hashed form is stored in tbStudent.
                    if (txtPass.Text.Equals(txtRepPass.Text))
                        tbStudent.sPassWord = Utility.HashString(txtPass.Text);
                    else
                    {
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.Icon = "\uE827";
                        MessageView1.MessageText = "رمز عبور با تکرار آن برابر نیست!!!";
                        MessageView1.IsVisible = true;
                        return;
                    }

                    // Shown before the await so the overlay covers the whole request.
                    Loadingview.IsVisible = true;
                    // "EC", "EU" and "Ok" are the server's answers; any other text (e.g. the body
                    // of a server error) is shown as a failed registration.
                    registerResult = await _studentService.PostRegStudent(tbStudent);
                    switch (registerResult)
                    {
                        case "EC":
                            MessageView1.IconColor = Color.OrangeRed;
                            MessageView1.Icon = "\uE827";
                            MessageView1.MessageText = "کد ملی وارد شده قبلا در سیستم ثبت شده است!!!";
                            Loadingview.IsVisible = false;
                            MessageView1.IsVisible = true;
                            break;
                        case "EU":
                            MessageView1.IconColor = Color.OrangeRed;
                            MessageView1.Icon = "\uE827";
                            MessageView1.MessageText = "نام کاربری وارد شده قبلا در سیستم ثبت شده است!!!";
                            Loadingview.IsVisible = false;
                            MessageView1.IsVisible = true;
                            break;
                        case "Ok":


                            Loadingview.IsVisible = true;
                            // Uses the hashed password held in tbStudent, the same value just
                            // registered, so the login matches what the server stored.
                            var result = await _studentService.GetLogin(tbStudent.sUserName, tbStudent.sPassWord, 1);

                            Loadingview.IsVisible = false;
                            if (result != null)
                            {
                                // The login result is copied field by field into Settings, and the
                                // login type is fixed to student because this page only registers
                                // students.
                                Settings.Name = result.Name;
                                Settings.UserName = result.UserName;
                                Settings.Password = result.Password;
                                Settings.AccessToken = result.Token;
                                Settings.Pic = result.Pic;
                                Settings.Id = result.Id;
                                Settings.LoginType = (int)LoginType.Student;
                                Settings.isLogin = true;
                                // Replacing MainPage drops this page; ClearForm below still runs on
                                // the detached page.
                                Application.Current.MainPage = new MainPage();
                            }
                            else
                            {
                                MessageView1.IconColor = Color.OrangeRed;
                                MessageView1.Icon = "\uE827";
                                MessageView1.MessageText =
                                    "ورود به صورت خودکار با خطا مواجه شده !!!\nاز قسمت ورود کاربر وارد برنامه شوید";
                                MessageView1.IsVisible = true;
                            }


                            // Runs whether or not the automatic login succeeded, so a later visit
                            // to this page starts with empty entries.
                            ClearForm();
                            break;
                        default:
                            MessageView1.IconColor = Color.OrangeRed;
                            MessageView1.Icon = "\uE827";
                            MessageView1.MessageText = "ثبت نام با خطا مواجه شد !!!";
                            MessageView1.IsVisible = true;
                            break;
                    }

                    // Covers the EC, EU and other cases; the Ok branch has already hidden
                    // Loadingview.
                    Loadingview.IsVisible = false;

                    tbStudent = null;
                }
            }
            catch
            {
                // Reached from either await. Hiding the loading overlay first keeps it from
                // staying over the error message.
                Loadingview.IsVisible = false;
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.Icon = "\uE827";
                MessageView1.MessageText = registerResult == "Ok"
                    ? "ورود به صورت خودکار با خطا مواجه شده !!!\nاز قسمت ورود کاربر وارد برنامه شوید"
                    : "ثبت نام با خطا مواجه شد !!!";
                MessageView1.IsVisible = true;
            }
        }

        /// <summary>
        /// Checks the eight required entries in a fixed order and stops at the first one that is
        /// null or empty. Each field that passes has its frame reset to white, so a red mark from
        /// an earlier attempt clears once that field is filled. Example: name filled and family
        /// empty gives a white name frame, a red family frame and focus on family. The frames after
        /// family keep whatever color they already had.
        /// </summary>
        private bool CheckTextBox()
        {
            if (string.IsNullOrEmpty(txtName.Text))
            {
                txtNameFrame.BorderColor = Color.Red;
                txtName.Focus();
                return false;
            }

            txtNameFrame.BorderColor = Color.White;
            if (string.IsNullOrEmpty(txtFamily.Text))
            {
                txtFamilyFrame.BorderColor = Color.Red;
                txtFamily.Focus();
                return false;
            }

            txtFamilyFrame.BorderColor = Color.White;
            if (string.IsNullOrEmpty(txtEmail.Text))
            {
                txtEmailFrame.BorderColor = Color.Red;
                txtEmail.Focus();
                return false;
            }

            txtEmailFrame.BorderColor = Color.White;
            if (string.IsNullOrEmpty(txtCodeMeli.Text))
            {
                txtCodeMeliFrame.BorderColor = Color.Red;
                txtCodeMeli.Focus();
                return false;
            }

            txtCodeMeliFrame.BorderColor = Color.White;
            if (string.IsNullOrEmpty(txtMobile.Text))
            {
                txtMobileFrame.BorderColor = Color.Red;
                txtMobile.Focus();
                return false;
            }

            txtMobileFrame.BorderColor = Color.White;
            if (string.IsNullOrEmpty(txtUserName.Text))
            {
                txtUserNameFrame.BorderColor = Color.Red;
                txtUserName.Focus();
                return false;
            }

            txtUserNameFrame.BorderColor = Color.White;
            if (string.IsNullOrEmpty(txtPass.Text))
            {
                txtPassFrame.BorderColor = Color.Red;
                txtPass.Focus();
                return false;
            }

            txtPassFrame.BorderColor = Color.White;
            if (string.IsNullOrEmpty(txtRepPass.Text))
            {
                txtRepPassFrame.BorderColor = Color.Red;
                txtRepPass.Focus();
                return false;
            }

            txtRepPassFrame.BorderColor = Color.White;
            return true;
        }

        /// <summary>
        /// Empties all eight entries but leaves frame border colors unchanged.
        /// </summary>
        private void ClearForm()
        {
            txtEmail.Text = string.Empty;
            txtCodeMeli.Text = string.Empty;
            txtFamily.Text = string.Empty;
            txtMobile.Text = string.Empty;
            txtName.Text = string.Empty;
            txtUserName.Text = string.Empty;
            txtPass.Text = string.Empty;
            txtRepPass.Text = string.Empty;
        }

        /// <summary>
        /// Each press closes one overlay: the message first, then the loading view. Returning true
        /// consumes the press. Example: with a message shown over the loading view, the first press
        /// hides the message and the second hides the loading view. Hiding the loading view does
        /// not stop a pending request, so its result can still show a message later.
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

            // Only reached when no overlay is visible. The page then returns false, so the
            // platform handles the back press as usual.
            base.OnBackButtonPressed();
            return false;
        }

        /// <summary>
        /// Replaces the root page with a new MainPage, which discards this page and anything typed
        /// into it. Any exception from that replacement is caught and ignored.
        /// </summary>
        private void MenuItem_OnClicked(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage = new MainPage();
            }
            catch
            {
            }
        }
    }
}
