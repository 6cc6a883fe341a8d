/*
 * A content view with no code-behind logic, whose constructor only loads the component defined in
 * its XAML.
 */
using AcademyMobileApp.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views.UserControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingView : ContentView
    {
        public LoadingView()
        {
            InitializeComponent();
        }
       
    }
}
