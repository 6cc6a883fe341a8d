/*
 * Lists items of one ItemType and routes taps on them: gallery items open a photo browser filled
 * from the gallery service, news items open a details page, and teacher or department items open a
 * course list filtered by that id. The constructor shows an inline message and stops before
 * binding when the device is offline, so the view model, the stored type and the title are set
 * only when online. Tap handling works from the tapped Item's Type and Id. A menu item swaps the
 * application's main page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AcademyMobileApp.Models;
using AcademyMobileApp.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AcademyMobileApp.Services;
using Plugin.Connectivity;
using Stormlion.PhotoBrowser;

namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(false)]
    public partial class ItemsPage : ContentPage
    {
        /// <summary>
        /// Also serves as the page's BindingContext, so the list binds to the items it loads for
        /// the given type.
        /// </summary>
        ItemsViewModel viewModel;
        private AcademyMobileApp.Services.Interfaces.IGalleryService _galleryService;
        /// <summary>
        /// Assigned only after the connectivity check passes; offline it keeps its default value
        /// and SetPage is never called.
        /// </summary>
        private ItemType _type;
        public ItemsPage(ItemType type)
        {
            _galleryService=new GalleryService();
            InitializeComponent();
            btnLogo.IconImageSource = AcademyMobileApp.Helpers.Settings.Logo;
            // Returning here skips binding, so the page shows only the message view and an empty
            // list.
            if (!CrossConnectivity.Current.IsConnected)
            {
                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                MessageView1.Icon = "\uF1EB";
                MessageView1.IconColor=Color.OrangeRed;
                MessageView1.IsVisible = true;
                return;
            }
           
            BindingContext = viewModel = new ItemsViewModel(type);
            _type = type;
            SetPage();
        }

        private void SetPage()
        {
            try
            {

                // A type outside these four cases leaves Title unchanged.
                switch (_type)
                {
                    case ItemType.PhotoGallery:
                        Title = "گالری تصاویر";
                        break;
                    case ItemType.News:
                        Title = "اخبار";
                        break;
                    case ItemType.Department:
                        Title = "دپارتمان";
                        break;
                    case ItemType.Teachers:
                        Title = "مدرسین";
                        break;
                }
            }
            catch
            {
            }
        }

        private async void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        private async void ItemListview1_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // A non-Item tap or a non-numeric Id throws here or at Convert.ToInt32 and is
                // swallowed by the outer catch, so the tap does nothing.
                var model = (Item)e.Item;
                if (model.Type == ItemType.PhotoGallery)
                {
                    try
                    {
                        // Connectivity is checked again because it may have dropped since the page
                        // was built.
                        if (!CrossConnectivity.Current.IsConnected)
                        {
                            MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                            MessageView1.Icon = "\uF1EB";
                            MessageView1.IconColor=Color.OrangeRed;
                            MessageView1.IsVisible = true;
                            return;
                        }
                        Loadingview.IsVisible = true;
                        var photoList= new List<Photo>();
                        // Each gallery entry becomes a Photo whose URL and title come from its
                        // address and name.
                        var galleryList=await _galleryService.GetGalleryByCatId(Convert.ToInt32(model.Id),0,100);
                        // With no entries nothing opens, but the loading overlay is still hidden
                        // below.
                        if (galleryList.Count > 0)
                        {
                            foreach (var gallery in galleryList)
                            {
                                var photo = new Photo();
                                photo.URL = gallery.GalleryAddress;
                                photo.Title = gallery.GalleryName;
                                photoList.Add(photo);
                            }

                            var photoBrowser = new PhotoBrowser
                            {
                                Photos = photoList,
                                ActionButtonPressed = (index)=> 
                                {
                                    // The action button closes the browser rather than offering
                                    // any other action.
                                    PhotoBrowser.Close();

                                },
                                EnableGrid = true
                            };

                            photoBrowser.Show ();
                        
                        }
                        Loadingview.IsVisible = false;
                        photoList = null;
                    }
                    catch 
                    {
                        // The overlay must be hidden here too, or a failed fetch would leave it
                        // covering the list; the failure is shown instead.
                        Loadingview.IsVisible = false;
                        MessageView1.MessageText = "خطا در واکشی اطلاعات !!!";
                        MessageView1.Icon = "\uE827";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                    }

                }
                // These checks are separate ifs, but an item has one Type, so at most one branch
                // runs per tap.
                if (model.Type == ItemType.News)
                {
                    await Navigation.PushAsync(new NewsDetailsPage(new NewsShortInfo()
                    {
                        NewsId = Convert.ToInt32(model.Id),
                        NewsPic = model.Pic,
                        NewsDate = model.Text,
                        NewsTitle = model.Title
                    }));
                }
                if (model.Type == ItemType.Teachers)
                {
                    var teacherId = Convert.ToInt32(model.Id);
                    // The teacher id goes in the second argument and the title in the fifth; the
                    // department branch below uses the fourth and sixth instead, leaving the other
                    // slot zero or empty.
                    await Navigation.PushAsync(new CourseItemsPage(0, teacherId, 1, 0,model.Title,""));

                }
                if (model.Type == ItemType.Department)
                {
                    var departmentId = Convert.ToInt32(model.Id);
                    await Navigation.PushAsync(new CourseItemsPage(0, 0, 1, departmentId,"",model.Title));

                }
                model = null;
            }
            catch (Exception)
            {
            }
        }

        private void MenuItem_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // Replacing MainPage discards this page and its whole navigation stack instead of
                // popping back.
                Application.Current.MainPage = new MainPage();

            }
            catch
            {
            }
        }
    }
}
