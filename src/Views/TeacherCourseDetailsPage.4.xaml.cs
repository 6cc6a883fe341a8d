using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    public partial class TeacherCourseDetailsPage : ContentPage
    {
    }
}
