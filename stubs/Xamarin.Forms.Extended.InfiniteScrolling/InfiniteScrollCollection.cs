// Stand-in for the Xamarin.Forms.Extended.InfiniteScrolling package: only what the app uses.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Xamarin.Forms.Extended
{
    /// <summary>
    /// What InfiniteScrollBehavior needs of a list, whatever its item type.
    /// </summary>
    internal interface IInfiniteScrollLoader
    {
        bool CanLoadMore { get; }

        bool IsLoadingMore { get; }

        Task LoadMoreAsync();
    }

    /// <summary>
    /// A list that fetches its next page through OnLoadMore while OnCanLoadMore allows it.
    /// </summary>
    public class InfiniteScrollCollection<T> : ObservableCollection<T>, IInfiniteScrollLoader
    {
        private bool isLoadingMore;

        public Func<Task<IEnumerable<T>>> OnLoadMore { get; set; }

        public Func<bool> OnCanLoadMore { get; set; }

        public bool CanLoadMore => OnCanLoadMore?.Invoke() ?? true;

        public bool IsLoadingMore
        {
            get => isLoadingMore;
            private set
            {
                if (isLoadingMore != value)
                {
                    isLoadingMore = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsLoadingMore)));
                }
            }
        }

        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
            {
                return;
            }
            foreach (var item in items)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Fetches one more page and appends it; does nothing while a page is loading or when no more may be loaded.
        /// </summary>
        public async Task LoadMoreAsync()
        {
            if (IsLoadingMore || OnLoadMore == null || !CanLoadMore)
            {
                return;
            }
            IsLoadingMore = true;
            try
            {
                AddRange(await OnLoadMore());
            }
            finally
            {
                IsLoadingMore = false;
            }
        }
    }
}
