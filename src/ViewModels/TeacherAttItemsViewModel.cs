/*
 * Feeds an infinitely scrolling list of a teacher's attendance records from TeacherService, paged
 * 10 at a time and filtered by a search key. The constructor fires SetCount for the total and
 * DownloadDataAsync for the first page without awaiting either. OnLoadMore then fetches later
 * pages while OnCanLoadMore sees fewer items than the total. Every fetched record has its start
 * and end dates converted by ConvertDate.MiladiToShamsi into the strTAttStart and strTAttEnd
 * strings before it is added to Items.
 */
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Forms.Extended;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Collections.Generic;
using AcademyMobileApp.Helpers;

namespace AcademyMobileApp.ViewModels
{
    public class TeacherAttItemsViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        bool _isBusy;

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
        public InfiniteScrollCollection<TbtAtt> Items { get; }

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
        public ITeacherService _teacherDataService = new TeacherService();
        /// <summary>
        /// Holds the server's total. It is 0 until SetCount completes, or if SetCount fails, which
        /// keeps OnCanLoadMore false.
        /// </summary>
        int _CountSearch;
        /// <summary>
        /// Unlike the art view models, tid arrives here as a parameter rather than a field. The
        /// constructor passes it here and into both loading paths.
        /// </summary>
        private async void SetCount(int tid,string key)
        {
            try
            {
                var count = await _teacherDataService.GetAllTAttCount(tid,key);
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
        public TeacherAttItemsViewModel(int tid, string key = "")
        {
            // tid is captured by the OnLoadMore closure, so every later page queries the same
            // teacher.
            SetCount(tid,key);
            Items = new InfiniteScrollCollection<TbtAtt>
            {
                OnLoadMore = async () =>
                {
                    try
                    {
                        IsBusy = true;
                        // Next offset: 10 loaded items give page 1, so GetAllTAtt receives 10 as
                        // its pageIndex argument.
                        var page = Items.Count / PageSize;
                        var items = await _teacherDataService.GetAllTAtt(tid,page * PageSize, PageSize, key);
                        // If GetAllTAtt returns null, the foreach throws. The catch then clears
                        // IsBusy and returns null.
                        foreach(var item in items)
                        {
                            // A record without a start or end date (e.g. no check-out yet) is
                            // kept with that date blank.
                            item.strTAttStart = item.TAttStart.HasValue ? ConvertDate.MiladiToShamsi(item.TAttStart.Value) : "";
                            item.strTAttEnd = item.TAttEnd.HasValue ? ConvertDate.MiladiToShamsi(item.TAttEnd.Value) : "";
                        }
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
            // Started without await. Its own try/catch sets empty on failure.
            DownloadDataAsync(tid,key);
        }

        private async Task DownloadDataAsync(int tid,string key = "")
        {
            try
            {
                var items = await _teacherDataService.GetAllTAtt(tid,0, PageSize, key);
                foreach (var item in items)
                {
                    // Same conversion as in OnLoadMore; a missing date is left blank.
                    item.strTAttStart = item.TAttStart.HasValue ? ConvertDate.MiladiToShamsi(item.TAttStart.Value) : "";
                    item.strTAttEnd = item.TAttEnd.HasValue ? ConvertDate.MiladiToShamsi(item.TAttEnd.Value) : "";
                }
                Items.AddRange(items);
            }
            catch (Exception)
            {
                // A failed first page marks the list empty even when the count reported items.
                empty = true;
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
