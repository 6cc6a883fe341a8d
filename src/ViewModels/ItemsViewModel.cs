/*
 * Drives one infinitely scrolling list whose rows come from news, photo gallery categories,
 * teachers or top students, chosen by the ItemType given to the constructor. The constructor
 * starts two loads without awaiting them: SetCount fetches the total for that type into
 * _CountSearch and sets empty, and DownloadDataAsync appends the first page of ten. It also gives
 * the InfiniteScrollCollection a callback that fetches later pages. OnCanLoadMore compares the
 * loaded row count with _CountSearch, so no further page is requested until the count has arrived.
 * Each type maps its service fields onto the shared Item shape the same way in both loaders, so a
 * change to one mapping must be repeated in the other.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms.Extended;
using AcademyMobileApp.Models;
using System.Collections.Generic;
using AcademyMobileApp.Services.Interfaces;
using AcademyMobileApp.Services;

namespace AcademyMobileApp.ViewModels
{
    /// <summary>
    /// A view model which represents a collection of items which have been loaded using a InfiniteScrollCollection.
    /// </summary>
    public class ItemsViewModel : INotifyPropertyChanged
    {
        bool _isBusy;
        bool _empty;
        /// <summary>
        /// Rows per request, from which page indexes and offsets are derived. For example, with 20
        /// rows loaded the next page is 2 and its offset is 20.
        /// </summary>
        const int PageSize = 10;
        /// <summary>
        /// Total rows the server reports for the chosen type. It stays 0 until SetCount finishes,
        /// or when SetCount fails, and 0 stops further loads.
        /// </summary>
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

        public InfiniteScrollCollection<Item> Items { get; }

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
        /// This method is async void, so the constructor cannot await it and the count lands some
        /// time after construction. Only the branch matching type runs; Department is counted here
        /// through GetDepartmentCount(0).
        /// </summary>
        private async void SetCount(ItemType type)
        {
            if (type == ItemType.News)
            {

                try
                {
                    object countObj = await _dataService.GetTopNewsCount();
                    // The service returns the count as an object. Convert.ToInt32 turns null into
                    // 0 and throws on values it cannot read, and the catch then also gives 0.
                    _CountSearch = Convert.ToInt32(countObj);
                }
                catch
                {
                    _CountSearch = 0;
                }
            }
            if (type == ItemType.PhotoGallery)
            {

                try
                {
                    object countObj = await _galleryService.GetAllCatCount();
                    _CountSearch = Convert.ToInt32(countObj);
                }
                catch
                {
                    _CountSearch = 0;
                }
            }
            if (type == ItemType.Department)
            {

                try
                {
                    object countObj = await _dataService.GetDepartmentCount(0);
                    _CountSearch = Convert.ToInt32(countObj);
                }
                catch
                {
                    _CountSearch = 0;
                }
            }
            if (type == ItemType.Teachers)
            {

                try
                {
                    object countObj = await _dataService.GetTeachersCount();
                    _CountSearch = Convert.ToInt32(countObj);
                }
                catch
                {
                    _CountSearch = 0;
                }
            }
            if (type == ItemType.TopStudent)
            {

                try
                {
                    object countObj = await _dataService.GetBestStudentCount();
                    _CountSearch = Convert.ToInt32(countObj);
                }
                catch
                {
                    _CountSearch = 0;
                }
            }
            // Whichever of this method and a failed DownloadDataAsync sets empty last decides the
            // flag. A positive count clears a flag that an earlier failed download set.
            if (_CountSearch <= 0)
            {
                empty = true;
            }
            else
            {
                empty = false;
            }

        }

        /// <summary>
        /// News, department, teacher and student data come from _dataService, and gallery
        /// categories come from _galleryService. Both are created per instance.
        /// </summary>
        public IHomeService _dataService = new HomeService();
        public IGalleryService _galleryService = new GalleryService();
        public ItemsViewModel(ItemType type)
        {
            // Not awaited: SetCount runs until its first await and then returns, leaving
            // _CountSearch at 0 while the rest of the constructor runs.
            SetCount(type);

            Items = new InfiniteScrollCollection<Item>
            {
                OnLoadMore = async () =>
                {
                    try
                    {
                        // IsBusy is set here and cleared on every return path below, including the
                        // catch, so a busy indicator bound to it is released.
                        IsBusy = true;

                        // load the next page
                        var page = Items.Count / PageSize;
                        // The page index above comes from integer division. With 10 rows loaded
                        // the page is 1 and the request starts at offset 10; 15 rows also give
                        // page 1 and offset 10. Page 0 is normally already present, because
                        // DownloadDataAsync loads it.
                        var items = new List<Item>();


                        if (type == ItemType.News)
                        {
                            // Only news rows carry a second line, the news date stored as Text;
                            // the other types leave Text unset.
                            var data = await _dataService.GetTopNews(page * PageSize, PageSize);
                            foreach (var news in data)
                            {
                                var item = new Item();
                                item.Id = news.NewsId.ToString();
                                item.Pic = news.NewsPic;
                                item.Title = news.NewsTitle;
                                item.Text = news.NewsDate;
                                item.Type = ItemType.News;
                                items.Add(item);
                            }


                            IsBusy = false;
                            return items;
                        }

                        if (type == ItemType.PhotoGallery)
                        {
                            var data = await _galleryService.GetAllCat(page * PageSize, PageSize);
                            foreach (var galleryCat in data)
                            {
                                var item = new Item();
                                item.Id = galleryCat.GalleryCatId.ToString();
                                item.Pic = galleryCat.GalleryImage;
                                item.Title = galleryCat.GalleryCatName;
                                item.Type = ItemType.PhotoGallery;
                                items.Add(item);
                            }
                            IsBusy = false;
                            return items;
                        }

                        if (type == ItemType.Teachers)
                        {
                            var data = await _dataService.GetTeachers(page * PageSize, PageSize);
                            foreach (var teacher in data)
                            {
                                var item = new Item();
                                item.Id = teacher.TId.ToString();
                                item.Pic = teacher.Image;
                                // Teacher titles, like student titles below, join the first and
                                // last name with a single space.
                                item.Title = teacher.TName + " " + teacher.TFamily;
                                item.Type = ItemType.Teachers;
                                items.Add(item);
                            }
                            IsBusy = false;
                            return items;
                        }

                        if (type == ItemType.TopStudent)
                        {
                            var data = await _dataService.GetBestStudent(page * PageSize, PageSize);
                            foreach (var student in data)
                            {
                                var item = new Item();
                                item.Id = student.SId.ToString();
                                item.Pic = student.Image;
                                item.Title = student.SName + " " + student.SFamily;
                                item.Type = ItemType.TopStudent;
                                items.Add(item);
                            }
                            IsBusy = false;
                            return items;
                        }


                    }
                    catch (Exception)
                    {
                        IsBusy = false;
                        return null;
                    }

                    // Reached only for a type with no branch above, such as Department, which
                    // therefore yields no rows.
                    IsBusy = false;

                    // no more items
                    return null;
                },
                OnCanLoadMore = () => Items.Count < _CountSearch
            };

            // Since everything is bound to the items in the collection, you need only add/remove an item and the UI will update just that item for you.
            DownloadDataAsync(type);
        }

        /// <summary>
        /// Loads the first page at offset 0 with the same per-type mapping as OnLoadMore and
        /// appends it to Items. The constructor calls this without awaiting it.
        /// </summary>
        private async Task DownloadDataAsync(ItemType type)
        {
            try
            {
                if (type == ItemType.News)
                {
                    var data = await _dataService.GetTopNews(0, PageSize);
                    List<Item> items = new List<Item>();
                    foreach (var news in data)
                    {
                        var item = new Item();
                        item.Id = news.NewsId.ToString();
                        item.Pic = news.NewsPic;
                        item.Title = news.NewsTitle;
                        item.Text = news.NewsDate;
                        item.Type = ItemType.News;
                        items.Add(item);
                    }
                    // AddRange appends the whole page at once. Afterwards Items.Count is at most
                    // PageSize, and OnLoadMore turns that count into the next page index.
                    Items.AddRange(items);
                }
                if (type == ItemType.PhotoGallery)
                {
                    var data = await _galleryService.GetAllCat(0, PageSize);
                    List<Item> items = new List<Item>();
                    foreach (var galleryCat in data)
                    {
                        var item = new Item();
                        item.Id = galleryCat.GalleryCatId.ToString();
                        item.Pic = galleryCat.GalleryImage;
                        item.Title = galleryCat.GalleryCatName;
                        item.Type = ItemType.PhotoGallery;
                        items.Add(item);
                    }
                    Items.AddRange(items);
                }
                if (type == ItemType.Teachers)
                {
                    var data = await _dataService.GetTeachers(0, PageSize);
                    List<Item> items = new List<Item>();
                    foreach (var teacher in data)
                    {
                        var item = new Item();
                        item.Id = teacher.TId.ToString();
                        item.Pic = teacher.Image;
                        item.Title = teacher.TName + " " + teacher.TFamily;
                        item.Type = ItemType.Teachers;
                        items.Add(item);
                    }
                    Items.AddRange(items);
                }
                if (type == ItemType.TopStudent)
                {
                    var data = await _dataService.GetBestStudent(0, PageSize);
                    List<Item> items = new List<Item>();
                    foreach (var student in data)
                    {
                        var item = new Item();
                        item.Id = student.SId.ToString();
                        item.Pic = student.Image;
                        item.Title = student.SName + " " + student.SFamily;
                        item.Type = ItemType.TopStudent;
                        items.Add(item);
                    }
                    Items.AddRange(items);
                }
            }
            catch (Exception)
            {
                // Any failure marks the list empty, including a null result that makes foreach
                // throw. Nothing is added in that case, because AddRange only runs after the
                // mapping loop completes.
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
