/*
 * Builds in code the row template for a list of art groups on the teacher art page.
 * CreateArtGroupCellTemplate returns a DataTemplate whose factory creates a fresh ViewCell for
 * each row. Each row has an icon column on the left and a details column holding the bound
 * category name above a caption and the bound course name. GetStyle supplies the named styles to
 * the labels, looking in the page's resources first and then in the application's. The row reads
 * its list item only through two bindings, so the item must expose the properties those bindings
 * name.
 */
using Xamarin.Forms;


namespace AcademyMobileApp.Views
{
    public partial class NewTeacherArtPage : ContentPage
    {
        /// <summary>
        /// Resolves a style by key, preferring the page's own resource dictionary so that a page
        /// entry overrides an application-wide entry with the same key.
        /// </summary>
        private Style GetStyle(string key)
        {
            // Resources may be null on this page, so it is checked before the lookup; a miss falls
            // through to the application dictionary.
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return (Style)value;
            // Both branches cast to Style, so a key that maps to a non-Style value fails here
            // instead of returning null.
            return (Style)Application.Current.Resources[key];
        }

        private DataTemplate CreateArtGroupCellTemplate()
        {
            // The factory runs once per cell the list creates, so no view or binding is shared
            // between rows.
            return new DataTemplate(() =>
            {
                var iconLabel = new Label
                {
                    Text = "\uF0E8",
                    Style = GetStyle("buttonIcon"),
                    HorizontalTextAlignment = TextAlignment.Start,
                    TextColor = Color.CornflowerBlue,
                    FontSize = 50,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };

                var iconLayout = new StackLayout
                {
                    Padding = new Thickness(0)
                };
                // This attached column only takes effect once iconLayout is added to rowGrid
                // below.
                Grid.SetColumn(iconLayout, 0);
                iconLayout.Children.Add(iconLabel);

                var categoryLabel = new Label();
                // The path resolves against the cell's BindingContext, which is the list item for
                // this row.
                categoryLabel.SetBinding(Label.TextProperty, "TArtCatName");
                categoryLabel.Style = GetStyle("AppFontFamily");
                categoryLabel.HorizontalTextAlignment = TextAlignment.Start;
                Grid.SetRow(categoryLabel, 0);
                categoryLabel.TextColor = Color.Black;
                categoryLabel.FontSize = 16;
                categoryLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                categoryLabel.HorizontalOptions = LayoutOptions.FillAndExpand;

                var courseCaptionLabel = new Label();
                // Column 0 of courseGrid puts the fixed caption before the bound course name in
                // column 1.
                Grid.SetColumn(courseCaptionLabel, 0);
                courseCaptionLabel.Style = GetStyle("AppFontFamily");
                courseCaptionLabel.Text = "دوره :";
                courseCaptionLabel.FontSize = 15;
                courseCaptionLabel.TextColor = Color.Gray;
                courseCaptionLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                courseCaptionLabel.Margin = new Thickness(5, 0, 5, 0);
                courseCaptionLabel.HorizontalOptions = LayoutOptions.StartAndExpand;

                var courseLabel = new Label();
                Grid.SetColumn(courseLabel, 1);
                courseLabel.SetBinding(Label.TextProperty, "CourseName");
                courseLabel.Style = GetStyle("AppFontFamily");
                courseLabel.FontSize = 15;
                courseLabel.TextColor = Color.Black;
                courseLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                courseLabel.Margin = new Thickness(5, 0, 5, 0);
                courseLabel.HorizontalOptions = LayoutOptions.StartAndExpand;

                // Only columns 0 and 1 get children, so the third Auto column has zero width.
                var courseGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };
                Grid.SetRow(courseGrid, 1);
                courseGrid.Children.Add(courseCaptionLabel);
                courseGrid.Children.Add(courseLabel);

                var detailGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(2, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(2, GridUnitType.Star) }
                    }
                };
                detailGrid.Children.Add(categoryLabel);
                detailGrid.Children.Add(courseGrid);

                var detailLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(detailLayout, 1);
                detailLayout.Children.Add(detailGrid);

                var rowGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(3.3, GridUnitType.Star) }
                    }
                };
                rowGrid.Children.Add(iconLayout);
                rowGrid.Children.Add(detailLayout);

                var rootLayout = new StackLayout
                {
                    Padding = new Thickness(10),
                    HeightRequest = 60,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                rootLayout.Children.Add(rowGrid);

                return new ViewCell { View = rootLayout };
            });
        }
    }
}
