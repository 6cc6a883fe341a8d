/*
 * Builds the teacher dashboard. The constructor loads the XAML, shows the stored logo, and calls
 * SetPage. SetPage adds a footer and gives each dashboard button an action, reading the stored
 * user's Id, Name and Pic from Settings. Each navigation button first checks network connectivity,
 * then either pushes its page or shows the shared MessageView1 banner. Logout clears the stored
 * user fields and replaces the application's root page. OnAppearing reloads the profile picture
 * when Settings.Pic has changed since the page was built.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AcademyMobileApp.Services;
using Plugin.Connectivity;
using AcademyMobileApp.Models;
using AcademyMobileApp.Helpers;

namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeacherPanelPage : ContentPage
    {
        public TeacherPanelPage()
        {
            InitializeComponent();
            // Set after InitializeComponent because btnLogo only exists once the XAML has been
            // loaded.
            btnLogo.IconImageSource = Settings.Logo;
            SetPage();
        }
        /// <summary>
        /// SetPage runs once, from the constructor. If anything throws, the empty catch ends setup
        /// at that point without showing an error, so only the buttons wired before the failure get
        /// actions.
        /// </summary>
        private void SetPage()
        {
            try
            {
                // The first callback pops this page off the stack. The second sends the user to a
                // student page. The last argument is passed as null.
                var footer = new Views.UserControl.FooterView(Models.AcademyEnum.Page.TeacherPanel, async () => { await Navigation.PopAsync(); },
                    async () =>
                    {
                        // The student panel is only chosen when a stored Id is non-zero and the
                        // stored login type is Student. Any other state, including a teacher
                        // session, opens the student login page instead.
                        if (Settings.Id != 0 && Settings.LoginType == (int)LoginType.Student)
                        {
                            // Skips the push when the Utility check reports that this page type is
                            // already at the top of the stack. This stops repeated taps from
                            // stacking copies of the same page.
                            if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, typeof(StudentPanelPage)))
                                await Navigation.PushAsync(new StudentPanelPage());
                        }
                        else
                        {
                            if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, typeof(LoginPage)))
                                await Navigation.PushAsync(new LoginPage(LoginType.Student));
                        }
                    },null);
                // The footer is added in code, so Grid.SetRow places it in row 1 of RootGrid,
                // below the XAML content.
                RootGrid.Children.Add(footer);
                Grid.SetRow(footer, 1);
                UserLb.Text = Settings.Name;
                UserImage.Source = Settings.Pic;

                // Each button's handler is a lambda that reads Settings.Id when it is tapped, not
                // when it is assigned. A value changed later therefore takes effect without
                // rebuilding the page.
                btnFinancial.ButtonAction = async () => 
                {
                    // With no connection, nothing is pushed. The banner is filled with its text,
                    // icon glyph and colour, then made visible.
                    if (CrossConnectivity.Current.IsConnected)
                        await Navigation.PushAsync(new FinancialItemsPage(Settings.Id, AcademyEnum.PersonType.Teacher));
                    else
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uF1EB";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                    }
                };
                btnFiles.ButtonAction = async () =>
                {
                    if (CrossConnectivity.Current.IsConnected)
                        await Navigation.PushAsync(new FileItemsPage(Settings.Id, AcademyEnum.PersonType.Teacher));
                    else
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uF1EB";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                    }
                };
                btnMessage.ButtonAction = async () =>
                {
                    if (CrossConnectivity.Current.IsConnected)
                        await Navigation.PushAsync(new ConversationsPage(Settings.Id, AcademyEnum.PersonType.Teacher));
                    else
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uF1EB";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                    }
                };
                btnProfile.ButtonAction = async () => 
                {
                    if (CrossConnectivity.Current.IsConnected)
                        await Navigation.PushAsync(new TeacherProfile(Settings.Id));
                    else
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uF1EB";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                    }
                };
                // The course list is opened with the teacher's Id and Name plus literal arguments,
                // passed here as they stand.
                btnCourse.ButtonAction = async () =>
                {
                    if (CrossConnectivity.Current.IsConnected)
                        await Navigation.PushAsync(new CourseItemsPage(-1, Settings.Id, 1, 0, Settings.Name,""));
                    else
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uF1EB";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                    }
                };
                btnTAtt.ButtonAction = async () =>
                {
                    if (CrossConnectivity.Current.IsConnected)
                        await Navigation.PushAsync(new TeacherAttItemsPage(Settings.Id));
                    else
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uF1EB";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                    }
                };
                btnBio.ButtonAction = async () =>
                {
                    if (CrossConnectivity.Current.IsConnected)
                        await Navigation.PushAsync(new TeacherBiographyPage());
                    else
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uF1EB";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                    }
                };
                btnArticle.ButtonAction = async () =>
                {
                    if (CrossConnectivity.Current.IsConnected)
                        await Navigation.PushAsync(new TeacherArtItemsPage(Settings.Id));
                    else
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uF1EB";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                    }
                };
                // This handler is synchronous, unlike the others, and runs without a connectivity
                // check, so logout also works offline.
                btnLogout.ButtonAction = () => 
                {
                    try
                    {
                        // Resets every stored identity field. With Id set to 0, the footer's
                        // student check fails and the login page opens instead.
                        Settings.Id = 0;
                        Settings.AccessToken = string.Empty;
                        Settings.LoginType = 0;
                        Settings.Name = string.Empty;
                        Settings.Password = string.Empty;
                        Settings.Pic = string.Empty;
                        Settings.UserName = string.Empty;
                        // Replacing MainPage drops the whole navigation stack, so Back cannot
                        // return to this panel after logout.
                        Application.Current.MainPage = new MainPage();
                    }
                    catch { }
                };
            }
            catch { }
        }

        /// <summary>
        /// Runs every time the page becomes visible again, for example after returning from the
        /// profile page.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ImageSource img = Settings.Pic;
            // The string forms are compared so the image is only reassigned when the stored
            // picture has changed. This avoids reloading the same source on every appearance.
            if(UserImage.Source.ToString()!=img.ToString())
                UserImage.Source = Settings.Pic;
        }

        /// <summary>
        /// Returns to a fresh MainPage but leaves the stored Settings untouched, unlike the logout
        /// button.
        /// </summary>
        private void MenuItem_OnClicked(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage = new MainPage();
            }
            catch { }
        }
    }
}
