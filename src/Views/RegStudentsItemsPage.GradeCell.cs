/*
 * Builds the row template for this page's list of grades. Each row is a ViewCell with a delete
 * context action and a two-column grid: an icon on the left, and on the right a two-row grid
 * holding the title and a line with a caption, the grade value and a gold glyph. Text comes from
 * bindings to NomreTitle and RnNomre on the row item's BindingContext, which the list sets per
 * row. Styles are looked up by key through dynamic resources, so they follow later changes to the
 * resource dictionaries.
 */
using FFImageLoading.Cache;
using System.ComponentModel;
using System.Net.Http;

using Xamarin.Forms;

namespace AcademyMobileApp.Views
{
    public partial class RegStudentsItemsPage : ContentPage
    {

        /// <summary>
        /// Returns a fresh template on each call; no views exist until the list realizes a row.
        /// </summary>
        private DataTemplate CreateGradeItemTemplate()
        {
            // The factory runs once per realized cell, so each row gets its own view tree and its
            // own delete MenuItem wired to MenuItem_Delete; the handler must find the row's
            // grade through the item's binding context, not through shared state.
            return new DataTemplate(() =>
            {
                var cell = new ViewCell();

                // Context actions are shown by the platform gesture, such as a long press on
                // Android or a swipe on iOS, not as a visible button.
                var deleteItem = new MenuItem { Text = "حذف نمره" };
                deleteItem.Clicked += MenuItem_Delete;
                cell.ContextActions.Add(deleteItem);

                // A padding of 10 on every side inside a 60-unit height request leaves about 40
                // units of height for the grid.
                var outerStack = new StackLayout
                {
                    Padding = new Thickness(10),
                    HeightRequest = 60,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var mainGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Star widths of 1 and 3.3 split the width 1:3.3. For example, 300 units of
                // content give the icon column about 70 units and the details column about 230.
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.3, GridUnitType.Star) });

                var iconStack = new StackLayout { Padding = new Thickness(0) };
                Grid.SetColumn(iconStack, 0);

                var iconLabel = new Label
                {
                    Text = "\uF200",
                    HorizontalTextAlignment = TextAlignment.Start,
                    TextColor = Color.CornflowerBlue,
                    FontSize = 50,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                // Values set directly above, such as FontSize 50, take precedence over setters in
                // the "buttonIcon" style. If the key is missing, no style is applied.
                iconLabel.SetDynamicResource(VisualElement.StyleProperty, "buttonIcon");
                iconStack.Children.Add(iconLabel);
                mainGrid.Children.Add(iconStack);

                var detailsStack = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(detailsStack, 1);

                var detailsGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Two equal star heights give the title and the value line half of the details
                // height each.
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });

                var titleLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    TextColor = Color.Black,
                    FontSize = 16,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The binding resolves against the row item at run time. A missing property leaves
                // the label empty and does not throw.
                titleLabel.SetBinding(Label.TextProperty, "NomreTitle");
                titleLabel.SetDynamicResource(VisualElement.StyleProperty, "AppFontFamily");
                Grid.SetRow(titleLabel, 0);
                detailsGrid.Children.Add(titleLabel);

                // Auto columns size to their content, so a long RnNomre value pushes the glyph to
                // the right instead of wrapping.
                var valueGrid = new Grid();
                Grid.SetRow(valueGrid, 1);
                valueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                valueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                valueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // StyleId is only an identifier and does not change how the label renders. The
                // caption is fixed text with no binding.
                var priceLb = new Label
                {
                    StyleId = "PriceLb",
                    Text = "نمره :",
                    FontSize = 15,
                    TextColor = Color.Gray,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(5, 0, 5, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                priceLb.SetDynamicResource(VisualElement.StyleProperty, "AppFontFamily");
                Grid.SetColumn(priceLb, 0);
                valueGrid.Children.Add(priceLb);

                var dateLb = new Label
                {
                    StyleId = "DateLb",
                    FontSize = 15,
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(5, 0, 5, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                dateLb.SetBinding(Label.TextProperty, "RnNomre");
                dateLb.SetDynamicResource(VisualElement.StyleProperty, "AppFontFamily");
                Grid.SetColumn(dateLb, 1);
                valueGrid.Children.Add(dateLb);

                var starLabel = new Label
                {
                    Text = "\uE803",
                    FontSize = 15,
                    TextColor = Color.Gold,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(5, 0, 5, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                starLabel.SetDynamicResource(VisualElement.StyleProperty, "buttonIcon");
                Grid.SetColumn(starLabel, 2);
                valueGrid.Children.Add(starLabel);

                // valueGrid takes row 1 from the SetRow call made when it was created. Without
                // that call it would overlap the title in row 0.
                detailsGrid.Children.Add(valueGrid);
                detailsStack.Children.Add(detailsGrid);
                mainGrid.Children.Add(detailsStack);
                outerStack.Children.Add(mainGrid);
                // The tree is assembled from the innermost layout outward. The row shows nothing
                // unless View is set before the cell is returned.
                cell.View = outerStack;

                return cell;
            });
        }

    }
}
