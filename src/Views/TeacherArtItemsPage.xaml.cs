/*
 * Shows the art items of one teacher, whose id is given to the constructor and kept in _tId for
 * every reload. The page never updates its view model in place. Each load, search, clear, add,
 * edit or delete builds a new TeacherArtItemsViewModel and assigns it to both viewModel and
 * BindingContext. Each of these handlers except the delete handler checks connectivity first. If
 * offline, it shows MessageView1 and returns before any reload or navigation. Add and edit pass a
 * callback to NewTeacherArtPage that rebuilds the unfiltered list.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(false)]
    public partial class TeacherArtItemsPage : ContentPage
	{
		/// <summary>
		/// Replaced rather than mutated on each reload, and always assigned together with
		/// BindingContext so the two refer to the same instance.
		/// </summary>
		TeacherArtItemsViewModel viewModel;
        int _tId;
        /// <summary>
        /// Used here only by the delete handler; listing and searching go through the view model.
        /// </summary>
        ArtService _artService;
        public TeacherArtItemsPage (int tId)
		{
            _artService = new ArtService();
            InitializeComponent ();
            _tId = tId;
            // When offline, the constructor returns before a view model exists, so the list stays
            // unbound until a later action reloads it.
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
                // An empty key is the same value the close-search and add/edit callbacks pass when
                // they restore the full list. If the view model constructor throws, BindingContext
                // stays unset.
                BindingContext = viewModel = new TeacherArtItemsViewModel(tId, "");
            }
            catch
            {

            }
           
        }

		/// <summary>
		/// Selection does nothing here; opening an item is done in ItemListview1_OnItemTapped.
		/// </summary>
		private async void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
            
		}

        private void ItemListview1_OnItemTapped(object sender, ItemTappedEventArgs e)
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

                // The cast requires the tapped row to be a TeacherArt; an InvalidCastException is
                // caught below. The push is not awaited, so the handler returns before navigation
                // completes.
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
                // The 1 ms scale to 1 snaps the panel to full size, then after 100 ms it shrinks
                // to 0.5 over 50 ms. It is hidden before the connectivity check, so it closes even
                // when offline.
                await searchLayout.ScaleTo(1, 1, Easing.CubicIn);
                await Task.Delay(100);
                await searchLayout.ScaleTo(0.5, 50, Easing.CubicOut);
                searchLayout.IsVisible = false;

                if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uF1EB";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.IsVisible = true;

                    return;
                }

                // Rebuilds the list filtered by the typed key; the panel is already hidden at this
                // point.
                BindingContext = viewModel = new TeacherArtItemsViewModel(_tId, txtkey.Text);
                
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
                // Captured before the text is cleared, so a reload happens only when a filter was
                // active. Closing with "abc" typed reloads the full list, while closing with an
                // empty box skips the network entirely.
                var hadKey = !string.IsNullOrEmpty(txtkey.Text);
                txtkey.Text = string.Empty;
                searchLayout.IsVisible = false;
                if (hadKey)
                {
                    if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uF1EB";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;

                        return;
                    }

                    BindingContext = viewModel = new TeacherArtItemsViewModel(_tId, "");
                }
            }
            catch
            {

            }
           
        }

        private async void BtnSearch_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // Made visible before animating so the growth from 0.5 to full size is seen.
                searchLayout.IsVisible = true;
                await searchLayout.ScaleTo(0.5, 1, Easing.CubicIn);
                await Task.Delay(100);
                await searchLayout.ScaleTo(1, 200, Easing.CubicOut);
            }
            catch
            {

            }
           
        }

        private void BtnNew_OnClicked(object sender, EventArgs e)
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

                // New mode passes no item. The callback rebuilds the unfiltered list, and
                // NewTeacherArtPage decides when to invoke it.
                Navigation.PushAsync(new NewTeacherArtPage(AcademyEnum.PageMode.New, null, () =>
                {
                    BindingContext = viewModel = new TeacherArtItemsViewModel(_tId, "");
                }));
            }
            catch
            {

            }  
            
        }

        private  void MenuEditItem_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // The menu item's BindingContext is the row's TeacherArt, so only a MenuItem
                // sender can identify which item to edit.
                if (sender is MenuItem menuItem)
                {
                    
                    if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uF1EB";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;

                        return;
                    }

                    var itemSelected = menuItem.BindingContext as TeacherArt;

                    // The same reload callback as in add mode, so the list returns unfiltered
                    // after editing even if a search key was active.
                    Navigation.PushAsync(new NewTeacherArtPage(AcademyEnum.PageMode.Edit, itemSelected,  () =>
                    {
                        BindingContext = viewModel = new TeacherArtItemsViewModel(_tId, "");
                    }));

                }
            }
            catch
            {

            }


        }

        private async void MenuDeleteItem_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // The user confirms before the connectivity check, and answering "no" returns
                // without any other change.
                bool answer = await DisplayAlert("", "از حذف این مقاله  مطمئن هستید؟", "بله", "خیر");
                if (!answer) return;
                if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uF1EB";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.IsVisible = true;

                    return;
                }
                if (sender is MenuItem menuItem)
                {

                    var itemSelected = menuItem.BindingContext as TeacherArt;
                    // The loading overlay covers the page while DeleteArt is awaited and is hidden
                    // before the reload.
                    Loadingview.IsVisible = true;
                    await _artService.DeleteArt(itemSelected.TArtId);
                    Loadingview.IsVisible = false;
                    // Reloads with the current search key, so a filtered view keeps its filter
                    // after an item is deleted.
                    BindingContext = viewModel = new TeacherArtItemsViewModel(_tId, txtkey.Text);
                }
            }
            catch
            {
                // Hides the overlay when the delete or reload throws, so the page is not left
                // covered, and tells the user the article was not deleted.
                Loadingview.IsVisible = false;
                MessageView1.MessageText = "خطا در حذف مقاله !!!";
                MessageView1.Icon = "\uE827";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
            }
        }
    }
}
