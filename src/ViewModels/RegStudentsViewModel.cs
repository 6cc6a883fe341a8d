/*
 * Lists the students registered in one course, optionally filtered by a search key, as an
 * infinitely scrolling collection, and lets each row start a message to that student. The
 * constructor starts SetCount and DownloadDataAsync with the same key without awaiting them. It
 * pages further while fewer rows are loaded than the count. Every loaded row has SName rewritten
 * to the full name and gets a command. That command stores the student's id and name in _pId and
 * _pName and then invokes the message action, which can read them through PId and PName.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms.Extended;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services.Interfaces;
using AcademyMobileApp.Services;
using AcademyMobileApp.Views;
using Xamarin.Forms;

namespace AcademyMobileApp.ViewModels
{
    /// <summary>
    /// A view model which represents a collection of items which have been loaded using a InfiniteScrollCollection.
    /// </summary>
    public class RegStudentsViewModel : INotifyPropertyChanged
    {
        bool _isBusy;
        bool _empty;
        /// <summary>
        /// Course id, fixed for the instance. The search key is not stored; it lives only in the
        /// constructor's closures and the loader arguments.
        /// </summary>
        private readonly int _cid;
        /// <summary>
        /// The row commands write _pId and _pName directly, so tapping a row raises no
        /// PropertyChanged for PId or PName.
        /// </summary>
        private int _pId;
        private string _pName;
        private Action _messageAction;

        /// <summary>
        /// The same action, so a view model built again for a search keeps the message command.
        /// </summary>
        public Action MessageAction => _messageAction;
        const int PageSize = 10;
        private int _CountSearch;

        public string PName
        {
            get => _pName;
            set
            {
                _pName = value;
                OnPropertyChanged("PName");
            }
        }
        public int PId
        {
            get => _pId;
            set
            {
                _pId = value;
                OnPropertyChanged("PId");
            }
        }
        public bool empty
        {
            get => _empty;
            set
            {
                _empty = value;
                OnPropertyChanged("empty");
            }
        }

        public InfiniteScrollCollection<StudentShortInformation> Items { get; }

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
        /// This method is async void, so the count lands after construction. Any failure counts as
        /// 0, which marks the list empty and stops paging.
        /// </summary>
        private async void SetCount(string key)
        {
            try
            {
                object countObj = await _courseDataService.GetRegStudentsCount(_cid, key);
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

        public ICourseService _courseDataService = new CourseService();

        public RegStudentsViewModel(int cid, string key = "", Action messageAction = null)
        {
            _cid = cid;
            _messageAction = messageAction;
            // Uses the same key as both loaders, so the count matches the filtered rows and
            // OnCanLoadMore compares like with like.
            SetCount(key);

            Items = new InfiniteScrollCollection<StudentShortInformation>
            {
                OnLoadMore = async () =>
                {
                    try
                    {
                        IsBusy = true;

                        // load the next page
                        var page = Items.Count / PageSize;


                        // Offset from integer division: with 10 rows loaded the request starts at
                        // 10.
                        var data = await _courseDataService.GetRegStudents(cid, page * PageSize, PageSize, key);
                        foreach (var item in data)
                        {
                            // SName is rewritten in place, so afterwards it holds the full name,
                            // and that full name is what the command copies into _pName.
                            item.SName = item.SName + " " + item.SFamily;
                            // The lambda captures this row, so each command reports its own
                            // student. It is marked async but awaits nothing.
                            item.MessageCommand = new Command(async () =>
                            {
                                _pId = item.SId;
                                _pName = item.SName;
                                _messageAction?.Invoke();
                            });
                        }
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
            DownloadDataAsync(key);
        }

        /// <summary>
        /// Loads the first page at offset 0 with the same name rewrite and command as OnLoadMore. A
        /// failure sets empty instead.
        /// </summary>
        private async Task DownloadDataAsync(string key = "")
        {
            try
            {
                var data = await _courseDataService.GetRegStudents(_cid, 0, PageSize, key);

                foreach (var item in data)
                {
                    item.SName = item.SName + " " + item.SFamily;
                    item.MessageCommand = new Command(async () =>
                    {

                        _pId = item.SId;
                        _pName = item.SName;
                        _messageAction?.Invoke();
                    });
                }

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
