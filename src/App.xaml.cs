/*
 * Builds the app's resources from its XAML, then shows a new MainPage as the root page.
 */
using AcademyMobileApp.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            MainPage = new MainPage();
        }
    }
}
