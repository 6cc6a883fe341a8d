/*
 * Builds a fresh list cell on each call that shows one attendance record: a large fixed icon on
 * the left and, to its right, a date line above a status row. The status row holds a caption, a
 * bound status text and a bound icon. Text and colours come from bindings resolved against the
 * cell's binding context, so the item the list assigns to the cell supplies AtDate, AtsType, Icon
 * and IconColor. Styles are read from the application resources when the template runs, so those
 * resources must already be loaded by then.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AcademyMobileApp.Views
{
    public partial class RegDetailsPage : ContentPage
    {
        private sealed partial class AttendanceCellTemplate
        {
            /// <summary>
            /// Returns the ViewCell typed as object, the shape a DataTemplate factory delegate
            /// expects. Every call creates new labels and layouts, so no view is shared between
            /// rows.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The resource indexer throws KeyNotFoundException if "AppFontFamily" is missing,
                // and the cast fails if that entry is not a Style.
                var atDateLabel = new Label
                {
                    Style = (Style)Application.Current.Resources["AppFontFamily"],
                    HorizontalTextAlignment = TextAlignment.Start,
                    TextColor = Color.Black,
                    FontSize = 16,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The path is resolved on the cell's binding context. If the item has no AtDate
                // property, the binding fails without an exception and the label stays empty.
                atDateLabel.SetBinding(Label.TextProperty, "AtDate");

                // The caption is fixed text rather than a binding, so it is the same on every row.
                var statusCaptionLabel = new Label
                {
                    Style = (Style)Application.Current.Resources["AppFontFamily"],
                    Text = "وضعیت :",
                    FontSize = 15,
                    TextColor = Color.Gray,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(5, 0, 5, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };

                var statusTypeLabel = new Label
                {
                    Style = (Style)Application.Current.Resources["AppFontFamily"],
                    FontSize = 15,
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(5, 0, 5, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                // Shows the record's status text next to the caption.
                statusTypeLabel.SetBinding(Label.TextProperty, "AtsType");

                var statusIconLabel = new Label
                {
                    Style = (Style)Application.Current.Resources["buttonIcon"],
                    FontSize = 15,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(5, 0, 5, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                // The glyph and its colour both come from the item, so each record can show its
                // own symbol and colour.
                statusIconLabel.SetBinding(Label.TextProperty, "Icon");
                statusIconLabel.SetBinding(Label.TextColorProperty, "IconColor");

                // The star widths split the row in the ratio 1 : 3.3. For example, 430 units of
                // width gives about 100 to the icon column and 330 to the details.
                var rootGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,

                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(3.3, GridUnitType.Star) }
                    },

                    Children =
                    {
                        {
                            new StackLayout
                            {
                                Padding = 0,
                                Children =
                                {
                                    new Label
                                    {
                                        // The fixed glyph is drawn with the font from the
                                        // "buttonIcon" style at size 50, so it looks the same on
                                        // every row.
                                        Text = "\ue833",
                                        Style = (Style)Application.Current.Resources["buttonIcon"],
                                        HorizontalTextAlignment = TextAlignment.Start,
                                        TextColor = Color.CornflowerBlue,
                                        FontSize = 50,
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        HorizontalOptions = LayoutOptions.CenterAndExpand
                                    }
                                }
                            },
                            0, 0
                        },

                        {
                            new StackLayout
                            {
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                HorizontalOptions = LayoutOptions.FillAndExpand,

                                Children =
                                {
                                    new Grid
                                    {
                                        // The two 2* rows are equal, giving the date the top half
                                        // and the status row the bottom half. Each child is placed
                                        // as (view, column, row).
                                        VerticalOptions = LayoutOptions.FillAndExpand,
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        RowDefinitions =
                                        {
                                            new RowDefinition { Height = new GridLength(2, GridUnitType.Star) },
                                            new RowDefinition { Height = new GridLength(2, GridUnitType.Star) }
                                        },
                                        Children =
                                        {
                                            { atDateLabel, 0, 0 },

                                            {
                                                new Grid
                                                {
                                                    // Three Auto columns size to their content, so the
                                                    // caption, type and icon sit side by side at their
                                                    // natural widths.
                                                    ColumnDefinitions =
                                                    {
                                                        new ColumnDefinition { Width = GridLength.Auto },
                                                        new ColumnDefinition { Width = GridLength.Auto },
                                                        new ColumnDefinition { Width = GridLength.Auto }
                                                    },
                                                    Children =
                                                    {
                                                        { statusCaptionLabel, 0, 0 },
                                                        { statusTypeLabel, 1, 0 },
                                                        { statusIconLabel, 2, 0 }
                                                    }
                                                },
                                                0, 1
                                            }
                                        }
                                    }
                                }
                            },
                            1, 0
                        }
                    }
                };

                // The padding of 10 takes 20 units of the requested height of 60, which leaves
                // about 40 for the grid.
                var cell = new ViewCell
                {
                    View = new StackLayout
                    {
                        Padding = new Thickness(10),
                        HeightRequest = 60,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children = { rootGrid }
                    }
                };

                // Attaches a new name scope to this cell, so the names below resolve only inside
                // this cell's tree. Because each call makes its own scope, rows never register the
                // same name twice in one scope.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);
                nameScope.RegisterName("PriceLb", statusCaptionLabel);
                // StyleId stores the same string on the label itself, so the name can be read from
                // the view without the scope.
                statusCaptionLabel.StyleId = "PriceLb";
                nameScope.RegisterName("DateLb", statusTypeLabel);
                statusTypeLabel.StyleId = "DateLb";

                return cell;
            }
        }
    }
}
