/*
 * Builds the student's home panel. The constructor shows the logo and calls SetPage, which adds a
 * footer and wires each menu tile to a target page. Every tile except logout and online exam first
 * checks connectivity: when offline it shows MessageView1 and stays on this page, otherwise it
 * pushes its page, passing the stored Settings.Id where the page takes one. All session data comes
 * from Settings, which logout clears before replacing the app's root page, and OnAppearing
 * re-reads the picture so the avatar follows changes made while other pages were on top.
 */
using System;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Connectivity;
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.Views.UserControl;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentPanelPage : ContentPage
    {
        public StudentPanelPage()
        {
            InitializeComponent();
            // The logo is read from Settings only here, so a later change shows only on a new
            // instance of this page.
            btnLogo.IconImageSource = Settings.Logo;
            SetPage();
        }

        /// <summary>
        /// Any exception during setup is caught and ignored, so handlers that would have been
        /// assigned after the failing step stay unset.
        /// </summary>
        private void SetPage()
        {
            try
            {
                // The footer's first action goes back one page, its second is left null, and its
                // third opens the teacher side of the app.
                var footerView = new FooterView(
                    AcademyEnum.Page.StudentPanel,
                    async () => { await Navigation.PopAsync(); },
                    null,
                    async () =>
                    {
                        // The teacher panel opens only for a logged-in teacher, meaning a nonzero
                        // Id and the teacher login type; anyone else is sent to the teacher login
                        // page.
                        if ((Settings.Id != 0) && (Settings.LoginType == (int)LoginType.Teacher))
                        {
                            // The new page instance here only supplies its type. The push is
                            // skipped when a page of that type is already on top, so repeated taps
                            // do not stack duplicates.
                            if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new TeacherPanelPage().GetType()))
                                await Navigation.PushAsync(new TeacherPanelPage());
                        }
                        else
                        {
                            if (!Utility.PageTypeIsAlreadyAtTopOfStack(this, new LoginPage(LoginType.Teacher).GetType()))
                                await Navigation.PushAsync(new LoginPage(LoginType.Teacher));

                        }
                    });
                // The footer is placed in row 1 of RootGrid.
                RootGrid.Children.Add(footerView); Grid.SetRow(footerView, 1);

                // A non-empty PaymentResult means a payment flow returned to this page, so the
                // registration details page is opened once this page is on the navigation stack
                // (pushed from the constructor it would land under this page).
                if (!string.IsNullOrEmpty(Settings.PaymentResult))
                    Device.BeginInvokeOnMainThread(() => Navigation.PushAsync(new RegDetailsPage(null, null)));

                // The name and picture are filled from the saved session here, and OnAppearing
                // keeps the picture current afterwards.
                UserLb.Text = Settings.Name;
                UserImage.Source = Settings.Pic;
                // Each online tile follows the same pattern: with no connection it fills
                // MessageView1 with a message, icon and colour, makes it visible, and returns
                // before any navigation.
                btnFinancial.ButtonAction = async () =>
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uf1eb";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                        return;
                    }
                    // The stored id is passed together with the student person type.
                    await Navigation.PushAsync(new FinancialItemsPage(Settings.Id, AcademyEnum.PersonType.Student));
                };
                btnFiles.ButtonAction = async () =>
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uf1eb";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                        return;
                    }
                    await Navigation.PushAsync(new FileItemsPage(Settings.Id, AcademyEnum.PersonType.Student));
                };
                btnMessage.ButtonAction = async () =>
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uf1eb";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                        return;
                    }
                    await Navigation.PushAsync(new ConversationsPage(Settings.Id, AcademyEnum.PersonType.Student));

                };
                btnProfile.ButtonAction = async () =>
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uf1eb";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                        return;
                    }
                    await Navigation.PushAsync(new StudentProfile(Settings.Id)
                    );
                };
                btnCourse.ButtonAction = async () =>
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uf1eb";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                        return;
                    }
                    await Navigation.PushAsync(new RegItemsPage(Settings.Id));
                };
                btnReg.ButtonAction = async () =>
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uf1eb";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                        return;
                    }
                    // The registration tile opens the course list with fixed constructor arguments
                    // and no student id.
                    await Navigation.PushAsync(new CourseItemsPage(0, 0, 1, 0, "", ""));
                };
                btnArticle.ButtonAction = async () =>
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uf1eb";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                        return;
                    }
                    await Navigation.PushAsync(new ArtItemsPage());
                };
                // Logout clears the id, token, login type, name, password, picture and user name.
                // After that, the footer's teacher check and other readers of Settings find no
                // user. It then sets a new MainPage as the root, which drops the current
                // navigation stack, and any exception is swallowed.
                btnLogout.ButtonAction = () =>
                {
                    try
                    {
                        Settings.Id = 0;
                        Settings.AccessToken = String.Empty;
                        Settings.LoginType = 0;
                        Settings.Name = String.Empty;
                        Settings.Password = String.Empty;
                        Settings.Pic = String.Empty;
                        Settings.UserName = String.Empty;
                        Application.Current.MainPage = new MainPage();
                    }
                    catch (Exception)
                    {
                        //ignored
                    }
                };
                // Online exam only shows a not-available alert. The alert is not awaited, so the
                // handler returns at once.
                btnOnlineExam.ButtonAction = () =>
                {
                    try
                    {
                            DisplayAlert("", "این آیتم در حال حاضر در دسترس نیست !!!", "بستن");
                    }
                    catch (Exception)
                    {
                        //ignored
                    }
                };
            }
            catch (Exception)
            {

            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Settings.Pic is converted to an ImageSource only to compare its string form with the
            // image shown. The source is reassigned only when the two differ, so an unchanged
            // picture is not set again.
            ImageSource tempImage = Settings.Pic;
            if (UserImage.Source.ToString() !=  tempImage.ToString())
            {
                UserImage.Source = Settings.Pic;
            }

        }

        /// <summary>
        /// Sets a fresh MainPage as the app's root, discarding this page's navigation stack, and
        /// ignores any error.
        /// </summary>
        private void MenuItem_OnClicked(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage = new MainPage();
            }
            catch (Exception)
            {
                //ignored
            }
        }
    }
}
