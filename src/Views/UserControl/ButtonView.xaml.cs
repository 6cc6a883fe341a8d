/*
 * A tappable icon-and-caption control. Its two strings are bindable properties, while the tap
 * action is a plain property set from code; OnTapped runs that action.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views.UserControl
{
    /// <summary>
    /// An icon over a caption; a tap runs ButtonAction.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ButtonView : ContentView
    {
        /// <summary>
        /// Both properties default to an empty string, so an unset caption or icon shows nothing
        /// rather than null.
        /// </summary>
        public static readonly BindableProperty ButtonTextProperty = BindableProperty.Create("ButtonText",
            typeof(string),
            typeof(ButtonView),
            string.Empty);
        public static readonly BindableProperty IconProperty = BindableProperty.Create("Icon",
            typeof(string),
            typeof(ButtonView),
            string.Empty);
        public string ButtonText
        {
            get { return (string)GetValue(ButtonTextProperty); }
            set { SetValue(ButtonTextProperty, value); }
        }
        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
        /// <summary>
        /// Not a bindable property, so it cannot be set through a XAML binding; assign it in code.
        /// </summary>
        public Action ButtonAction { get; set; }
        public ButtonView()
        {
            InitializeComponent();
        }
        private void OnTapped(object sender, EventArgs e)
        {
            // A tap with no action set does nothing.
            ButtonAction?.Invoke();
        }
    }
}
