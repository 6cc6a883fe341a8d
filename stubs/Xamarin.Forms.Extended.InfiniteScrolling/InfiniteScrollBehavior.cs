// Stand-in for the Xamarin.Forms.Extended.InfiniteScrolling package: only what the app uses.
using System.Collections;

namespace Xamarin.Forms.Extended
{
    /// <summary>
    /// Asks the ListView's InfiniteScrollCollection for more when its last row appears.
    /// </summary>
    public class InfiniteScrollBehavior : Behavior<ListView>
    {
        public static readonly BindableProperty IsLoadingMoreProperty =
            BindableProperty.Create(nameof(IsLoadingMore), typeof(bool), typeof(InfiniteScrollBehavior), false);

        private ListView listView;

        public bool IsLoadingMore
        {
            get => (bool)GetValue(IsLoadingMoreProperty);
            set => SetValue(IsLoadingMoreProperty, value);
        }

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            listView = bindable;
            // A behavior does not inherit its view's binding context, so IsLoadingMore's binding follows the list's.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnListBindingContextChanged;
            bindable.ItemAppearing += OnItemAppearing;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            bindable.ItemAppearing -= OnItemAppearing;
            bindable.BindingContextChanged -= OnListBindingContextChanged;
            BindingContext = null;
            listView = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnListBindingContextChanged(object sender, System.EventArgs e)
        {
            BindingContext = listView?.BindingContext;
        }

        private async void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (IsLoadingMore || !(listView?.ItemsSource is IList items) || !(items is IInfiniteScrollLoader loader))
            {
                return;
            }
            if (items.Count == 0 || !Equals(e.Item, items[items.Count - 1]))
            {
                return;
            }
            if (!loader.IsLoadingMore && loader.CanLoadMore)
            {
                await loader.LoadMoreAsync();
            }
        }
    }
}
