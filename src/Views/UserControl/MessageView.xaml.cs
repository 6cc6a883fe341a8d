/*
 * Defines a dismissible message box whose text, icon and icon color are bindable properties. The
 * constructor loads the XAML, then attaches a tap handler that hides the whole view when
 * messageBox is tapped.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views.UserControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageView : ContentView
    {
        /// <summary>
        /// Bindings that name no mode run two-way for all three properties, and the message
        /// defaults to an empty string.
        /// </summary>
        public static readonly BindableProperty MessageTextProperty = BindableProperty.Create("MessageText",
            typeof(string),
            typeof(MessageView),
            string.Empty,
            BindingMode.TwoWay);
        public static readonly BindableProperty IconProperty = BindableProperty.Create("Icon",
           typeof(string),
           typeof(MessageView),
           string.Empty,
           BindingMode.TwoWay);
        /// <summary>
        /// The icon color is green until something sets or binds it.
        /// </summary>
        public static readonly BindableProperty IconColorProperty = BindableProperty.Create("IconColor",
          typeof(Color),
          typeof(MessageView),
          Color.Green,
          BindingMode.TwoWay);
        public string MessageText
        {
            get { return (string)GetValue(MessageTextProperty); }
            set { SetValue(MessageTextProperty, value); }
        }
        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
        public Color IconColor
        {
            get { return (Color)GetValue(IconColorProperty); }
            set { SetValue(IconColorProperty, value); }
        }
        public MessageView()
        {
            InitializeComponent();
            
            // This call must come after InitializeComponent, because messageBox exists only once
            // the XAML is loaded.
            Tap();
        }
        private void Tap()
        {
            var tap = new TapGestureRecognizer();

            tap.Tapped += async (s, e) =>
            {
                // Hiding this view rather than messageBox makes the whole control disappear until
                // IsVisible is set back to true.
                this.IsVisible = false;
            };

            messageBox.GestureRecognizers.Add(tap);

        }

    }
}
