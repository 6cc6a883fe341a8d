/*
 * Backs a paged list of ShortRegInfo course entries from one of two sources picked by cType. A
 * cType of 1 uses the course service with tid and did, and a cType of 2 uses the home service's
 * top courses. The constructor stores cLock and did, starts the matching count request and the
 * first-page request without awaiting them, and leaves later pages to OnLoadMore. OnLoadMore picks
 * its source by the same captured cType, and paging stops once Items reaches the count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Extended;

namespace AcademyMobileApp.ViewModels
{
    public class CourseItemsViewModel:INotifyPropertyChanged
    {
        public ICourseService _courseDataService=new CourseService();
        private IHomeService _homeService = new HomeService();

        private bool _isBusy;
        private bool _empty;
        private int _cLock;
        /// <summary>
        /// Used only by the cType 1 requests; the top-course requests take no did.
        /// </summary>
        private int _did;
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
        public InfiniteScrollCollection<ShortRegInfo> Items { get; }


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
        /// Async void, not awaited by the constructor. A cType other than 1 or 2 leaves
        /// _CountSearch at 0, so the list is marked empty and OnCanLoadMore stays false.
        /// </summary>
        private async void SetCount(string key, int tid= 0, int cType = 1)
        {

            if (cType == 1)
            {
                try
                {
                    var count = await _courseDataService.GetAllCourseCount(_cLock, key, tid, _did);
                    _CountSearch = Convert.ToInt32(count);
                }
                catch
                {
                    _CountSearch = 0;
                }
            }
            else if(cType == 2)
            {
                try
                {
                    // The top-course count takes only cLock and key; tid and did do not apply to
                    // this source.
                    var count = await _homeService.GetTopCourseCount( _cLock, key);
                    _CountSearch = Convert.ToInt32(count);
                }
                catch
                {
                    _CountSearch = 0;
                }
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
        public CourseItemsViewModel(int cLock,string key = "", int tid=0, int cType=1, int did = 0)
        {
            _cLock = cLock;
            _did = did;
            SetCount(key, tid, cType);
            Items = new InfiniteScrollCollection<ShortRegInfo>
            {

                OnLoadMore = async () =>
                {
                    try
                    {
                        IsBusy = true;

                        // load the next page
                        var page = Items.Count / PageSize;

                        if (cType == 1)
                        {
                            // With 20 loaded items page is 2, so either source is asked for offset
                            // 20 and 10 items.
                            var items = await _courseDataService.GetAllCourse(0, page * PageSize, PageSize, key, tid, _did);


                            IsBusy = false;

                            return items;
                        }
                        else if (cType == 2)
                        {
                            var items = await _homeService.GetTopCourse( 0, page * PageSize, PageSize, key);


                            IsBusy = false;

                            return items;
                        }
                    }
                    catch( Exception ex)
                    {
                        IsBusy = false;
                        return null;
                    }
                    // Reached only when cType is neither 1 nor 2, since both branches return;
                    // IsBusy is cleared and no items are returned.
                    IsBusy = false;
                    return null;
                },
                OnCanLoadMore = () =>
                {
                    // Compares against whichever count SetCount fetched for the current cType.
                    return Items.Count < _CountSearch;
                    
                }
            };
            DownloadDataAsync(key, tid , cType);

        }
        /// <summary>
        /// Unlike SetCount and OnLoadMore, any cType other than 1 takes the top-course branch here;
        /// an exception from either call sets empty to true.
        /// </summary>
        async Task DownloadDataAsync(string key = "",int tid = 0, int cType = 1)
        {
            try
            {
                if (cType == 1)
                {
                    var courses = await _courseDataService.GetAllCourse(0, 0, PageSize, key, tid, _did);

                    Items.AddRange(courses);
                }
                else
                {
                    var courses = await _homeService.GetTopCourse(0, 0, PageSize, key);

                    Items.AddRange(courses);
                }

              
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
