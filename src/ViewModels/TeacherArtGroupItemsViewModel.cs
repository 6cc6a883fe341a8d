/*
 * Backs an infinitely scrolling list of one teacher's art groups, optionally filtered by a search
 * key. The constructor starts two unawaited calls: SetCount fetches the total into _CountSearch
 * and sets empty, and DownloadDataAsync loads the first page of 10. After that, the
 * InfiniteScrollCollection asks OnCanLoadMore whether Items is still shorter than the total. If it
 * is, it calls OnLoadMore for the next page, with IsBusy raised around each fetch.
 */
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Forms.Extended;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace AcademyMobileApp.ViewModels
{
    public class TeacherArtGroupItemsViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        bool _isBusy;

        /// <summary>
        /// True when the count is zero, negative or failed, or when the first page fails to load.
        /// </summary>
        bool _empty;
        public bool empty
        {
            get { return _empty; }
            set
            {
                _empty = value;
                OnPropertyChanged("empty");
            }
        }
        public InfiniteScrollCollection<TeacherArtCat> Items { get; }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        const int PageSize = 10;
        public IArtService _artDataService = new ArtService();
        int _tId;
        /// <summary>
        /// Stays 0 until SetCount's request finishes, so OnCanLoadMore returns false before then.
        /// </summary>
        int _CountSearch;
        private async void SetCount(string key)
        {
            try
            {
                var count = await _artDataService.GetAllTeacherArtGroupCount(_tId, key);
                _CountSearch = Convert.ToInt32(count);
            }
            catch
            {
                _CountSearch = 0;
            }
            if (_CountSearch <= 0)
            {
                empty = true;
            }
            else
            {
                empty = false;
            }
        }
        public TeacherArtGroupItemsViewModel(int tId, string key = "")
        {
            _tId = tId;
            SetCount(key);
            Items = new InfiniteScrollCollection<TeacherArtCat>
            {
                OnLoadMore = async () =>
                {
                    try
                    {
                        IsBusy = true;
                        // Integer division gives the number of full pages loaded. For example, 20
                        // items give page 2, and an offset of 20 is passed as pageIndex.
                        var page = Items.Count / PageSize;
                        var items = await _artDataService.GetAllTeacherArtGroup(_tId, page * PageSize, PageSize, key);
                        IsBusy = false;
                        return items;
                    }
                    catch (Exception)
                    {
                        IsBusy = false;
                        return null;
                    }
                },
                OnCanLoadMore = () =>
                {
                    return Items.Count < _CountSearch;
                }
            };
            // Not awaited, since a constructor cannot await. Failures are caught inside the method
            // and set empty.
            DownloadDataAsync(key);
        }

        private async Task DownloadDataAsync(string key = "")
        {
            try
            {
                var items = await _artDataService.GetAllTeacherArtGroup(_tId, 0, PageSize, key);
                Items.AddRange(items);
            }
            catch (Exception)
            {
                empty = true;
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
