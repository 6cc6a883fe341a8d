/*
 * Loads one conversation as an infinitely scrolling list of TbMessages. The list is seen from the
 * person whose id is _id and whose role is personType; conversationPId and conversationPersonType
 * identify the other side. The constructor starts SetCount and DownloadDataAsync without awaiting
 * them and gives the collection a paging callback. Paging continues while fewer messages are
 * loaded than _CountSearch. Before a page reaches the collection, each message is flagged in place
 * as sent or received, by comparing its maker id with _id, and as seen or unseen from IsSeen. Both
 * loaders repeat this flagging.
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
using static AcademyMobileApp.Models.AcademyEnum;

namespace AcademyMobileApp.ViewModels
{
    /// <summary>
    /// A view model which represents a collection of items which have been loaded using a InfiniteScrollCollection.
    /// </summary>
    public class MessagesViewModel : INotifyPropertyChanged
    {
        bool _isBusy;
        bool _empty;
        /// <summary>
        /// The viewer's id. It is passed to every service call and compared with SIdMaker or
        /// TIdMaker to decide which side wrote a message.
        /// </summary>
        private readonly int _id;
        private readonly Action _action;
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

        public InfiniteScrollCollection<TbMessages> Items { get; }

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
        /// Fetches the conversation's total message count into _CountSearch. Only Teacher and
        /// Student viewers have a branch, so any other personType leaves the count at 0 and marks
        /// the list empty. The method is async void, so it finishes after construction.
        /// </summary>
        private async void SetCount(PersonType personType, int conversationPId, PersonType conversationPersonType)
        {
            if (personType == PersonType.Teacher)
            {
                try
                {
                    object countObj = await _dataService.GetAllMessageCount(_id, PersonType.Teacher,
                        conversationPId, conversationPersonType);
                    // The count arrives as an object. A value Convert.ToInt32 cannot read throws,
                    // and the catch turns that into 0, which stops paging.
                    _CountSearch = Convert.ToInt32(countObj);
                }
                catch
                {
                    _CountSearch = 0;
                }
            }

            if (personType == PersonType.Student)
            {

                try
                {
                    object countObj = await _dataService.GetAllMessageCount(_id, PersonType.Student,
                        conversationPId, conversationPersonType);
                    _CountSearch = Convert.ToInt32(countObj);
                }
                catch
                {
                    _CountSearch = 0;
                }
            }
            // Whichever of this method and a failed DownloadDataAsync writes empty last decides
            // its value.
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
        /// Created per instance. Both the count and every page of messages come from this service.
        /// </summary>
        public IMessageService _dataService = new MessageService();

        public MessagesViewModel(int id, PersonType personType, int conversationPId, PersonType conversationPersonType, Action action = null)
        {
            // _id must be assigned before SetCount and DownloadDataAsync start, because both read
            // it.
            _id = id;
            _action = action;
            SetCount(personType, conversationPId, conversationPersonType);
            Items = new InfiniteScrollCollection<TbMessages>
            {
                OnLoadMore = async () =>
                {
                    try
                    {
                        IsBusy = true;

                        // load the next page
                        var page = Items.Count / PageSize;

                        // page * PageSize is the offset. For example, with 20 messages loaded the
                        // request starts at 20 and asks for 10 more.
                        if (personType == PersonType.Student)
                        {
                            var data = await _dataService.GetAllMessage(_id, PersonType.Student,
                                conversationPId, conversationPersonType,
                                page * PageSize, PageSize);

                            foreach (var message in data)
                            {
                                // For a student viewer, a message whose student maker id equals
                                // _id is the viewer's own. Any other message, such as one from the
                                // teacher, is shown as received.
                                if (message.SIdMaker == _id)
                                {
                                    message.Sent = true;
                                    message.Receive = false;
                                }
                                else
                                {
                                    message.Sent = false;
                                    message.Receive = true;
                                }
                                // Only IsSeen == 1 counts as seen, and 0 or any other value is
                                // unseen. Seen and UnSeen are always set as opposites, as are Sent
                                // and Receive.
                                if (message.IsSeen == 1)
                                {
                                    message.Seen = true;
                                    message.UnSeen = false;
                                }
                                else
                                {
                                    message.Seen = false;
                                    message.UnSeen = true;
                                }
                            }


                            IsBusy = false;
                            return data;
                        }

                        if (personType == PersonType.Teacher)
                        {
                            var data = await _dataService.GetAllMessage(_id, PersonType.Teacher,
                                conversationPId, conversationPersonType,
                                page * PageSize, PageSize);

                            foreach (var message in data)
                            {
                                // Teacher viewers compare TIdMaker instead, so the same message
                                // can be sent for one viewer and received for the other.
                                if (message.TIdMaker == _id)
                                {
                                    message.Sent = true;
                                    message.Receive = false;
                                }
                                else
                                {
                                    message.Sent = false;
                                    message.Receive = true;
                                }
                                if (message.IsSeen == 1)
                                {
                                    message.Seen = true;
                                    message.UnSeen = false;
                                }
                                else
                                {
                                    message.Seen = false;
                                    message.UnSeen = true;
                                }
                            }

                            IsBusy = false;
                            return data;
                        }


                    }
                    catch (Exception)
                    {
                        // Any failure returns null with IsBusy cleared. This includes a null page
                        // from the service, because foreach over null throws.
                        IsBusy = false;
                        return null;
                    }

                    // Reached only when personType is neither Student nor Teacher.
                    IsBusy = false;

                    // no more items
                    return null;
                },
                OnCanLoadMore = () => Items.Count < _CountSearch
            };

            // Since everything is bound to the items in the collection, you need only add/remove an item and the UI will update just that item for you.
            DownloadDataAsync(personType, conversationPId, conversationPersonType);
        }

        /// <summary>
        /// Loads the first page at offset 0 and flags each message exactly as OnLoadMore does
        /// before AddRange. As a result, the first and later pages show direction and seen state
        /// the same way.
        /// </summary>
        private async Task DownloadDataAsync(PersonType personType, int conversationPId, PersonType conversationPersonType)
        {
            try
            {
                if (personType == PersonType.Student)
                {
                    var data = await _dataService.GetAllMessage(_id, PersonType.Student,
                        conversationPId, conversationPersonType, 0, PageSize);
                    foreach (var message in data)
                    {
                        if (message.SIdMaker == _id)
                        {
                            message.Sent = true;
                            message.Receive = false;
                        }
                        else
                        {
                            message.Sent = false;
                            message.Receive = true;
                        }
                        if (message.IsSeen == 1)
                        {
                            message.Seen = true;
                            message.UnSeen = false;
                        }
                        else
                        {
                            message.Seen = false;
                            message.UnSeen = true;
                        }
                    }
                    Items.AddRange(data);
                }
                if (personType == PersonType.Teacher)
                {
                    var data = await _dataService.GetAllMessage(_id, PersonType.Teacher,
                        conversationPId, conversationPersonType, 0, PageSize);
                    foreach (var message in data)
                    {
                        if (message.TIdMaker == _id)
                        {
                            message.Sent = true;
                            message.Receive = false;
                        }
                        else
                        {
                            message.Sent = false;
                            message.Receive = true;
                        }
                        if (message.IsSeen == 1)
                        {
                            message.Seen = true;
                            message.UnSeen = false;
                        }
                        else
                        {
                            message.Seen = false;
                            message.UnSeen = true;
                        }
                    }
                    Items.AddRange(data);
                }
            }
            catch (Exception)
            {
                // Any failure, including a null result, marks the list empty and adds nothing,
                // since AddRange runs only after flagging.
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
