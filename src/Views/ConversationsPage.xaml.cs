/*
 * Shows the conversation list for the person given by id and type, filtered by whether the other
 * party is a student or a teacher and optionally by a search key. The filter buttons, the search
 * and close-search buttons and the constructor all funnel through BindContext. BindContext checks
 * connectivity, sets the header and search placeholder, and swaps in a fresh view model. Overlays
 * for messages, search and filter are closed by the back button before the page itself is left.
 * Tapping a conversation opens a message page for that other party.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using AcademyMobileApp.Models;
using AcademyMobileApp.ViewModels;
using Plugin.Connectivity;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    [DesignTimeVisible(false)]
    public partial class ConversationsPage : ContentPage
    {
        private ConversationsViewModel viewModel;
        private AcademyEnum.PersonType _type;
        private int _id;
        public Services.Interfaces.IMessageService _dataService = new Services.MessageService();
        private FileData filedata;
        private int _fileType = 1;
        /// <summary>
        /// Filter for the other party in the list. It starts at Student, only the two filter
        /// buttons change it, and every rebind reuses it.
        /// </summary>
        private AcademyEnum.PersonType _conversationPersonType = AcademyEnum.PersonType.Student;
        public ConversationsPage(int id, AcademyEnum.PersonType type)
        {
            InitializeComponent();
            // BindContext reads only its parameters, so it can run before _type and _id are set
            // below; the later handlers rely on those fields.
            BindContext(id, type, _conversationPersonType);
            _type = type;
            _id = id;
        }
        private void BindContext(int id, AcademyEnum.PersonType type, AcademyEnum.PersonType conversationPersonType, string key = "")
        {
            // When offline, the message overlay is shown and the method returns before labels or
            // the view model change, so any earlier list stays bound.
            if (CrossConnectivity.Current.IsConnected == false)
            {
                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                MessageView1.Icon = "\uf1eb";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
                return;
            }
            if (conversationPersonType == AcademyEnum.PersonType.Student)
            {
                lblMsgFilterName.Text = "پیام های هنرجویان";
                txtkey.Placeholder = "جستجو هنرجویان";
            }
            else
            {
                lblMsgFilterName.Text = "پیام های مدرسین";
                txtkey.Placeholder = "جستجو مدرس";
            }
            try
            {

                // Each call replaces the binding context with a new view model. The callback it
                // receives rebuilds the page, reading _conversationPersonType when invoked rather
                // than now, and it drops any search key.
                BindingContext = viewModel = new ConversationsViewModel(id, type, conversationPersonType,key,()=> 
                {
                    BindContext(id, type, _conversationPersonType);
                });
            }
            catch
            {
                // If building the view model throws, the previous binding context stays in place
                // and only the overlay changes.
                MessageView1.MessageText = "خطا در واکشی پیام ها !!!";
                MessageView1.Icon = "\ue827";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
            }

        }

        async void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

        }

        private void ItemListview1_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                Conversation item = (Conversation)e.Item;
                // PId, PersonType and PName of the tapped item identify the other party for the
                // opened message page.
                Navigation.PushAsync(new MessagePage(_id, _type, item.PId, item.PersonType,item.PName));
            }
            catch (Exception ex)
            {

            }

        }

        private void BtnSearch_OnClicked(object sender, EventArgs e)
        {
            searchLayout.IsVisible = true;
        }

        private async void Btnsearch1_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // Rebinds with the typed key first, then animates the overlay away. Shrinking to
                // 0.5, hiding, then scaling back to 1 while hidden leaves it at full size for its
                // next showing.
                BindContext(_id, _type, _conversationPersonType, txtkey.Text);
                 await Task.Delay(100);
                await searchLayout.ScaleTo(0.5, 50, Easing.CubicOut);
                searchLayout.IsVisible = false;
                await searchLayout.ScaleTo(1, 1, Easing.CubicOut);

            }
            catch
            {

            }
        }
        protected override bool OnBackButtonPressed()
        {
            // One overlay closes per press, checked as message, then search, then filter;
            // returning true keeps the page. Default back handling runs only when none is visible.
            if (MessageView1.IsVisible == true)
            {
                MessageView1.IsVisible = false;
                return true;
            }

            if (searchLayout.IsVisible == true)
            {
                searchLayout.IsVisible = false;
                return true;
            }


            if (filterLayout.IsVisible == true)
            {
                filterLayout.IsVisible = false;
                return true;
            }


            base.OnBackButtonPressed();
            return false;
        }

        private void BtnFilter_OnClicked(object sender, EventArgs e)
        {
            filterLayout.IsVisible = true;
        }

        private void BtnStudentFilter_OnClicked(object sender, EventArgs e)
        {
            _conversationPersonType = AcademyEnum.PersonType.Student;
            // Switching the filter rebinds without a key, so any earlier search is cleared.
            BindContext(_id, _type, _conversationPersonType);
            filterLayout.IsVisible = false;
        }

        private void BtnTeacherFilter_OnClicked(object sender, EventArgs e)
        {
            _conversationPersonType = AcademyEnum.PersonType.Teacher;
            BindContext(_id, _type, _conversationPersonType);
            filterLayout.IsVisible = false;
        }

        private async void Btnclosesearch_OnClicked(object sender, EventArgs e)
        {
            try
            {
                await searchLayout.ScaleTo(0.5, 200, Easing.CubicOut);
                searchLayout.IsVisible = false;
                await searchLayout.ScaleTo(1, 1, Easing.CubicIn);
                // Closing search rebinds with an empty key, restoring the unsearched list for the
                // current filter.
                BindContext(_id, _type, _conversationPersonType);
            }
            catch
            {

            }
        }
    }
}
