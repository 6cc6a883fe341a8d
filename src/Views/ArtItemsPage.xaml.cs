/*
 * Shows a list of art items bound to an ArtItemsViewModel, plus a search panel (searchLayout) that
 * is shown and hidden with scale animations. The constructor creates the view model with an empty
 * key, or shows a message view instead when there is no connection. Submitting a search replaces
 * the view model and BindingContext with one built from txtkey's text. Closing the panel restores
 * the empty-key view model only if a key had been typed. Tapping an item opens ArtDetailsPage.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using AcademyMobileApp.ViewModels;
using AcademyMobileApp.Models;
using Plugin.Connectivity;

namespace AcademyMobileApp.Views
{
    [DesignTimeVisible(false)]
    public partial class ArtItemsPage: ContentPage
    {
        /// <summary>
        /// Replaced together with BindingContext on every search or reset.
        /// </summary>
        ArtItemsViewModel viewModel;

        public ArtItemsPage()
        {
            InitializeComponent();

            // When offline no view model is created, so the list has no BindingContext.
            if (!CrossConnectivity.Current.IsConnected)
            {
                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                MessageView1.Icon = "\uF1EB";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
            }
            else
            {
                try
                {
                    BindingContext = viewModel = new ArtItemsViewModel("");
                    
                }
                catch { }
               
            }

        }

        async void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        private void ItemListview1_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // The tapped item is cast to TeacherArt, and any failure here is caught.
                Navigation.PushAsync(new ArtDetailsPage((TeacherArt)e.Item));
            }
            catch (Exception)
            {

            }
        }

        

        private async void Btnsearch1_OnClicked(object sender, EventArgs e)
        {
            try
            {

                BindingContext = viewModel = new ArtItemsViewModel(txtkey.Text);

                // Snaps to full size in 1 ms, waits 100 ms, shrinks to half over 50 ms, and only
                // then hides the panel.
                await searchLayout.ScaleTo(1, 1, Easing.CubicIn);
                await Task.Delay(100);
                await searchLayout.ScaleTo(0.5, 50, Easing.CubicOut);
                searchLayout.IsVisible = false;

            }
            catch
            {

            }
        }

        private async void Btnclosesearch_OnClicked(object sender, EventArgs e)
        {
            try
            {
                await searchLayout.ScaleTo(1, 1, Easing.CubicIn);
                await Task.Delay(100);
                await searchLayout.ScaleTo(0.5, 200, Easing.CubicOut);

                // Reloads only when a key was typed, so closing an unused panel keeps the current
                // list.
                if (!string.IsNullOrEmpty(txtkey.Text))
                {
                    BindingContext = viewModel = new ArtItemsViewModel("");
                    txtkey.Text = string.Empty;

                }
                searchLayout.IsVisible = false;



            }
            catch
            {

            }

        }

        private async void BtnSearch_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // Made visible before animating so the growth from 0.5 to 1 over 200 ms can be
                // seen.
                searchLayout.IsVisible = true;
                await searchLayout.ScaleTo(0.5, 1, Easing.CubicIn);
                await Task.Delay(100);
                await searchLayout.ScaleTo(1, 200, Easing.CubicOut);
            }
            catch
            {

            }

        }

    }
    
}
