/*
 * Backs a paged list of conversations for the person given by id and personType, filtered by the
 * other side's person type and a search key, with a delete command on each item. The constructor
 * stores id and the optional callback, then starts the count and first-page requests without
 * awaiting them. The count fills _CountSearch and empty, and pages reach Items through the first
 * load and the collection's OnLoadMore. Each Conversation loaded on either path gets a
 * DeleteCommand that asks for confirmation, calls DeleteConversation and then invokes the
 * callback.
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
using static AcademyMobileApp.Models.AcademyEnum;

namespace AcademyMobileApp.ViewModels
{
    public class ConversationsViewModel : INotifyPropertyChanged
    {

        public IMessageService _dataService = new MessageService();

        private bool _isBusy;
        private bool _empty;
        /// <summary>
        /// Id of the person whose conversations are listed; the count, page and delete requests all
        /// use it.
        /// </summary>
        private int _id;
        /// <summary>
        /// Optional callback run after each delete request that is answered, so the caller can
        /// react, e.g. by reloading.
        /// </summary>
        private Action _action;
        private const int PageSize = 10;
        /// <summary>
        /// Total from GetAllConversationCount; OnCanLoadMore stops paging once Items reaches it,
        /// and it stays 0 if the count call throws.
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
        public InfiniteScrollCollection<Conversation> Items { get; }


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
        /// Async void, started but not awaited by the constructor, so Items may fill before the
        /// count arrives; a count of 0 or less, or a failed call, sets empty to true.
        /// </summary>
        private async void SetCount(PersonType personType , PersonType conversationPersonType, string key)
        {


            try
            {
                var count = await _dataService.GetAllConversationCount(_id, personType, conversationPersonType, key);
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
        public ConversationsViewModel(int id, PersonType personType, PersonType conversationPersonType, string key = "", Action action = null)
        {
            _id = id;
            _action = action;

            SetCount(personType, conversationPersonType, key);
            Items = new InfiniteScrollCollection<Conversation>
            {

                OnLoadMore = async () =>
                {
                    try
                    {
                        IsBusy = true;

                        // load the next page
                        var page = Items.Count / PageSize;
                        // Same arguments as the first load, offset by the pages already held: 10
                        // items give page 1 and offset 10.
                        var items = await _dataService.GetAllConversation(_id, personType, conversationPersonType, page * PageSize, PageSize, key);
                        // Each item of a new page gets its DeleteCommand before it is returned to
                        // the collection; this handler repeats the one in DownloadDataAsync, so
                        // any change to delete behaviour belongs in both.
                        foreach (var item in items)
                        {
                            item.DeleteCommand = new Command(async () =>
                            {

                                // DisplayAlert with accept and cancel labels returns true only
                                // when the accept button is pressed, so dismissing it skips the
                                // delete.
                                if( await Application.Current.MainPage.DisplayAlert("حذف", "آیا از حذف این گفتگو اطمینان دارید؟", "بله", "خیر"))
                                {
                                    IsBusy = true;

                                    // The item is not removed from Items here; the callback runs
                                    // whatever the result holds, unless the request fails.
                                    try
                                    {
                                        // The conversation is named by this view model's id and
                                        // personType together with the item's own PId and
                                        // PersonType.
                                        await _dataService.DeleteConversation(_id, personType, item.PId, item.PersonType);
                                        _action?.Invoke();
                                    }
                                    catch (Exception)
                                    {
                                        // A failed request shows a one-button alert and skips the
                                        // callback; IsBusy is cleared afterwards in both outcomes.
                                        await Application.Current.MainPage.DisplayAlert("حذف", "خطا در حذف گفتگو !!!", "بستن");
                                    }

                                    IsBusy = false;
                                }
                                

                            });
                        }

                        IsBusy = false;

                        return items;
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        return null;
                    }
                },
                OnCanLoadMore = () =>
                {
                    // False while the count is still 0, so no extra page is requested before the
                    // count answers or after it fails.
                    return Items.Count < _CountSearch;

                }
            };
            DownloadDataAsync(personType, conversationPersonType, key);
        }
        /// <summary>
        /// Fetches offset 0 and wires the delete command onto each conversation before adding them,
        /// so commands exist by the time the items are shown; any exception sets empty to true.
        /// </summary>
        async Task DownloadDataAsync(PersonType personType, PersonType conversationPersonType, string key = "")
        {
            try
            {

                var conversations = await _dataService.GetAllConversation(_id, personType, conversationPersonType, 0, PageSize, key);
                foreach (var item in conversations)
                {
                    item.DeleteCommand = new Command(async () =>
                    {

                        if (await Application.Current.MainPage.DisplayAlert("حذف", "آیا از حذف این گفتگو اطمینان دارید؟", "بله", "خیر"))
                        {
                            IsBusy = true;

                            try
                            {
                                await _dataService.DeleteConversation(_id, personType, item.PId, item.PersonType);
                                _action?.Invoke();
                            }
                            catch (Exception)
                            {
                                await Application.Current.MainPage.DisplayAlert("حذف", "خطا در حذف گفتگو !!!", "بستن");
                            }

                            IsBusy = false;
                        }


                    });
                }


                Items.AddRange(conversations);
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
