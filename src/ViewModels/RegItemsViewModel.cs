/*
 * Lists one student's registrations, ShortRegInfo records from the student service, as an
 * infinitely scrolling collection. The constructor stores the student id, then starts SetCount and
 * DownloadDataAsync without awaiting them. SetCount fills _CountSearch and empty, and
 * DownloadDataAsync adds the first ten rows. OnLoadMore then fetches later pages by offset while
 * fewer rows are loaded than the count. Rows are passed on as the service returns them.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms.Extended;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services.Interfaces;
using AcademyMobileApp.Services;

namespace AcademyMobileApp.ViewModels
{
    /// <summary>
    /// A view model which represents a collection of items which have been loaded using a InfiniteScrollCollection.
    /// </summary>
    public class RegItemsViewModel : INotifyPropertyChanged
    {
        bool _isBusy;
        bool _empty;
        private readonly int _sId;
        const int PageSize = 10;
        private int _CountSearch;

        public bool empty
        {
            get => _empty;
            set
            {
                _empty = value;
                OnPropertyChanged("empty");
            }
        }

        public InfiniteScrollCollection<ShortRegInfo> Items { get; }

        /// <summary>
        /// Whether a network request is currently active or not.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }


        /// <summary>
        /// This method is async void, so the count arrives after construction. Any failure leaves
        /// the count at 0, which marks the list empty and stops paging.
        /// </summary>
        private async void SetCount()
        {
            try
            {
                object countObj = await _studentDataService.GetAllRegCount(_sId);
                _CountSearch = Convert.ToInt32(countObj);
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

        public IStudentService _studentDataService = new StudentService();

        public RegItemsViewModel(int sId)
        {
            // Assigned before SetCount and DownloadDataAsync start, because both read _sId.
            _sId = sId;
            SetCount();

            Items = new InfiniteScrollCollection<ShortRegInfo>
            {
                OnLoadMore = async () =>
                {
                    try
                    {
                        IsBusy = true;

                        // load the next page
                        var page = Items.Count / PageSize;


                        // Offset from integer division: with 10 rows loaded the offset is 10, and
                        // with 15 rows the page is still 1 and the offset 10.
                        var data = await _studentDataService.GetAllReg(_sId, page * PageSize, PageSize);
                        IsBusy = false;
                        return data;


                    }
                    catch (Exception)
                    {
                        IsBusy = false;
                        return null;
                    }
                },
                OnCanLoadMore = () => Items.Count < _CountSearch
            };

            // Since everything is bound to the items in the collection, you need only add/remove an item and the UI will update just that item for you.
            DownloadDataAsync();
        }

        /// <summary>
        /// Fetches the first page at offset 0. A failure sets empty, which a later positive count
        /// from SetCount clears again.
        /// </summary>
        private async Task DownloadDataAsync()
        {
            try
            {
                var data = await _studentDataService.GetAllReg(_sId, 0, PageSize);
                Items.AddRange(data);
            }
            catch (Exception)
            {
                empty = true;
            }
        }


        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
