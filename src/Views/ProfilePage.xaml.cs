/*
 * Base page for editing one's own profile. The constructor loads the record through the subclass's
 * Load and fills five entries, and the save button sends them back through Save. Subclasses keep
 * the fetched record themselves, so Save depends on Load having finished, and _loaded enforces
 * that order. Connectivity checks, the loading overlay and MessageView1 feedback are shared here.
 */
using System;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    /// <summary>
    /// The user's own record from the service (StudentProfile, TeacherProfile); the edited fields are saved back whole.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public abstract partial class ProfilePage : ContentPage
    {
        /// <summary>
        /// Passed to the subclass's service calls for both reading and saving.
        /// </summary>
        protected readonly int Id;
        /// <summary>
        /// Set only after Load returns, so a save before the record arrives, or after a failed
        /// load, is refused.
        /// </summary>
        bool _loaded;

        protected ProfilePage(int id)
        {
            InitializeComponent();
            Id = id;
            // GetData is async void and not awaited, so the constructor returns before the data is
            // in. It calls the abstract Load before the subclass constructor body has run, though
            // the subclass's field initialisers have already run.
            GetData();
        }

        /// <summary>
        /// Reads the record; answers its name, family, mobile, e-mail and address.
        /// </summary>
        protected abstract Task<string[]> Load();

        /// <summary>
        /// Writes the fields into the record that Load read and saves it.
        /// </summary>
        protected abstract Task Save(string name, string family, string mob, string email, string address);

        async void GetData()
        {
            try
            {
                // Offline, nothing is fetched and _loaded stays false, so saving is refused until
                // the page is built again.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    ShowMessage("اتصال به اینترنت وجود ندارد !!!", "\uF1EB", Color.OrangeRed);
                    return;
                }
                Loadingview.IsVisible = true;
                var fields = await Load();
                _loaded = true;
                Loadingview.IsVisible = false;
                // Load must return at least five fields in this order; fewer throws into the
                // catch, which shows the fetch error.
                txtName.Text = fields[0];
                txtFamily.Text = fields[1];
                txtMob.Text = fields[2];
                txtEmail.Text = fields[3];
                txtAddress.Text = fields[4];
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
                // Only name and family are required; mobile, e-mail and address may be blank. The
                // same message appears when the record never loaded.
                if (!_loaded || String.IsNullOrWhiteSpace(txtName.Text) || String.IsNullOrWhiteSpace(txtFamily.Text))
                {
                    ShowMessage("نام و نام خانوادگی را وارد کنید", "\uE80B", Color.Red);
                    return;
                }
                Loadingview.IsVisible = true;
                // Any exception from Save, including a service failure, is caught below and shown
                // as a save error with the overlay hidden.
                await Save(txtName.Text, txtFamily.Text, txtMob.Text, txtEmail.Text, txtAddress.Text);
                Loadingview.IsVisible = false;
                ShowMessage("اطلاعات با موفقیت ذخیره شد", "\uE80E", Color.Green);
            }
            catch
            {
                Loadingview.IsVisible = false;
                ShowMessage("خطا در ذخیره اطلاعات", "\uE80B", Color.Red);
            }
        }

        /// <summary>
        /// Shows MessageView1 with the given text, icon glyph and colour; no code in this class
        /// hides it again.
        /// </summary>
        void ShowMessage(string text, string icon, Color color)
        {
            MessageView1.MessageText = text;
            MessageView1.Icon = icon;
            MessageView1.IconColor = color;
            MessageView1.IsVisible = true;
        }
    }
}
