/*
 * Builds a rounded, shadowed card in code. A picture fills the whole card, and a translucent black
 * strip holding the title lies over its bottom sixth. A transparent button over everything makes
 * the full card tappable. The binding context must supply NewsPic, NewsTitle and Command. The
 * title and button take the AppFontFamily style from the application resources, which must exist
 * before the first card is built.
 */
using Xamarin.Forms;

namespace AcademyMobileApp.Views.UserControl
{
    /// <summary>
    /// One slider card of the home page's carousel. Each item must expose NewsPic, NewsTitle and
    /// Command, because those names are bound here.
    /// </summary>
    public class BookItemView : ContentView
    {
        public BookItemView()
        {
            Grid grid = new Grid();
            grid.VerticalOptions = LayoutOptions.FillAndExpand;
            grid.HorizontalOptions = LayoutOptions.FillAndExpand;
            // Rows split the height 10:2, so on a 240-unit card the upper row is 200 and the strip
            // 40.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            Image image = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill
            };
            image.SetBinding(Image.SourceProperty, "NewsPic");
            // The span arguments are left, right, top and bottom, so column 0 and rows 0 up to 2
            // make the image cover both rows.
            grid.Children.Add(image, 0, 1, 0, 2);

            Grid titleGrid = new Grid { ColumnSpacing = 0 };
            titleGrid.VerticalOptions = LayoutOptions.FillAndExpand;
            titleGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
            // Columns split 4:1, so the title sits in the left four fifths and the right fifth
            // stays empty over the dark strip.
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // The box spans both columns of titleGrid's single row, forming a full-width backdrop
            // at 70% opacity.
            titleGrid.Children.Add(new BoxView { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.Black, Opacity = 0.7 }, 0, 2, 0, 1);
            Label title = new Label
            {
                Style = (Style)Application.Current.Resources["AppFontFamily"],
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            title.SetBinding(Label.TextProperty, "NewsTitle");
            // Added after the box, so it draws above it.
            titleGrid.Children.Add(title, 0, 0);
            // titleGrid goes into row 1, the bottom strip, over the lower part of the image.
            grid.Children.Add(titleGrid, 0, 1);

            Button button = new Button
            {
                Style = (Style)Application.Current.Resources["AppFontFamily"],
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            button.SetBinding(Button.CommandProperty, "Command");
            // Added last, so it lies above the image and title and receives the taps; its
            // transparent background keeps them visible.
            grid.Children.Add(button, 0, 1, 0, 2);

            var frame = new Frame
            {
                HasShadow = true,
                Margin = new Thickness(10),
                CornerRadius = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = grid
            };
            // The outer StackLayout adds a 10-unit top margin on top of the frame's own 10-unit
            // margin.
            Content = new StackLayout
            {
                Padding = 0,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { frame }
            };
        }
    }
}
