/*
 * Backs a paged list of TeacherArt records from the art service's admin queries, filtered by a
 * search key. The constructor starts a count request and a first-page request and awaits neither.
 * The count fills _CountSearch and the empty flag, and the first page is appended to Items. Later
 * pages come through the collection's OnLoadMore callback, and OnCanLoadMore compares the loaded
 * size against _CountSearch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Extended;

namespace AcademyMobileApp.ViewModels
{
    public class ArtItemsViewModel:INotifyPropertyChanged
    {
        public IArtService _artDataService=new ArtService();

        private bool _isBusy;
        private bool _empty;
        private const int PageSize = 10;
        /// <summary>
        /// Total reported by the count request; it stays 0 until that request finishes or if it
        /// throws, and while it is 0 OnCanLoadMore returns false.
        /// </summary>
        private int _CountSearch;
        public bool empty
        {
            get => _empty;
            set
            {
                _empty = value;
                OnPropertyChanged();
            }
        }
        public InfiniteScrollCollection<TeacherArt> Items { get; }


        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Runs as async void, so the constructor does not wait for it; exceptions from the count
        /// call are caught here, and a count of 0 or less sets empty to true.
        /// </summary>
        private async void SetCount(string key)
        {

            try
            {
                var count = await _artDataService.GetAllAdminArtCount(key);
                _CountSearch = Convert.ToInt32(count);
            }
            catch
            {
                _CountSearch = 0;
            }

            if (_CountSearch <=0)
            {
                empty = true;
            }
            else
            {
                empty = false;
            }
        }
        public ArtItemsViewModel(string key = "")
        {
            SetCount(key);
            Items = new InfiniteScrollCollection<TeacherArt>
             {

                 OnLoadMore = async () =>
                 {
                     try
                     {
                         IsBusy = true;

                         // load the next page
                         var page = Items.Count / PageSize;
                         // The offset is the number of whole pages already held: with 20 items
                         // loaded, page is 2 and the request skips 20 and takes 10.
                         var items = await _artDataService.GetAllAdminArt(page * PageSize, PageSize, key);

                         IsBusy = false;

                         return items;
                     }
                     catch
                     {
                         IsBusy = false;
                         return null;
                     }
                 },
                 OnCanLoadMore = () =>
                 {
                     // With a total of 25 and 20 loaded this is true; once 25 are held, no further
                     // page is requested.
                     return Items.Count < _CountSearch;
                    
                 }
             };
            DownloadDataAsync(key);

        }
        /// <summary>
        /// Loads offset 0 into Items; an exception here sets empty to true even if the count
        /// reported records.
        /// </summary>
        async Task DownloadDataAsync(string key = "")
        {
            try
            {

                var articles = await _artDataService.GetAllAdminArt(0, PageSize, key);

                Items.AddRange(articles);
            }
            catch
            {
                empty = true;
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
