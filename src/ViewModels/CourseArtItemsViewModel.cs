/*
 * Backs a paged list of TeacherArt records for one course, chosen by cId and filtered by a search
 * key. The constructor stores cId, then starts the course art count and the first-page request
 * without awaiting them. The count sets _CountSearch and the empty flag. The first page and the
 * later pages from OnLoadMore are appended to Items until its size reaches the count.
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
    public class CourseArtItemsViewModel:INotifyPropertyChanged
    {
        public IArtService _artDataService=new ArtService();

        private bool _isBusy;
        private bool _empty;
        /// <summary>
        /// Course id used by the count call and the first-page call; OnLoadMore uses the
        /// constructor's cId parameter, which holds the same value.
        /// </summary>
        private int _cId;
        private const int PageSize = 10;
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
        /// Not awaited by the constructor; the course count fills _CountSearch, falls back to 0 on
        /// any exception, and any value not above 0 marks the list empty.
        /// </summary>
        private async void SetCount(string key)
        {

            try
            {
                var count = await _artDataService.GetAllCourseArtCount(_cId, key);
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
        public CourseArtItemsViewModel(int cId,string key = "")
        {
            _cId = cId;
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
                         // Page index times PageSize gives the offset: 30 loaded items give page 3
                         // and a request for items 30 to 39.
                         var items = await _artDataService.GetAllCourseArt(cId,page * PageSize, PageSize, key);

                         IsBusy = false;

                         return items;
                     }
                     catch( Exception ex)
                     {
                         IsBusy = false;
                         return null;
                     }
                 },
                 OnCanLoadMore = () =>
                 {
                     // Paging continues only while fewer items are held than the course count
                     // reports.
                     return Items.Count < _CountSearch;
                    
                 }
             };
            DownloadDataAsync(key);

        }
        /// <summary>
        /// First page at offset 0; an exception from the request sets empty to true.
        /// </summary>
        async Task DownloadDataAsync(string key = "")
        {
            try
            {

                var articles = await _artDataService.GetAllCourseArt(_cId, 0, PageSize, key);

                Items.AddRange(articles);
            }
            catch (Exception ex)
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
