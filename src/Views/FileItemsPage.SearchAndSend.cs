/*
 * Handles the search panel and the file upload for this page. Both search handlers check
 * connectivity, reload the list through BindContext (with the typed key, or with an empty string
 * when closing a search), and then animate searchLayout shut. SendFile builds an UploadFile from
 * the picked filedata, the description text and the page's _fileType, _type and _id fields, sends
 * it through _dataService.AddFile, and on success rebinds with the current search key. Each
 * handler reports offline state, missing input or the outcome through MessageView1, and catches
 * exceptions instead of letting them escape.
 */
using System;
using System.Threading.Tasks;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.ViewModels;
using Plugin.Connectivity;
using Plugin.FilePicker;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    public partial class FileItemsPage : ContentPage
    {
        private async void Btnclosesearch_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // The 1-millisecond scale to full size followed by a 100 ms pause gives a brief
                // pulse before the panel shrinks.
                await searchLayout.ScaleTo(1, 1, Easing.CubicIn);
                await Task.Delay(100);
                // Only a non-empty key triggers a reload, so closing an empty search just hides
                // the panel. When offline with a key, the method returns before the shrink, so the
                // panel stays open and the key is kept.
                if (!string.IsNullOrEmpty(txtkey.Text))
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uF1EB";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                        return;
                    }
                    txtkey.Text = "";
                    // Clearing the key and binding with an empty string brings back the unfiltered
                    // list.
                    BindContext(string.Empty);
                }
                await searchLayout.ScaleTo(0.5, 200, Easing.CubicOut);
                searchLayout.IsVisible = false;
            }
            catch
            {
            }
        }

        private async void Btnsearch1_OnClicked(object sender, EventArgs e)
        {
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uF1EB";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.IsVisible = true;
                    return;
                }
                var key = txtkey.Text;
                // The list is rebound before the animation, so the filter still applies if the
                // animation throws and the catch swallows the exception.
                BindContext(key);
                await searchLayout.ScaleTo(1, 1, Easing.CubicIn);
                await Task.Delay(100);
                await searchLayout.ScaleTo(0.5, 50, Easing.CubicOut);
                searchLayout.IsVisible = false;
            }
            catch
            {
            }
        }

        private async void SendFile(object sender, EventArgs e)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                MessageView1.Icon = "\uF1EB";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
                return;
            }
            // A picked file and a description are both required. filedata is set elsewhere on the
            // page, and a description of only spaces passes this check.
            if (filedata == null || string.IsNullOrEmpty(txtDesc.Text))
            {
                MessageView1.MessageText = "اطلاعات را کامل وارد کنید !!!";
                MessageView1.Icon = "\uE827";
                MessageView1.IconColor = Color.Coral;
                MessageView1.IsVisible = true;
                return;
            }

            try
            {
                var uploadFile = new UploadFile();
                uploadFile.File = filedata.DataArray;
                uploadFile.FileName = filedata.FileName;
                uploadFile.FileTitle = txtDesc.Text;
                uploadFile.FileTypeId = _fileType;
                uploadFile.PersonType = _type;
                uploadFile.PersonId = _id;
                // The loading view replaces the send form while AddFile runs.
                Loadingview.IsVisible = true;
                SendFileLayout.IsVisible = false;
                if (await _dataService.AddFile(uploadFile))
                {
                    MessageView1.IconColor = Color.Green;
                    MessageView1.Icon = "\uE80E";
                    MessageView1.MessageText = "ارسال فایل با موفقیت انجام شد.";
                    // Rebinding with txtkey.Text keeps any active search filter while showing the
                    // new file.
                    BindContext(txtkey.Text);
                    Loadingview.IsVisible = false;
                    SendFileLayout.IsVisible = false;
                    txtDesc.Text = string.Empty;
                    // Resets the path label to its placeholder text. filedata itself is not
                    // cleared, so a second send without picking again reuses the same file data.
                    txtfilelocation.Text = "مسیر فایل";
                }
                else
                {
                    Loadingview.IsVisible = false;
                    SendFileLayout.IsVisible = false;
                    Loadingview.IsVisible = false;
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.Icon = "\uE827";
                    MessageView1.MessageText = "ارسال فایل با خطا مواجه شد !!!";
                }

                // Shown for both success and failure; the catch path shows the failure too.
                MessageView1.IsVisible = true;
            }
            catch
            {
                // An exception from building the request or from AddFile ends up here and shows
                // the same failure message as a false result.
                SendFileLayout.IsVisible = false;
                Loadingview.IsVisible = false;
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.Icon = "\uE827";
                MessageView1.MessageText = "ارسال فایل با خطا مواجه شد !!!";
                MessageView1.IsVisible = true;
            }
        }
    }
}
