using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using System.Net.Http;
using TEditor;
using TEditor.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegDetailsPage : ContentPage
    {
    }
}
