// Stand-in for the CarouselView.FormsPlugin package (CarouselView.FormsPlugin.Abstractions): only what the app uses.
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    /// <summary>
    /// A slide show. This stand-in draws every slide, one under another, made from ItemTemplate with the item as binding context.
    /// </summary>
    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl), null,
                propertyChanged: (b, o, n) => ((CarouselViewControl)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl), null,
                propertyChanged: (b, o, n) => ((CarouselViewControl)b).Rebuild());

        /// <summary>
        /// CurrentPage is only stored: this stub never changes it and never moves to the slide it
        /// names, whereas the real control updates it as the user swipes and scrolls to the slide
        /// when it is set.
        /// </summary>
        public static readonly BindableProperty CurrentPageProperty =
            BindableProperty.Create(nameof(CurrentPage), typeof(int), typeof(CarouselViewControl), 0, BindingMode.TwoWay);

        private readonly StackLayout slides = new StackLayout { Spacing = 0 };

        public CarouselViewControl()
        {
            Content = slides;
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// The index of the slide in view.
        /// </summary>
        public int CurrentPage
        {
            get => (int)GetValue(CurrentPageProperty);
            set => SetValue(CurrentPageProperty, value);
        }

        /// <summary>
        /// This and the four settings below are kept, but nothing in this stub reads them, so no
        /// arrows or indicators are drawn, unlike the real control.
        /// </summary>
        public bool ShowArrows { get; set; }

        public bool ShowIndicators { get; set; }

        public bool IsBounceEnabled { get; set; } = true;

        public Color CurrentPageIndicatorTintColor { get; set; } = Color.Default;

        public Color IndicatorsTintColor { get; set; } = Color.Default;

        private void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldObservable)
            {
                oldObservable.CollectionChanged -= OnCollectionChanged;
            }
            if (newItems is INotifyCollectionChanged newObservable)
            {
                newObservable.CollectionChanged += OnCollectionChanged;
            }
            Rebuild();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Rebuild();
        }

        private void Rebuild()
        {
            slides.Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
            {
                return;
            }
            foreach (var item in ItemsSource)
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template.CreateContent();
                var view = content is ViewCell cell ? cell.View : content as View;
                if (view != null)
                {
                    view.BindingContext = item;
                    slides.Children.Add(view);
                }
            }
        }
    }
}
