/*
 * Searches the registered students, shows a tapped student's grades and posts a new grade for that
 * student. The search handlers shrink and hide the search panel, then rebuild the view model from
 * _cid and the search key, which the close handler clears first. Tapping a student stores its
 * RegId in _rid and loads that student's grades through _nomreService. The save handler needs that
 * _rid, and it also needs _nomreTypeList, filled in OnAppearing, to turn the picked type name back
 * into an id. All outcomes and errors appear in MessageView1.
 */
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.ViewModels;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    public partial class RegStudentsItemsPage : ContentPage
    { private async void btnsearch1_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                // Scale is first set back to 1 in one millisecond, because the previous press left
                // the hidden panel at 0.5. The panel then shrinks to half size over 50 ms before
                // it is hidden.
                await searchLayout.ScaleTo(1, 1, Easing.CubicIn);

                await Task.Delay(100);

                await searchLayout.ScaleTo(.5, 50, Easing.CubicOut);
                searchLayout.IsVisible = false;
                // When offline, the panel is still hidden but the view model and list stay as they
                // were.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uF1EB";
                    MessageView1.IconColor = Color.OrangeRed;

                    MessageView1.IsVisible = true;
                }
                else
                {
                    // The new view model reuses the old one's MessageAction, so viewModel must
                    // already exist; a null one throws into the empty catch and nothing visible
                    // happens.
                    this.BindingContext = this.viewModel = new RegStudentsViewModel(_cid, txtkey.Text, viewModel.MessageAction); 
                }
            }
            catch { }
        }

        private async void ItemListview1_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // Only when _type is 0 does a tap load grades; for any other value the tap does
                // nothing.
                if (_type == 0)
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uF1EB";
                        MessageView1.IconColor = Color.OrangeRed;

                        MessageView1.IsVisible = true;
                    }
                    else
                    {

                        // The student list is rebuilt with the current search key before the
                        // grades are fetched.
                        this.BindingContext = this.viewModel = new RegStudentsViewModel(_cid, txtkey.Text, viewModel.MessageAction);
                        // If the tapped item is not a StudentShortInformation, item is null and
                        // the next member access throws into the catch, which shows the
                        // grade-fetch error.
                        var item = e.Item as StudentShortInformation;

                       
                        // The list is shown and the empty placeholder hidden before the fetch, and
                        // they are swapped back when the result has no rows.
                        NomreListview1.IsVisible = true;
                        emptynomreLayout.IsVisible = false;
                        Loadingview.IsVisible = true;
                        // _rid is set before the fetch, so a later save targets this student even
                        // if loading the grades fails.
                        _rid = item.RegId;
                        lblStudentName.Text = item.SName;
                        var lst = await _nomreService.GetAllNomre(item.RegId);
                        Loadingview.IsVisible = false;
                        // NomreTitle is copied from the related grade type so the list can show
                        // its name; a grade that comes back without its NomreType has no title.
                        foreach (var l in lst)
                        {
                            l.NomreTitle = l.NomreType?.NName;
                        }

                        NomreListview1.ItemsSource = lst;
                        NomreView.IsVisible = true;
                        if (lst.Count == 0)
                        {
                            NomreListview1.IsVisible = false;
                            emptynomreLayout.IsVisible = true;
                        }
                    }
                }
            }
            catch
            {
                Loadingview.IsVisible = false;
                MessageView1.MessageText = "خطا در واکشی لیست نمره ها !!!";
                MessageView1.Icon = "\uE827";
                MessageView1.IconColor = Color.OrangeRed;

                MessageView1.IsVisible = true;
            }
        }
        /// <summary>
        /// Same shrink sequence as the search button but over 200 ms, and here the panel is hidden
        /// only after the key is handled.
        /// </summary>
        async void btnclosesearch_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                _ = await searchLayout.ScaleTo(1, 1, Easing.CubicIn);

                await Task.Delay(100);

                _ = await searchLayout.ScaleTo(.5, 200, Easing.CubicOut);
                // An empty key just hides the panel; only a non-empty key, while online, clears it
                // and reloads the students.
                if (!string.IsNullOrEmpty(txtkey.Text))
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uF1EB";
                        MessageView1.IconColor = Color.OrangeRed;

                        MessageView1.IsVisible = true;
                    }
                    else
                    {
                        // The key is cleared before the view model is built, so the new view model
                        // receives an empty key.
                        txtkey.Text = "";
                        this.BindingContext = this.viewModel = new RegStudentsViewModel(_cid, txtkey.Text, viewModel.MessageAction);
                    }
                }
                searchLayout.IsVisible = false;
            }
            catch
            {
            }
        }

        private async void btnRegNomre_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uF1EB";
                    MessageView1.IconColor = Color.OrangeRed;

                    MessageView1.IsVisible = true;
                }
                else
                {
                    var nomre = new TbRegNomre();
                    // _rid is 0 until a student has been tapped, so no grade can be saved before a
                    // selection.
                    if (_rid == 0)
                    {
                        MessageView1.MessageText = "هیچ هنرجویی انتخاب نشده است !!!";
                        MessageView1.Icon = "\uE827";
                        MessageView1.IconColor = Color.OrangeRed;

                        MessageView1.IsVisible = true;
                        return;
                    }
                    // The picker holds only names, so the id is found by name, and the first type
                    // with a matching name wins. For example, with types {3, "A"} and {5, "B"} and
                    // "B" selected, nId is 5. A type whose NName is null makes Equals throw, and
                    // the outer catch shows the save error.
                    int? nId = _nomreTypeList.FirstOrDefault(n => n.NName.Equals(NomreTypePicker.SelectedItem))?.NId;
                    if (!nId.HasValue)
                    {
                        MessageView1.MessageText = "نوع نمره مشخص نشده است !!!";
                        MessageView1.Icon = "\uE827";
                        MessageView1.IconColor = Color.OrangeRed;

                        MessageView1.IsVisible = true;
                        return;
                    }
                    // An id of 0 is rejected with the same message as a missing type.
                    if (nId.HasValue && nId == 0)
                    {
                        MessageView1.MessageText = "نوع نمره مشخص نشده است !!!";
                        MessageView1.Icon = "\uE827";
                        MessageView1.IconColor = Color.OrangeRed;

                        MessageView1.IsVisible = true;
                        return;
                    }
                    // The grade text is only checked for being non-empty; it is sent as a string
                    // without being parsed as a number.
                    if (string.IsNullOrEmpty(txtNomre.Text))
                    {
                        MessageView1.MessageText = "مقدار نمره را وارد کنید !!!";
                        MessageView1.Icon = "\uE827";
                        MessageView1.IconColor = Color.OrangeRed;

                        MessageView1.IsVisible = true;
                        return;
                    }

                    // AdId is the same fixed value for every grade posted from this page.
                    nomre.AdId = 4;
                    nomre.NId = nId;
                    nomre.RId = _rid;
                    nomre.RnNomre = this.txtNomre.Text;
                    Loadingview.IsVisible = true;
                    // The loading view covers only the await; a thrown exception is hidden again
                    // by the outer catch.
                    var added = await _nomreService.PostNomre(nomre);
                    Loadingview.IsVisible = false;
                   
                    // PostNomre reports failure as false. An exception instead goes to the outer
                    // catch, which hides the loading view and shows the same error message.
                    if (added)
                    {
                        MessageView1.MessageText = "نمره با موفقیت ثبت شد.";
                        MessageView1.Icon = "\uE80E";
                        MessageView1.IconColor = Color.Green;
                        MessageView1.IsVisible = true;
                        // After a successful save the grade list is loaded again. A failure in
                        // this reload hides the loading view and shows the fetch error in place of
                        // the success message.
                        try
                        {
                            NomreListview1.IsVisible = true;
                            emptynomreLayout.IsVisible = false;
                            Loadingview.IsVisible = true;
                            // The reload uses _rid, so it shows the grades of the student who was
                            // just saved.
                            var lst = await _nomreService.GetAllNomre(_rid);
                            Loadingview.IsVisible = false;
                            foreach (var l in lst)
                            {
                                // As in the tap handler, a grade without a NomreType gets a null
                                // title.
                                l.NomreTitle = l.NomreType?.NName;
                            }

                            NomreListview1.ItemsSource = lst;
                            NomreView.IsVisible = true;
                            if (lst.Count == 0)
                            {
                                NomreListview1.IsVisible = false;
                                emptynomreLayout.IsVisible = true;
                            }
                        }
                        catch
                        {
                            Loadingview.IsVisible = false;
                            MessageView1.MessageText = "خطا در واکشی لیست نمره ها !!!";
                            MessageView1.Icon = "\uE827";
                            MessageView1.IconColor = Color.OrangeRed;

                            MessageView1.IsVisible = true;
                        }
                    }
                    else
                    {
                        MessageView1.MessageText = "خطا در ثبت نمره !!!";
                        MessageView1.Icon = "\uE827";
                        MessageView1.IconColor = Color.OrangeRed;

                        MessageView1.IsVisible = true;
                    }
                }
            }
            catch 
            {
                Loadingview.IsVisible = false;
                MessageView1.MessageText = "خطا در ثبت نمره !!!";
                MessageView1.Icon = "\uE827";
                MessageView1.IconColor = Color.OrangeRed;

                MessageView1.IsVisible = true;
            }





        }

        /// <summary>
        /// This runs each time the page appears, so the types are fetched again and the picker
        /// selection goes back to the first type.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {


             
              

                // The save handler reads this field, so a failed fetch here makes its type lookup
                // fail.
                _nomreTypeList =  await _nomreService.GetNomreType();

                // A null result leaves the picker as it was and shows no message.
                if (_nomreTypeList != null)
                {
                    var typeNames = new List<string>();
                    foreach (var item in _nomreTypeList)
                    {
                        typeNames.Add(item.NName);

                    }

                    NomreTypePicker.ItemsSource = typeNames;
                    // An empty type list makes this index throw, and the catch then shows the
                    // type-fetch error.
                    NomreTypePicker.SelectedItem = NomreTypePicker.ItemsSource[0];
                }
            }
            catch
            {
                MessageView1.MessageText = "خطا در واکشی لیست نوع نمره ها !!!";
                MessageView1.Icon = "\uE827";
                MessageView1.IconColor = Color.OrangeRed;

                MessageView1.IsVisible = true;
            }
        }
    }
}
