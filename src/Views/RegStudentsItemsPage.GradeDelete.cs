/*
 * Deletes one grade chosen from a list item's context menu and then refreshes the grade list.
 * After the user confirms, it checks connectivity and calls the grade service's delete with the
 * item's RnId. It reports the outcome through the shared MessageView1 banner. Only after a
 * successful delete does it refetch all grades for the current _rid and switch between the list
 * and the empty-state layout. The loader, banner, list views and service are fields shared with
 * the rest of the partial page class.
 */
using AcademyMobileApp.Models;
using AcademyMobileApp.ViewModels;
using AcademyMobileApp.Views;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AcademyMobileApp.Services;
using Newtonsoft.Json;
using FFImageLoading.Forms;
using TEditor;
using Plugin.Connectivity;

namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegStudentsItemsPage : ContentPage
    {
        /// <summary>
        /// Being async void, this handler has nothing awaiting it, so the outer try/catch is the
        /// only place its exceptions are handled.
        /// </summary>
        async void MenuItem_Delete(object sender, EventArgs e)
        {
            try
            {
                // Only the accept button continues; declining leaves the page untouched.
                if (await DisplayAlert("", "از حذف این نمره مطمئن هستید؟", "بله", "خیر")==true)
                {
                    // Connectivity is checked after confirmation, so when offline the user gets a
                    // warning and no service call is made.
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                        MessageView1.Icon = "\uf1eb";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                    }
                    else if (sender is MenuItem mi)
                    {
                        // The grade comes from the menu item's binding context; if that is not a
                        // TbRegNomre, the next use throws and the outer catch hides the loader and
                        // shows the delete error.
                        var selectItem = mi.BindingContext as TbRegNomre;

                        // The loader stays visible while the delete runs; if the call throws, the
                        // outer catch hides it.
                        Loadingview.IsVisible = true;
                        
                        var isOk = await _nomreService.DeleteNomre(selectItem.RnId);
                        Loadingview.IsVisible = false;

                        // On a false result the method returns before the reload, so the list
                        // keeps showing the grade, which was not removed.
                        if (isOk)
                        {


                            MessageView1.MessageText = "نمره با موفقیت حذف شد.";
                            MessageView1.Icon = "\ue80e";
                            MessageView1.IconColor = Color.Green;
                            MessageView1.IsVisible = true;

                            


                        }
                        else
                        {
                            MessageView1.MessageText = "خطا در حذف نمره !!!";
                            MessageView1.Icon = "\ue827";
                            MessageView1.IconColor = Color.OrangeRed;
                            MessageView1.IsVisible = true;
                            return;
                        }

                        

                        // The reload has its own try, so a fetch failure shows the fetch error and
                        // overwrites the success text, which shares the same banner.
                        try
                        {
                            // The list is shown before fetching to undo an earlier empty state;
                            // the count check below switches it back if nothing returns.
                            NomreListview1.IsVisible = true;
                            emptynomreLayout.IsVisible = false;
                            Loadingview.IsVisible = true;
                            var list = await _nomreService.GetAllNomre(_rid);
                            Loadingview.IsVisible = false;


                            // A null list makes this foreach throw, which lands in the inner catch
                            // as a fetch error.
                            foreach (var item in list)
                            {
                                // Each item's title is copied from its NomreType; an item with a
                                // null NomreType gets no title.
                                item.NomreTitle = item.NomreType?.NName;
                            }

                            NomreListview1.ItemsSource = list;
                            NomreView.IsVisible = true;

                            // After the last grade is deleted, Count is 0, so the empty layout
                            // replaces the list while NomreView stays visible.
                            if (list.Count == 0)
                                {
                                NomreListview1.IsVisible = false;
                                emptynomreLayout.IsVisible = true;
                            }
                        }
                        catch (Exception ee)
                        {
                            Loadingview.IsVisible = false;
                            MessageView1.MessageText = "خطا در واکشی لیست نمره ها !!!";
                            MessageView1.Icon = "\ue827";
                            MessageView1.IconColor = Color.OrangeRed;
                            MessageView1.IsVisible = true;
                        }
                    }

                }
                
            }
            catch (Exception ee)
            {
                // This catches failures from the dialog, the delete call, or a null binding
                // context, any of which can happen while the loader is showing.
                Loadingview.IsVisible = false;
                MessageView1.MessageText = "خطا در حذف نمره !!!";
                MessageView1.Icon = "\ue827";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
            }
        }


    }
}
