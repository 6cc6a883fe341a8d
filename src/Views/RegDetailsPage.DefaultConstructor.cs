using AcademyMobileApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    public partial class RegDetailsPage : ContentPage
    {
        /// <summary>
        /// Sets no BindingContext; NomreTitle and RnNomre bind only once a caller assigns one.
        /// </summary>
        public RegDetailsPage()
        {
            // Must run first: builds the XAML-declared views.
            InitializeComponent();
       
        }
    }
}
