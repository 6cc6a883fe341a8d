/*
 * Handles three toolbar-style buttons on the course details page. Two of them check the network
 * first: when offline they show a fixed message in MessageView1 and stop; otherwise they open
 * RegStudentsItemsPage for the current course id. The third button goes back one page.
 */
using System;
using AcademyMobileApp.Models;
using AcademyMobileApp.ViewModels;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace AcademyMobileApp.Views
{
    public partial class TeacherCourseDetailsPage
    {
        private async void btnStudents_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Without a connection, navigation is skipped entirely, so the next page is never
                // built offline.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uf1eb";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.IsVisible = true;
                    return;
                }
                // Value throws if CId is null; the catch then only hides Loadingview.
                await Navigation.PushAsync(new RegStudentsItemsPage(_shortRegInfo.CId.Value,1));

            }
            catch (Exception)
            {
                Loadingview.IsVisible = false;
            }
        }

        private async void btnRegNomre_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uf1eb";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.IsVisible = true;
                    return;
                }
                // Same target page as btnStudents_Clicked, but with 0 instead of 1 as the second
                // argument.
                await Navigation.PushAsync(new RegStudentsItemsPage(_shortRegInfo.CId.Value, 0));

            }
            catch (Exception)
            {
                Loadingview.IsVisible = false;
            }
        }

        private async void btnLogo_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Failures of going back are silently ignored.
                await Navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }
    }
}
