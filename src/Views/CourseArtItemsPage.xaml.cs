/*
 * Code-behind for a page that lists items for one course through CourseArtItemsViewModel and opens
 * a detail page when an item is tapped. A slide-in search panel lets the user filter by keyword.
 * Each search or reset builds a fresh view model from the stored course id and rebinds the page to
 * it. Every load is gated on a connectivity check that shows an offline message instead of
 * loading.
 */
using AcademyMobileApp.Models;
using AcademyMobileApp.ViewModels;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    [DesignTimeVisible(false)]
    public partial class CourseArtItemsPage : ContentPage
    {
        /// <summary>
        /// Replaced, not updated, on every search or reset; stays null if the page opened offline.
        /// </summary>
        CourseArtItemsViewModel viewModel;
        int _cId;
        private int _tid;
        int _cType = 0;
        public CourseArtItemsPage(int cId)
        {
            _cId = cId;

            InitializeComponent();
            // When offline the view model is never created, so the page has no BindingContext
            // until a later search succeeds.
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                MessageView1.Icon = "\uF1EB";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
                return;
            }
            try
            {
                // Starts with an empty keyword, the same argument the close handler uses to reset
                // after a search.
                BindingContext = viewModel = new CourseArtItemsViewModel(cId, "");



            }
            catch
            {
            }
        }

        async void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }
        private void ItemListview1_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // Tapped items are cast to TeacherArt, so the list source must hold that type; a
                // failed cast lands in the empty catch.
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
                if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uF1EB";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.IsVisible = true;
                    return;
                }
                // The view model is rebuilt before the panel animates away, so results load while
                // the panel closes.
                BindingContext = viewModel = new CourseArtItemsViewModel(_cId, txtkey.Text);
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
                // Reloads only if a keyword was typed; otherwise closing just hides the panel.
                if (!string.IsNullOrEmpty(txtkey.Text))
                {

                    if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uF1EB";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                        // Returning here skips clearing the text and hiding the panel, so it stays
                        // open at half scale.
                        return;
                    }
                    BindingContext = viewModel = new CourseArtItemsViewModel(_cId, "");
                }
                txtkey.Text = string.Empty;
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
                searchLayout.IsVisible = true;
                // Snaps to half scale first so the panel always grows from 0.5 to full size.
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
