/*
 * Shows an item's title in a layout sized to the given width and height, and on tap plays a short
 * grow-and-shrink animation before running the supplied callback.
 */
using System;
using AcademyMobileApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace AcademyMobileApp.Views.UserControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FinancialItemViewCell : ViewCell
    {
        Models.Item _obItemView;
        Action _callback;


        public FinancialItemViewCell(Models.Item obItemView, Action callback, int width, int height)
        {
            InitializeComponent();
            _obItemView = obItemView;
            _callback = callback;
            // Any setup error, such as a null item, is swallowed and leaves the cell without a tap
            // handler.
            try
            {
                Itemlayout.HeightRequest = height;
                Itemlayout.WidthRequest = width;
                titleLb.Text = obItemView.Title;
                tap();
            }
            catch
            {
            }


        }

        void tap()
        {
            TapGestureRecognizer imagetap = new TapGestureRecognizer();
            imagetap.Tapped += async (s, e) =>
            {


                // The pulse takes about 250 ms (100 up to 1.1, a 100 pause, 50 back) and the
                // callback waits for it to finish.
                await Itemlayout.ScaleTo(1.1, 100, Easing.CubicIn);
                await Task.Delay(100);
                await Itemlayout.ScaleTo(1, 50, Easing.CubicOut);

                try
                {
                    // Exceptions thrown by the callback are discarded.
                    _callback?.Invoke();
                }
                catch
                {
                    return;
                }
            };
            Itemlayout.GestureRecognizers.Add(imagetap);
        }



       
    }
}
