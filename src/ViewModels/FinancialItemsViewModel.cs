/*
 * Backs a paged list of Hesab records for one student or teacher, calling StudentService or
 * TeacherService according to the PersonType. The constructor starts a count request and a
 * first-page request without awaiting either. The count sets empty and bounds paging through
 * OnCanLoadMore, the first page is added directly, and OnLoadMore returns later pages from the
 * service unchanged.
 */
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms.Extended;
using static AcademyMobileApp.Models.AcademyEnum;

namespace AcademyMobileApp.ViewModels
{
    public class FinancialItemsViewModel : INotifyPropertyChanged
    {
        bool _isBusy;
        bool _empty = false;
        int _sId;
        const int PageSize = 10;
        int _CountSearch = 0;
        public bool empty
        {
            get
            {
                return _empty;
            }
            set
            {
                _empty = value;
                OnPropertyChanged(nameof(empty));
            }
        }
        /// <summary>
        /// Declared async void, so the constructor cannot await it; any error from a count call is
        /// caught and treated as 0, which marks the list as empty.
        /// </summary>
        private async void SetCount(PersonType type)
        {
            if (type == PersonType.Student)
            {
                try
                {
                    var result = await _studentDataService.StudentHesabCount(_sId);
                    _CountSearch = Convert.ToInt32(result);
                }
                catch
                {
                    _CountSearch = 0;
                }
            }
            if (type == PersonType.Teacher)
            {
                try
                {
                    var result = await _teacherDataService.TeacherHesabCount(_sId);
                    _CountSearch = Convert.ToInt32(result);
                }
                catch
                {
                    _CountSearch = 0;
                }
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
        public InfiniteScrollCollection<Hesab> Items { get; }
        /// <summary>
        /// Both services are always created, but the type decides which one a given instance calls.
        /// </summary>
        IStudentService _studentDataService = new StudentService();
        ITeacherService _teacherDataService = new TeacherService();
        public FinancialItemsViewModel(int sId, PersonType type)
        {
            _sId = sId;
            SetCount(type);
            Items = new InfiniteScrollCollection<Hesab>
            {
                OnLoadMore = async () =>
                {
                    try
                    {
                        IsBusy = true;

                        // load the next page
                        var page = Items.Count / PageSize;
                        // Skip is the page number times PageSize: with 10 items loaded, the
                        // request skips 10 and takes 10.
                        if (type == PersonType.Student)
                        {
                            var result = await _studentDataService.StudentHesab(_sId, page * PageSize, PageSize);
                            IsBusy = false;
                            return result;
                        }
                        if (type == PersonType.Teacher)
                        {
                            var result = await _teacherDataService.TeacherHesab(_sId, page * PageSize, PageSize);
                            IsBusy = false;
                            return result;
                        }

                    }
                    catch (Exception)
                    {
                        IsBusy = false;
                        // On any service failure, IsBusy is cleared and null is returned in place
                        // of a page; the null at the end covers a type that matches neither
                        // branch.
                        return null;
                    }
                    IsBusy = false;
                    return null;
                },
                OnCanLoadMore = () =>
                {

                    // Until SetCount completes, _CountSearch is 0, so no page beyond the first is
                    // requested.
                    return Items.Count < _CountSearch;
                }



            };
            // Not awaited. The first page goes straight into Items, and later page numbers are
            // computed from that count.
            DownloadDataAsync(type);
        }
        /// <summary>
        /// Loads skip 0 and take PageSize for the chosen type. A failure sets empty, which a
        /// SetCount call that finishes later may overwrite.
        /// </summary>
        private async Task DownloadDataAsync(PersonType type)
        {
            try
            {
                if (type == PersonType.Student)
                {
                    var result = await _studentDataService.StudentHesab(_sId, 0, PageSize);

                    Items.AddRange(result);
                }
                if (type == PersonType.Teacher)
                {
                    var result = await _teacherDataService.TeacherHesab(_sId, 0, PageSize);
                    Items.AddRange(result);
                }
            }
            catch (Exception)
            {
                empty = true;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null) =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Raised as true when a page load starts and cleared on every return path of OnLoadMore.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                this.OnPropertyChanged("IsBusy");
            }
        }
    }
}
