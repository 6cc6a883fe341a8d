/*
 * Backs a paged list of files for one person, either a student or a teacher, with copy, delete and
 * download actions on each file. The constructor starts a count request and a first-page request
 * without awaiting either. The count sets empty and limits how far the list can scroll, while the
 * first ten items are added directly. Later pages come from the scroll collection's OnLoadMore,
 * which turns each service record into a FileItem with commands, as the first page does. Deletes
 * go through DeleteFile, which reports back through the optional callback, and finished downloads
 * raise OnFileDownloaded.
 */
using AcademyMobileApp.Models;
using AcademyMobileApp.Services.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using static AcademyMobileApp.Models.AcademyEnum;
using System;
using Xamarin.Forms.Extended;
using Xamarin.Essentials;
using AcademyMobileApp.Services;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace AcademyMobileApp.ViewModels
{
    public class FilesViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// One downloader per view model: the constructor subscribes to its OnFileDownloaded event,
        /// and the download command of every item uses it.
        /// </summary>
        IDownloader _downloader;
        bool _isBusy;
        bool _empty = false;
        int _id;
        Action _callback;
        /// <summary>
        /// The same search key goes to both the count request and every page request, so the total
        /// and the pages are filtered alike.
        /// </summary>
        string _searchkey;
        /// <summary>
        /// Serves as the take for every request and as the divisor when the next skip is computed.
        /// </summary>
        const int PageSize = 10;
        /// <summary>
        /// Total number of matching files reported by the service. It stays 0 until SetCount
        /// completes, or becomes 0 if that fails, and OnCanLoadMore stops paging once Items reaches
        /// it.
        /// </summary>
        int _CountSearch = 0;
        /// <summary>
        /// Bound flag raised under the name "empty"; it is true when the count is zero or negative,
        /// or when the first-page load throws.
        /// </summary>
        public bool empty
        {
            get
            {
                return _empty;
            }
            set
            {
                _empty = value;
                OnPropertyChanged("empty");
            }
        }
        /// <summary>
        /// Declared async void, so the constructor cannot await it and any error from GetAllCount
        /// must be caught here and treated as a count of 0. A type other than Teacher or Student
        /// leaves _CountSearch unchanged.
        /// </summary>
        private async void SetCount(PersonType type)
        {
            if (type == PersonType.Teacher)
            {
                try
                {
                    var result = await _dataService.GetAllCount(_id, PersonType.Teacher, _searchkey);
                    // If the conversion fails, control falls to the catch below, which gives 0.
                    _CountSearch = Convert.ToInt32(result);
                }
                catch
                {
                    _CountSearch = 0;
                }
            }
            if (type == PersonType.Student)
            {
                try
                {
                    var result = await _dataService.GetAllCount(_id, PersonType.Student, _searchkey);
                    _CountSearch = Convert.ToInt32(result);
                }
                catch
                {
                    _CountSearch = 0;
                }
            }
            // A count of 0, or a negative one, marks the list as empty; any positive count clears
            // the flag.
            if (_CountSearch <= 0)
            {
                empty = true;
            }
            else
            {
                empty = false;
            }
        }
        public InfiniteScrollCollection<FileItem> Items { get; }
        /// <summary>
        /// Created here as a concrete FilesService; every count, page and delete call goes through
        /// this field.
        /// </summary>
        public IFilesService _dataService = new FilesService();
        /// <summary>
        /// id and type choose whose files are listed, searchkey filters them, and callback is
        /// invoked after each successful delete.
        /// </summary>
        public FilesViewModel(int id, PersonType type, string searchkey = "", Action callback = null)
        {
            _callback = callback;
            // NewInstance gives this view model its own downloader, so its event handler is not
            // attached to one used elsewhere.
            _downloader = DependencyService.Get<IDownloader>(DependencyFetchTarget.NewInstance);
            _id = id;
            _searchkey = searchkey;
            _downloader.OnFileDownloaded += OnFileDownloaded;
            // Not awaited. Until it finishes, _CountSearch is 0, so OnCanLoadMore returns false
            // and no further pages load.
            SetCount(type);
            Items = new InfiniteScrollCollection<FileItem>
            {
                OnLoadMore = async () =>
                {
                    try
                    {
                        IsBusy = true;

                        // load the next page
                        var page = Items.Count / PageSize;
                        // The page number comes from integer division of the current item count:
                        // with 20 items, page is 2, so the request skips 20 and takes 10.
                        List<FileItem> itemList = new List<FileItem>();
                        if (type == PersonType.Student)
                        {
                            var result =  await _dataService.GetAll(_id, PersonType.Student, page * PageSize, PageSize, _searchkey);

                           
                            foreach (var file in result)
                            {
                                FileItem item = new FileItem();
                                item.FileId = file.FileId;
                                item.FileName = file.FileName;

                                // The service gives a relative address; prefixing
                                // StaticValue.WebSiteDomain gives the full address that the copy
                                // and download commands use.
                                item.FileAddress = StaticValue.WebSiteDomain + file.FileAddress;
                                // File type ids 1 to 4 each pick an icon glyph; any other id
                                // leaves Icon unset.
                                switch (file.FileTypeId)
                                {
                                    case 1:
                                        item.Icon = "\uF1C5";

                                        break;
                                    case 2:
                                        item.Icon = "\uF1C7";

                                        break;
                                    case 3:
                                        item.Icon = "\uF1C8";
                                        break;
                                    case 4:
                                        item.Icon = "\uF0F6";
                                        break;
                                }

                                item.FileTypeId = file.FileTypeId;
                                // Puts the full address on the clipboard, then waits for the user
                                // to dismiss a confirmation alert.
                                item.CopyCommand = new Command(async () =>
                                {

                                    await Xamarin.Essentials.Clipboard.SetTextAsync(item.FileAddress);
                                    await Application.Current.MainPage.DisplayAlert("", "عملیات کپی با موفقیت انجام شد", "بستن");

                                });
                                // Pages after the first ask for confirmation before deleting, as
                                // the first page does.
                                item.DeleteCommand = new Command(async () =>
                                {
                                    // Stops if the user declines; otherwise the delete uses the id
                                    // of the file from this loop iteration.
                                    if (!await Application.Current.MainPage.DisplayAlert("حذف", "آیا از حذف این فایل اطمینان دارید؟", "بله", "خیر")) return;
                                    await DeleteFile(file.FileId);
                                });
                                item.DownloadCommand = new Command(async () =>
                                {

                                    // Starts the download into the AcademyDownloads folder;
                                    // success or failure is reported later by OnFileDownloaded,
                                    // not here.
                                    _downloader.DownloadFile(item.FileAddress, "AcademyDownloads");
                                });

                                itemList.Add(item);
                            }

                            // Cleared before returning, because this return leaves the try block
                            // and skips the clears further down.
                            IsBusy = false;
                            return itemList;
                        }
                        // Builds items the same way as the student branch. The differences are the
                        // copy alert text and the empty title passed to DeleteFile.
                        if (type == PersonType.Teacher)
                        {
                            var result = await _dataService.GetAll(_id, PersonType.Teacher, page * PageSize, PageSize, _searchkey);

                            

                            foreach (var file in result)
                            {
                                FileItem item = new FileItem();
                                item.FileId = file.FileId;
                                item.FileName = file.FileName;
                                item.FileAddress = StaticValue.WebSiteDomain + file.FileAddress;
                                switch (file.FileTypeId)
                                {
                                    case 1:
                                        item.Icon = "\uF1C5";

                                        break;
                                    case 2:
                                        item.Icon = "\uF1C7";

                                        break;
                                    case 3:
                                        item.Icon = "\uF1C8";
                                        break;
                                    case 4:
                                        item.Icon = "\uF0F6";
                                        break;
                                }

                                item.FileTypeId = file.FileTypeId;
                                item.CopyCommand = new Command(async () =>
                                {

                                    await Xamarin.Essentials.Clipboard.SetTextAsync(item.FileAddress);
                                    await Application.Current.MainPage.DisplayAlert("", "لینک مورد نظر با موفقیت کپی شد", "بستن");

                                });
                                item.DeleteCommand = new Command(async () =>
                                {
                                    if (!await Application.Current.MainPage.DisplayAlert("حذف", "آیا از حذف این فایل اطمینان دارید؟", "بله", "خیر")) return;
                                    // The empty doneTitle makes the success alert after this
                                    // delete show no title.
                                    await DeleteFile(file.FileId, "");
                                });
                                item.DownloadCommand = new Command(async () =>
                                {

                                    _downloader.DownloadFile(item.FileAddress, "AcademyDownloads");
                                });

                                itemList.Add(item);
                            }
                            IsBusy = false;
                            return itemList;
                        }

                    }
                    catch (Exception)
                    {

                        IsBusy = false;
                        // Any failure from the service or from building items ends here: IsBusy is
                        // cleared and null is returned in place of a page.
                        return null;
                    }

                    IsBusy = false;
                    // Reached only when type is neither Student nor Teacher.
                    return null;
                },
                OnCanLoadMore = () =>
                {
                    // Example: with a total of 23, loading continues at 10 and 20 items; the third
                    // request skips 20 and returns 3, so 23 < 23 is false and paging stops.
                    return Items.Count < _CountSearch;
                }



            };
            // Not awaited. The first page is added straight to Items rather than through
            // OnLoadMore, and later page numbers are computed from that count.
            DownloadDataAsync(type);
        }
        /// <summary>
        /// Fetches skip 0 and take PageSize, builds the items as OnLoadMore does, and adds them
        /// with a single AddRange. Any failure sets empty, although a SetCount call that finishes
        /// later can set the flag back to false.
        /// </summary>
        async Task DownloadDataAsync(PersonType type)
        {
            try
            {
               

                    if (type == PersonType.Student)
                    {
                        var result = await _dataService.GetAll(_id, PersonType.Student, 0, PageSize, _searchkey);
                        List<FileItem> itemList = new List<FileItem>();

                        foreach (var file in result)
                        {
                            FileItem item = new FileItem();
                            item.FileId = file.FileId;
                            item.FileName = file.FileName;
                            item.FileAddress = StaticValue.WebSiteDomain + file.FileAddress;
                            switch (file.FileTypeId)
                            {
                                case 1:
                                    item.Icon = "\uF1C5";

                                    break;
                                case 2:
                                    item.Icon = "\uF1C7";

                                    break;
                                case 3:
                                    item.Icon = "\uF1C8";
                                    break;
                                case 4:
                                    item.Icon = "\uF0F6";
                                    break;
                            }

                            item.FileTypeId = file.FileTypeId;
                            item.CopyCommand = new Command(async () =>
                            {
                                await Xamarin.Essentials.Clipboard.SetTextAsync(item.FileAddress);
                                await Application.Current.MainPage.DisplayAlert("", "لینک موردنظر با موفقیت کپی شد", "بستن");
                            });
                            item.DeleteCommand = new Command(async () =>
                            {
                                var resultDelete = await Application.Current.MainPage.DisplayAlert("حذف", "آیا از حذف این فایل اطمینان دارید؟", "بله", "خیر");
                                if (resultDelete)
                                {
                                    await DeleteFile(file.FileId);
                                }
                            });
                            item.DownloadCommand = new Command(async () =>
                            {
                                try
                                {
                                    // A synchronous exception from DownloadFile is swallowed with
                                    // no alert.
                                    _downloader.DownloadFile(item.FileAddress, "AcademyDownloads");
                                }
                                catch (Exception)
                                {

                                }

                            });

                            itemList.Add(item);
                        }
                        // Adds the whole first page in one call after every item has been built.
                        Items.AddRange(itemList);
                    }
                    if (type == PersonType.Teacher)
                    {
                        var result = await _dataService.GetAll(_id, PersonType.Teacher, 0, PageSize, _searchkey);
                        List<FileItem> itemList = new List<FileItem>();

                        foreach (var file in result)
                        {
                            FileItem item = new FileItem();
                            item.FileId = file.FileId;
                            item.FileName = file.FileName;
                            item.FileAddress = StaticValue.WebSiteDomain + file.FileAddress;

                            switch (file.FileTypeId)
                            {
                                case 1:
                                    item.Icon = "\uF1C5";

                                    break;
                                case 2:
                                    item.Icon = "\uF1C7";

                                    break;
                                case 3:
                                    item.Icon = "\uF1C8";
                                    break;
                                case 4:
                                    item.Icon = "\uF0F6";
                                    break;
                            }

                            item.FileTypeId = file.FileTypeId;
                            item.CopyCommand = new Command(async () =>
                            {

                                await Xamarin.Essentials.Clipboard.SetTextAsync(item.FileAddress);
                                // This branch titles its copy alert, unlike the other copy alerts.
                                await Application.Current.MainPage.DisplayAlert("کپی", "عملیات کپی با موفقیت انجام شد", "بستن");

                            });
                            item.DeleteCommand = new Command(async () =>
                            {
                                var resultDelete = await Application.Current.MainPage.DisplayAlert("حذف", "آیا از حذف این فایل اطمینان دارید؟", "بله", "خیر");
                                if (resultDelete)
                                {
                                    await DeleteFile(file.FileId);
                                }
                            });
                            item.DownloadCommand = new Command(async () =>
                            {
                                try
                                {
                                    _downloader.DownloadFile(item.FileAddress, "AcademyDownloads");
                                }
                                catch (Exception)
                                {

                                }
                            });

                            itemList.Add(item);
                        }
                        Items.AddRange(itemList);
                    }
               

            }
            catch (Exception)
            {
                // Marks the list as empty for any failure, whether from the request or from
                // building items.
                empty = true;
            }
        }
        /// <summary>
        /// Handler for the downloader's event: FileSaved picks the success alert or the error
        /// alert. The alert is not awaited.
        /// </summary>
        private void OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            if (e.FileSaved)
            {
                Application.Current.MainPage.DisplayAlert("Academy Downloads", "فایل مورد نظر با موفقیت در پوشه AcademyDownloadsدانلود شد", "بستن");
            }
            else
            {
                Application.Current.MainPage.DisplayAlert("Academy Downloads", "خطا در دانلود فایل", "Close");
            }
        }

        /// <summary>
        /// Deletes a file the user has confirmed; the callback reloads the list only when the
        /// service answers true, and a refused or failed delete is reported.
        /// </summary>
        private async Task DeleteFile(int fileId, string doneTitle = "حذف")
        {
            // Set for the whole delete. The catch below does not rethrow, so the reset at the end
            // runs on every path.
            IsBusy = true;
            try
            {
                if (await _dataService.DeleteFile(fileId))
                {
                    // Invoked before the success alert, so the callback runs without waiting for
                    // the user to close it.
                    _callback?.Invoke();
                    await Application.Current.MainPage.DisplayAlert(doneTitle, "عملیات حذف با موفقیت انجام شد", "بستن");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("حذف", "حذف فایل با خطا مواجه شد !!!", "بستن");
                }
            }
            catch (Exception)
            {
                // Exceptions from the service, including network failures, produce a retry prompt
                // instead of propagating.
                await Application.Current.MainPage.DisplayAlert("خطا در ارتباط !!!", "لطفا مجدد تلاش کنید", "بستن");
            }
            IsBusy = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the caller's name when none is given; the setters here pass
        /// names explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null) =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Set to true at the start of each page load and each delete, and back to false when it
        /// ends, to drive a busy indicator.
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
