/*
 * Builds and saves a teacher's article from this page's form, in either a new or an edit mode.
 * LoadArt fills the form from _teacherArt when editing and sets up the group picker list. Confirm
 * checks the form and connectivity, then sends a TeacherArt built from _artCatId, _artText, the
 * title and any picked file to _artService. It reports the outcome through MessageView1 and
 * invokes _callback after a successful save.
 */
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using AcademyMobileApp.ViewModels;
using Plugin.Connectivity;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static AcademyMobileApp.Models.AcademyEnum;

namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewTeacherArtPage : ContentPage
    {
        /// <summary>
        /// Any exception here is swallowed without a message, so a failure leaves the form partly
        /// filled.
        /// </summary>
        private async void LoadArt()
        {
            try
            {
                if (_mode == PageMode.New)
                {
                    tbTeacherArt = new TbTeacherArt();
                }
                else
                {
                    // In edit mode the fields are copied one by one into a new TbTeacherArt rather
                    // than assigning _teacherArt itself.
                    tbTeacherArt = new TbTeacherArt();
                    tbTeacherArt.TArtId = _teacherArt.TArtId;
                    tbTeacherArt.RegDate = _teacherArt.RegDate;
                    tbTeacherArt.TArtAllow = _teacherArt.TArtAllow;
                    tbTeacherArt.TArtCatId = _teacherArt.TArtCatId;
                    tbTeacherArt.TArtPic = _teacherArt.TArtPic;
                    tbTeacherArt.TArtText = _teacherArt.TArtText;
                    tbTeacherArt.TArtTitle = _teacherArt.TArtTitle;
                    txtGroup.Text = _teacherArt.ArtCatName;
                    // An article with no category leaves _artCatId at 0, so a group must be picked
                    // before saving.
                    _artCatId = _teacherArt.TArtCatId ?? 0;
                    ArtImage.Source = _teacherArt.TArtPic;
                    txtTitle.Text = _teacherArt.TArtTitle;
                    GetData();
                }

                // Runs in both modes, so the group list is available for new and edited articles
                // alike.
                ArtGroupView.BindingContext = new TeacherArtGroupItemsViewModel(Settings.Id, "");
            }
            catch
            {
            }
        }

        private async void Confirm()
        {
            try
            {
                TeacherArt model = new TeacherArt();

                // An edited article with a group name shown but no category id still fails here
                // because _artCatId is 0.
                if (string.IsNullOrEmpty(txtTitle.Text) ||
                    string.IsNullOrEmpty(txtGroup.Text) ||
                    _artCatId == 0 ||
                    string.IsNullOrEmpty(_artText))
                {
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.Icon = "\uE827";
                    MessageView1.MessageText = "اطلاعات را کامل وارد کنید!!!";
                    MessageView1.IsVisible = true;
                    return;
                }

                // Connectivity is checked only after the form passes, so an incomplete form shows
                // the incomplete-data message even when offline.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uF1EB";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.IsVisible = true;
                    return;
                }

                model.TArtCatId = _artCatId;
                model.TArtText = _artText;
                model.TArtTitle = txtTitle.Text;

                // Picture bytes are sent only when a new file was picked; otherwise TArtPicByte
                // keeps its default, including in edit mode.
                if (filedata != null)
                {
                    model.TArtPicByte = filedata.DataArray;
                }

                // The loading overlay stays up while the service call is awaited and is hidden as
                // soon as it returns, before the result is shown.
                this.Loadingview.IsVisible = true;


                if (_mode == PageMode.New)
                {
                    var result = await this._artService.AddArt(model);
                    this.Loadingview.IsVisible = false;
                    if (result)
                    {
                        MessageView1.IconColor = Color.Green;
                        MessageView1.Icon = "\uE80E";
                        MessageView1.MessageText = "مقاله با موفقیت ثبت شد.";
                        // callback
                        _callback?.Invoke();
                    }
                    else
                    {
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.Icon = "\uE827";
                        MessageView1.MessageText = "خطا در ثبت مقاله !!!";
                    }
                }
                else
                {
                    // Only the id comes from the loaded article; every other field comes from the
                    // form.
                    model.TArtId = _teacherArt.TArtId;

                    var result = await this._artService.EditArt(model);
                    this.Loadingview.IsVisible = false;
                    if (result)
                    {
                        MessageView1.IconColor = Color.Green;
                        MessageView1.Icon = "\uE80E";
                        MessageView1.MessageText = "مقاله با موفقیت ثبت شد.";
                        // callback
                        _callback?.Invoke();
                    }
                    else
                    {
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.Icon = "\uE827";
                        MessageView1.MessageText = "خطا در ثبت مقاله !!!";
                    }
                }

                // Shows the success or failure message set by either branch; the early returns
                // above show their own message.
                MessageView1.IsVisible = true;
            }
            catch (Exception)
            {
                // Hides the overlay so a throwing service call does not leave the page stuck on
                // loading.
                this.Loadingview.IsVisible = false;
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.Icon = "\uE827";
                MessageView1.MessageText = "خطا در ثبت مقاله !!!";
                MessageView1.IsVisible = true;
            }
        }

        private async void ArtGroup_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Reveals the group list whose binding context LoadArt set.
                ArtGroupView.IsVisible = true;
            }
            catch (Exception)
            {
            }
        }
    }
}
