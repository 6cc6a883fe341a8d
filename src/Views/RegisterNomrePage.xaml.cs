/*
 * Lists the grades recorded for one registration id. On construction it checks connectivity,
 * fetches the grades through NomreService and binds them to NomreListview1. When there are none,
 * it switches to emptyLayout.
 */
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using Plugin.Connectivity;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    /// <summary>
    /// The grades of one registration, opened from the grades layout of RegDetailsPage.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterNomrePage : ContentPage
    {
        INomreService _nomreService = new NomreService();
        int _rId;

        public RegisterNomrePage(int rId)
        {
            InitializeComponent();
            _rId = rId;
            // Not awaited, so the page appears with the loading overlay while the fetch runs.
            getNomre();
        }

        private async void getNomre()
        {
            // Offline, the fetch is skipped and only this message shows.
            if (!CrossConnectivity.Current.IsConnected)
            {
                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                MessageView1.Icon = "\xf1eb";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
                return;
            }

            try
            {
                Loadingview.IsVisible = true;
                List<TbRegNomre> nomreList = await _nomreService.GetAllNomre(_rId);
                Loadingview.IsVisible = false;

                foreach (var nomre in nomreList)
                {
                    // Prefers the grade type's name when the record carries its type; with
                    // NomreType null, NomreTitle keeps its stored value.
                    nomre.NomreTitle = nomre.NomreType?.NName ?? nomre.NomreTitle;
                }
                NomreListview1.ItemsSource = nomreList;

                // ItemsSource is set even when empty; the empty layout then takes the list's
                // place.
                if (nomreList.Count == 0)
                {
                    NomreListview1.IsVisible = false;
                    emptyLayout.IsVisible = true;
                }
            }
            catch
            {
                // A failed fetch only hides the overlay, so no rows and no message are shown.
                Loadingview.IsVisible = false;
            }
        }
    }
}
