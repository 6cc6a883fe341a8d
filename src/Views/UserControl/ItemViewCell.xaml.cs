/*
 * Builds a cell for one Item by sizing its layout, frame and image from the given width and
 * height, then showing the item's title and picture, or BookCover.jpg when Pic is null. The
 * constructor then attaches a tap handler that animates the layout before calling the caller's
 * callback.
 */
using System;
using System.Threading.Tasks;
using AcademyMobileApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views.UserControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemViewCell : ViewCell
    {
        Item _obItemView;
        Action _callback;
        public ItemViewCell(Item obItemView, Action callback, int width, int height)
        {
            InitializeComponent();
            _obItemView = obItemView;
            
            _callback = callback;
            try
            {
                
                Itemlayout.HeightRequest = height;
                Itemlayout.WidthRequest = width;
                // The image area is 50 shorter than the cell, e.g. height 300 gives 250, leaving
                // room for the title.
                ItemFrame.HeightRequest =ItemImage.HeightRequest= height-50;
                ItemFrame.WidthRequest = ItemImage.WidthRequest = width;
                ItemImage.Source = obItemView.Pic == null ?  "BookCover.jpg" : obItemView.Pic;
                titleLb.Text = obItemView.Title;

                tap();

            }
            catch
            {

            }
        }

        void tap()//added tap event
        {
            var tap = new TapGestureRecognizer();

            tap.Tapped += async (s, e) =>
            {
                 // The callback waits for this grow, pause and shrink sequence, roughly 250 ms in
                 // all, to finish.
                 await Itemlayout.ScaleTo(1.1, 100, Easing.CubicIn);
                 await Task.Delay(100);
                 await Itemlayout.ScaleTo(1, 50, Easing.CubicOut);
                try
                {
                    try
                    {
                        _callback?.Invoke();

                    }catch
                    {

                    }
                }
                catch (Exception)
                {
                }
            };

            Itemlayout.GestureRecognizers.Add(tap);

        }

    }
}
