/*
 * Shows the financial items for a person id and PersonType by binding the page to a
 * FinancialItemsViewModel built from them. Before binding, it checks connectivity, and if offline
 * or if the view model fails to build, it shows a message view and stops. A toolbar menu item
 * replaces the app's root page with MainPage.
 */
using AcademyMobileApp.ViewModels;
using AcademyMobileApp.Models;
using System.ComponentModel;
using System;
using Xamarin.Forms;
using static AcademyMobileApp.Models.AcademyEnum;
using AcademyMobileApp.Helpers;
using Plugin.Connectivity;

namespace AcademyMobileApp.Views
{
    [DesignTimeVisible(false)]
    public partial class FinancialItemsPage : ContentPage
    {
        FinancialItemsViewModel viewModel;
        private PersonType _type;
        public FinancialItemsPage(int id,PersonType type)
        {
            InitializeComponent();
            
            #region Logo

            btnLogo.IconImageSource = Settings.Logo;

            #endregion

            // The offline check runs before the view model is built, so when offline the page gets
            // no BindingContext and shows only the message view.
            if (!CrossConnectivity.Current.IsConnected)
            {
                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                MessageView1.Icon = "\uF1EB";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
                return;
            }
            try
            {
               
                // Any exception thrown while constructing the view model is caught below and shown
                // as an error message instead.
                BindingContext = viewModel = new FinancialItemsViewModel(id,type);
                
            }
            catch
            {
                MessageView1.MessageText = "خطا در واکشی اطلاعات !!!";
                MessageView1.Icon = "\uE827";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
                return;
            }
            // Reached only after the view model was created; on either early return _type keeps
            // its default.
            _type = type;
           
            
        }

       
        private async void ListView_OnItemSelected(object sender,SelectedItemChangedEventArgs e)
        {
           
        }

        

        private void ItemListview1_OnItemTapped(object sender, ItemTappedEventArgs e)
        {

        }

       

        private void MenuItem_OnClicked(object sender,EventArgs e)
        {

            try
            {
                // Setting MainPage swaps the whole root page, discarding the current navigation
                // stack; exceptions are ignored.
                Application.Current.MainPage = new MainPage();
            }
            catch { }
        }
    }
}
