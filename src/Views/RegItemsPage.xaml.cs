/*
 * Shows a list bound to a RegItemsViewModel built from the given id, or an offline message instead
 * when there is no connection. Tapping an item opens RegDetailsPage with a callback that rebuilds
 * the view model from the stored id, which reloads the list. A menu item replaces the
 * application's main page.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using AcademyMobileApp.ViewModels;
using AcademyMobileApp.Models;
using Plugin.Connectivity;

namespace AcademyMobileApp.Views
{
    [DesignTimeVisible(false)]
    public partial class RegItemsPage : ContentPage
    {
        RegItemsViewModel viewModel;
        /// <summary>
        /// Kept so the details-page callback can rebuild the view model for the same id.
        /// </summary>
        private int _id;
        public RegItemsPage(int id)
        {
            InitializeComponent();
            btnLogo.IconImageSource = Helpers.Settings.Logo;
            _id = id;
            if (!CrossConnectivity.Current.IsConnected)
            {
                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                MessageView1.Icon = "\uf1eb";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
                // Returning early leaves BindingContext and viewModel unset, so no list is shown.
                return;
            }

            try
            {
                // Any exception from the view model constructor is swallowed, which leaves the
                // page unbound.
                BindingContext = viewModel = new RegItemsViewModel(id);
            }
            catch
            {

            }

        }

        private async void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        private void ItemListview1_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // PushAsync is not awaited, so the catch only sees failures thrown before it
                // returns.
                Navigation.PushAsync(new RegDetailsPage((ShortRegInfo)e.Item, () =>
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uf1eb";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                        return;
                    }

                    BindingContext = viewModel = new RegItemsViewModel(_id);
                }));
            }
            catch (Exception)
            {
            }
        }

        private void MenuItem_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // Replacing MainPage drops this page's whole navigation stack.
                Application.Current.MainPage = new MainPage();
            }
            catch
            {
            }
        }
    }
}
