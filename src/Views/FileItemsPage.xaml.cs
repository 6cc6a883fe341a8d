/*
 * Lists the files stored for one person, identified by the id and person type given to the
 * constructor, and lets the user upload a new file for that person. Listing goes through
 * FilesViewModel, which BindContext rebuilds and sets as the binding context. Uploading is a
 * chain: PickButton fills filedata, the picker sets _fileType, and BtnSend validates these with
 * the description before calling AddFile. Overlays (message, loading, send form, search) are plain
 * visibility flags, which the back button closes one at a time.
 */
using AcademyMobileApp.Services;
using AcademyMobileApp.ViewModels;
using Plugin.Connectivity;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using AcademyMobileApp.Services.Interfaces;

namespace AcademyMobileApp.Views
{
    [DesignTimeVisible(false)]
    public partial class FileItemsPage : ContentPage
    {
        /// <summary>
        /// Replaced by a new instance on every BindContext call.
        /// </summary>
        FilesViewModel viewModel;
        Models.AcademyEnum.PersonType _type;
        public IFilesService _dataService = new FilesService();

        int _id;
        FileData filedata;
        /// <summary>
        /// Starts at 1 to match the first picker item, which SetFileTypePicker selects by default.
        /// </summary>
        int _fileType = 1;

        public FileItemsPage(int id, Models.AcademyEnum.PersonType type)
        {
            InitializeComponent();

            // Returning here leaves _id and _type at their defaults, the picker empty and no view
            // model bound.
            if (!CrossConnectivity.Current.IsConnected)
            {
                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                MessageView1.Icon = "\uF1EB";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
                return;
            }

            _type = type;
            _id = id;

            tap();

            SetFileTypePicker();
            // BindContext catches its own view-model errors, so this outer catch only swallows
            // anything else.
            try
            {
                BindContext(string.Empty);
            }
            catch { }
            
        }



        async void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
           
        }
        void ItemListview1_OnItemTapped(object sender, ItemTappedEventArgs e)
        {

        }


        async void BtnSearch_OnClicked(object sender, EventArgs e)
        {
            try
            {
                searchLayout.IsVisible = true;
                // Snapping to half size in 1 ms and growing back to full size over 200 ms gives
                // the panel a pop-in effect; animation errors are ignored.
                await searchLayout.ScaleTo(0.5, 1, Easing.CubicIn);
                await Task.Delay(100);
                await searchLayout.ScaleTo(1, 200, Easing.CubicOut);
            }
            catch
            {

            }
        }

        void tap()
        {
        }
        
        /// <summary>
        /// The order of these four items fixes the index-to-type mapping in
        /// FileTypePicker_OnSelectedIndexChanged.
        /// </summary>
        void SetFileTypePicker()
        {
            var listitems = new List<string>();
            listitems.Add("تصویر");
            listitems.Add("موسیقی");
            listitems.Add("ویدئو");
            listitems.Add("فایل");

            FileTypePicker.ItemsSource = listitems;
            FileTypePicker.SelectedItem = FileTypePicker.ItemsSource[0];
        }
        void FileTypePicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            // Index -1 means nothing is selected, and _fileType then keeps its previous value.
            if (selectedIndex != -1)
            {
                int filetype = 0;
                // Each index maps to index plus one, so the third item (index 2) gives file type
                // 3.
                switch (selectedIndex)
                {
                    case 0: filetype = 1;
                        break;
                    case 1: filetype = 2;
                        break;
                    case 2: filetype = 3;
                        break;
                    case 3: filetype = 4;
                        break;
                }
                _fileType = filetype;
            }

        }

        /// <summary>
        /// Each press closes only the first visible overlay in this order (message, loading, send
        /// form, search) and returns true to consume the press. Only when none is visible does
        /// navigation go ahead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (MessageView1.IsVisible)
            {
                MessageView1.IsVisible = false;
                return true;
            }
            if (Loadingview.IsVisible)
            {
                Loadingview.IsVisible = false;
                return true;
            }
            if (SendFileLayout.IsVisible)
            {
                SendFileLayout.IsVisible = false;
                return true;
            }
            if (searchLayout.IsVisible)
            {
                searchLayout.IsVisible = false;
                return true;
            }


            base.OnBackButtonPressed();
            return false;
        }
        /// <summary>
        /// Checks run in order (connection, picked file, description, file type), and the loading
        /// overlay appears only after all of them pass.
        /// </summary>
        async void BtnSend_OnClicked(object sender, EventArgs e)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                MessageView1.Icon = "\uF1EB";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
                return;
            }

            // The file-name box is cleared after a successful send, so a new pick is needed even
            // though filedata still holds the old file.
            if (filedata == null || string.IsNullOrEmpty(txtfilelocation.Text))
            {
                await DisplayAlert("انتخاب فایل جهت ارسال !!!", "ابتدا فایل موردنظر را جهت ارسال انتخاب کنید", "OK");
                return;
            }
            if (string.IsNullOrEmpty(txtDesc.Text))
            {
                MessageView1.MessageText = "اطلاعات را کامل وارد کنید !!!";
                MessageView1.Icon = "\uE827";
                MessageView1.IconColor = Color.Coral;
                MessageView1.IsVisible = true;
                return;
            }
            // A null SelectedItem becomes null through ?. and counts as empty.
            if (string.IsNullOrEmpty(FileTypePicker.SelectedItem?.ToString()))
            {
                await DisplayAlert("انتخاب نوع فایل !!!", "نوع فایل را انتخاب کنید", "OK");
                return;
            }
            Loadingview.IsVisible = true;


            try
            {
                // The upload carries the picked bytes and name, the description as title, the
                // mapped _fileType, and the page's person type and id.
                var response = await _dataService.AddFile(new Models.UploadFile { File = filedata.DataArray, FileName = filedata.FileName, FileTitle = txtDesc.Text,
                    FileTypeId = _fileType, PersonType = _type, PersonId = _id });

                // True is success; on false the failure is shown to the user.
                if (response)
                {
                    // Rebinding with an empty key reloads the list so the new file shows up.
                    BindContext(string.Empty);
                    Loadingview.IsVisible = false;
                    txtfilelocation.Text = null;
                    txtDesc.Text = null;
                    await DisplayAlert("پیام سیستم !!!", "ارسال فایل با موفقیت انجام شد", "بستن");
                    SendFileLayout.IsVisible = false;
                }
                else
                {
                    Loadingview.IsVisible = false;
                    await DisplayAlert("پیام سیستم !!!", "ارسال فایل با خطا مواجه شد !!!", "بستن");
                }
            }
            catch
            {
                // The loading overlay is hidden only after the alert is dismissed.
                await DisplayAlert("خطا در ارتباط !!!", "لطفا مجدد تلاش کنید", "بستن");
                Loadingview.IsVisible = false;
            }
        }


        async void PickButton_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // If the picker yields null, filedata becomes null before FileName throws into the
                // empty catch, so BtnSend then refuses to send.
                filedata = await CrossFilePicker.Current.PickFile();
                txtfilelocation.Text = filedata.FileName;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Swaps the search panel for the upload form; back dismisses the form again.
        /// </summary>
        void BtnUpload_OnClicked(object sender, EventArgs e)
        {
            searchLayout.IsVisible = false;
            SendFileLayout.IsVisible = true;
        }
        /// <summary>
        /// The key goes to the view model as the list filter, and the constructor passes an empty
        /// one.
        /// </summary>
        void BindContext(string key)
        {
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
                // The delegate captures the same key, so a reload requested by the view model
                // rebuilds it with the same filter.
                viewModel = new FilesViewModel(_id, _type, key,delegate { BindContext(key); });
                BindingContext = viewModel;
            }
            catch
            {
                MessageView1.MessageText = "خطا در واکشی اطلاعات !!!";
                MessageView1.Icon = "\uE827";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
            }
        }
    }
}
