/*
 * Shows a list of items for the id given to the constructor, bound to a TeacherAttItemsViewModel
 * built from that id and a search key. When the device is offline, no view model is built; a
 * message view is filled in and shown instead. A search panel is opened and closed with scale
 * animations, and submitting it rebuilds the view model with the typed key. Every handler wraps
 * its work in try/catch, so exceptions are swallowed and the page stays as it was.
 */
using System;
using System.ComponentModel;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AcademyMobileApp.Views.UserControl;

namespace AcademyMobileApp.Views
{
    [DesignTimeVisible(false)]
    public partial class TeacherAttItemsPage : ContentPage
    {
        private TeacherAttItemsViewModel viewModel;
        private int _cLock=0;
        /// <summary>
        /// The constructor's id is kept so that a later search can rebuild the view model for the
        /// same id.
        /// </summary>
        private int _tid=0;
        public TeacherAttItemsPage(int tid)
        {
            _tid = tid;
            InitializeComponent();

            // With no connection, BindingContext is left unset, so the list has nothing to bind
            // to.
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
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
                    // The field and BindingContext are set in one statement, so both refer to the
                    // same view model instance.
                    BindingContext = viewModel = new TeacherAttItemsViewModel(tid, "");
                }
                catch
                {

                }
            }
        }

        async void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        
        }

        void ItemListview1_OnItemTapped(object sender, ItemTappedEventArgs e)
        {

        }

        async void Btnsearch1_OnClicked(object sender, EventArgs e)
        {
           


            try
            {
                // The panel snaps to full size in 1 ms, pauses 100 ms, shrinks to half over 50 ms
                // and is then hidden, all before connectivity is checked.
                await searchLayout.ScaleTo(1, 1, Easing.CubicIn);

                await System.Threading.Tasks.Task.Delay(100);

                await searchLayout.ScaleTo(.5, 50, Easing.CubicOut);
                searchLayout.IsVisible = false;
                if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uF1EB";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.IsVisible = true;
                }
                else
                {
                    // A new view model built with the typed key replaces the old one, and the page
                    // rebinds to it.
                    BindingContext = viewModel = new TeacherAttItemsViewModel(_tid, txtkey.Text);
                }
            }
            catch
            {

            }
        }


        async void Btnclosesearch_OnClicked(object sender, EventArgs e)
        {

            
            try
            {
                await searchLayout.ScaleTo(1, 1, Easing.CubicIn);

                await System.Threading.Tasks.Task.Delay(100);
                // The offline message shows only when text was entered and there is no connection;
                // the panel then stays open. Otherwise it shrinks over 200 ms and is hidden.
                if (!String.IsNullOrEmpty(txtkey.Text) && !Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uF1EB";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.IsVisible = true;
                }
                else
                {
                 
                    await searchLayout.ScaleTo(.5, 200, Easing.CubicOut);
                    searchLayout.IsVisible = false;
                
                }
            }
            catch
            {

            }
        }

        async void BtnSearch_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // The panel is made visible first so the animation can be seen; it starts at half
                // size and grows to full over 200 ms.
                searchLayout.IsVisible = true;
                await searchLayout.ScaleTo(.5, 1, Easing.CubicIn);

                await System.Threading.Tasks.Task.Delay(100);

                await searchLayout.ScaleTo(1, 200, Easing.CubicOut);
            }
            catch
            {
         
            }
        }

    }
}
