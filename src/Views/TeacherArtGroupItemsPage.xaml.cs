/*
 * Shows a teacher's article groups as a list and lets the user search, add, edit and delete them.
 * Every refresh builds a new TeacherArtGroupItemsViewModel from the teacher id and a search key,
 * then makes it the page's BindingContext. Before each network action, a connectivity check either
 * shows MessageView1 and stops or goes on. Adding and editing open NewTeacherArtGroupPage with a
 * callback that notifies the opening page and reloads the list unfiltered. Deleting asks for
 * confirmation, refuses groups that still have articles, calls ArtService and reloads with the
 * current key.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using AcademyMobileApp.Services;
using AcademyMobileApp.ViewModels;
using AcademyMobileApp.Models;
using static AcademyMobileApp.Models.AcademyEnum;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
   
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(false)]
    public partial class TeacherArtGroupItemsPage : ContentPage
    {
        /// <summary>
        /// The view model behind the list; each reload replaces it with a new instance rather than
        /// updating it, and sets that instance as the BindingContext.
        /// </summary>
        private TeacherArtGroupItemsViewModel viewModel;
        /// <summary>
        /// Teacher id, passed unchanged into every new view model.
        /// </summary>
        private int _tId;
        private ArtService _artService = new ArtService();
        /// <summary>
        /// Optional action from the opening page, called after a group is added or edited here; the
        /// null-conditional calls make it optional, and a delete does not call it.
        /// </summary>
        Action _callback;
        public TeacherArtGroupItemsPage(int tId,Action callback=null)
        {
            InitializeComponent();
            _tId = tId;
            _callback = callback;
            // When offline, the constructor returns before any view model is made, so the page
            // shows only the message until a later action binds a list.
            if (!CrossConnectivity.Current.IsConnected)
            {
                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                MessageView1.Icon = "\uf1eb";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;return;
            }
            
            try
            {
                // The empty key loads the unfiltered list; search passes the typed key instead.
                BindingContext = viewModel = new TeacherArtGroupItemsViewModel(tId,"");
            }
            catch {  }
        }

       

        async void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            
        }

        private  void ItemListview1_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            
            try
            {
               


                // The rows are article groups, so a tap opens the tapped group in the group page,
                // as its edit action does.
                Navigation.PushAsync(new NewTeacherArtGroupPage(PageMode.Edit, (TeacherArtCat)e.Item, () =>
                {
                    // Runs when the group page calls back: the opener is notified first, then the
                    // list reloads unfiltered, dropping any active search key.
                    _callback?.Invoke();
                    BindingContext = viewModel = new TeacherArtGroupItemsViewModel(_tId, "");
                }));
             
            }
            catch (Exception ex)
            {
               
            }
        }

        private async void Btnsearch1_OnClicked(object sender, EventArgs e)
        {
            try
            { 
                // Close animation: snap to full size, pause 100 ms, shrink to half size over 50
                // ms, then hide. With an empty key, the panel is only hidden and the current list
                // stays.
                await searchLayout.ScaleTo(1, 1, Easing.CubicIn);
                await Task.Delay(100);
                await searchLayout.ScaleTo(0.5, 50, Easing.CubicOut);
               
                searchLayout.IsVisible = false;
                if (!string.IsNullOrEmpty(txtkey.Text))
                {   
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uf1eb";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;return;
                    }
                    
                    
                    // Rebuilding the view model with the typed key produces the filtered list.
                    BindingContext=viewModel = new TeacherArtGroupItemsViewModel(_tId, txtkey.Text);
                }


            }
            catch { }
        }

        private async void Btnclosesearch_OnClicked(object sender, EventArgs e)
        {
            try
            {
                await searchLayout.ScaleTo(1, 1, Easing.CubicIn);
                await Task.Delay(100);
                await searchLayout.ScaleTo(0.5, 200, Easing.CubicOut);
                // A non-empty key means a filter may be showing, so only then is the unfiltered
                // list reloaded; when offline, the return leaves the panel open and the key in
                // place.
                if (!string.IsNullOrEmpty(txtkey.Text))
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uf1eb";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;return;
                    }
                    
                   BindingContext=viewModel = new TeacherArtGroupItemsViewModel(_tId, "");
                }
                txtkey.Text = string.Empty;
                searchLayout.IsVisible = false;
            }
            catch { }
        }


        private async void BtnSearch_OnClicked(object sender, EventArgs e)
        {
            try
            {
                searchLayout.IsVisible = true;
                // Opens with the reverse of the close animation: the panel is shown at half size,
                // then grown to full size over 200 ms.
                await searchLayout.ScaleTo(0.5, 1, Easing.CubicIn);
                await Task.Delay(100);
                await searchLayout.ScaleTo(1, 200, Easing.CubicOut);
            }
            catch { }
        }

        private  void BtnNew_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // When offline, no page opens and the same message is shown instead, as in the
                // other network actions on this page.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uf1eb";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.IsVisible = true;return;
                }
                
                
                // PageMode.New is passed with no group, and the callback does the same
                // notify-then-reload as editing.
                Navigation.PushAsync(new NewTeacherArtGroupPage(PageMode.New, null,()=>
                {
                    _callback?.Invoke();
                    BindingContext=viewModel = new TeacherArtGroupItemsViewModel(_tId, "");
                }));
           

            }
            catch { }
        }


        private void MenuEditItem_OnClicked(object sender, EventArgs e)
        {

            try
            {
                

                // The group is read from the menu item's BindingContext, which for a context
                // action is the item of the row it belongs to.
                var menuItem = sender as MenuItem;
                if (menuItem != null)
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uf1eb";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;return;
                    }
                    
                    
                    var cat = menuItem.BindingContext as TeacherArtCat;
                    
                    Navigation.PushAsync(new NewTeacherArtGroupPage(PageMode.Edit, cat,()=>
                    {
                        _callback?.Invoke();
                        BindingContext=viewModel = new TeacherArtGroupItemsViewModel(_tId, "");
                    }));
                   
                }



            }
            catch { }

        }

        private async void MenuDeleteItem_OnClicked(object sender, EventArgs e)
        {

            try
            {
                // Confirmation comes before the connectivity check, so an offline user is asked
                // first and only then shown the message.
                var confirmed = await DisplayAlert("", "از حذف این گروه مقاله  مطمئن هستید؟", "بله", "خیر");
                if (confirmed)
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uf1eb";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;return;
                    }
                    
                    
                    var menuItem = sender as MenuItem;
                    if (menuItem != null)
                    {
                        var cat = menuItem.BindingContext as TeacherArtCat;
                        // A group that still has articles is refused with an alert and no service
                        // call; for example, ArtCount 3 stops here, while 0 goes on to the delete.
                        if (cat.ArtCount > 0)
                        {
                            await DisplayAlert("", "امکان حذف این مقاله وجود ندارد \n برای این گروه قبلا مقاله ثبت شده است.", "بستن");
                            return;
                        }
                        // The loading view stays visible for the whole awaited delete call.
                        Loadingview.IsVisible = true;
                        await _artService.DeleteArtGroup(cat.TArtCatId);
                        // Runs only when the delete completes without throwing; on failure the
                        // catch hides the loading view and shows the error instead.
                        Loadingview.IsVisible = false;
                        // This reload keeps the current search key, unlike the add and edit
                        // reloads, which clear the filter.
                        BindingContext = viewModel = new TeacherArtGroupItemsViewModel(_tId, txtkey.Text);
                    }


                }
            }
            catch
            {
                // Any exception in the handler, from the alerts or from the delete, ends here: the
                // loading view is hidden and the delete-error message is shown.
                Loadingview.IsVisible = false;
                MessageView1.MessageText = "خطا در حذف گروه مقاله !!!";
                MessageView1.Icon = "\ue827";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
            }

        }
    }
}
