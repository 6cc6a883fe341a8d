/*
 * Intercepts the hardware back button on the home page and pops the page only after the user
 * confirms in an alert.
 */
using Xamarin.Forms;
namespace AcademyMobileApp.Views
{
    public partial class HomePage : ContentPage
    {
        public static HomePage Instance;
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool result = await this.DisplayAlert("خروج", "آیا می‌خواهید از اپلیکیشن خارج شوید؟", "بله", "خیر");
                if (result == true)
                {
                    await Navigation.PopAsync(false);
                }
                else { }
            });
            // Returning true cancels the default back navigation right away, so the page is popped
            // only by the confirmed branch above.
            return true;
        }
    }
}
