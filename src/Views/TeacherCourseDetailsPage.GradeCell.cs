/*
 * Builds the row template for a list on this page: each cell shows a large icon on the left and,
 * to its right, a title above a line made of a caption, a bound grade value and a gold icon.
 * LoadDataTemplate returns a DataTemplate whose factory runs once for each cell it creates, so
 * every row gets its own view tree whose labels bind to the row item's NomreTitle and RnNomre
 * properties. Styles are read from the application's resource dictionary, so the "buttonIcon" and
 * "AppFontFamily" keys must exist there before any cell is built.
 */
using AcademyMobileApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
	public partial class TeacherCourseDetailsPage : ContentPage
	{

        /// <summary>
        /// Returns a template, not a cell, so the caller can assign it as a list's item template;
        /// no views exist until the list asks the factory for a cell.
        /// </summary>
        public DataTemplate LoadDataTemplate()
        {
        return new DataTemplate(() =>
        {
                // Views nest as Cell → ExtLayout → ExtGrid, whose left column holds layout with
                // the icon and whose right column holds layout2 → grid → title row and gradeGrid.
                ViewCell Cell = new ViewCell();

                StackLayout ExtLayout = new StackLayout();

                Grid ExtGrid = new Grid();

                Grid grid = new Grid();
                ExtLayout.Padding = 10;
                // A height request of 60 with padding of 10 on every side leaves about 40 units of
                // height for the content inside.
                ExtLayout.HeightRequest = 60;
                ExtLayout.VerticalOptions = LayoutOptions.FillAndExpand;
                ExtLayout.HorizontalOptions = LayoutOptions.FillAndExpand;

                StackLayout layout = new StackLayout();

                StackLayout layout2 = new StackLayout();
                layout.Padding = 0;
                Grid.SetColumn(layout, 0);
                Label SubLabel = new Label();
                // The indexer looks the key up in the application-level resources, so a missing
                // key throws when a cell is created, not when the template is returned.
                SubLabel.Style = (Style)Xamarin.Forms.Application.Current.Resources["buttonIcon"];
                SubLabel.FontSize = 50;
                SubLabel.Text = "\uF200";
                SubLabel.HorizontalTextAlignment = TextAlignment.Start;
                SubLabel.TextColor = Color.CornflowerBlue;
                
                SubLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                SubLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                layout.Children.Add(SubLabel);
                
                 
                ExtGrid.HorizontalOptions= LayoutOptions.FillAndExpand;
                ExtGrid.VerticalOptions= LayoutOptions.FillAndExpand;
                
                // Star widths split ExtGrid 1 : 3.3, so on a row 430 units wide the icon column
                // gets 100 units and the text column gets 330.
                ExtGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                ExtGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.3, GridUnitType.Star) });
                layout2.VerticalOptions= LayoutOptions.FillAndExpand;
                layout2.HorizontalOptions= LayoutOptions.FillAndExpand;
                // Column and row indexes are attached properties, so setting them here works even
                // though the views join their grids only at the end.
                Grid.SetColumn(layout2, 1);
                grid.HorizontalOptions= LayoutOptions.FillAndExpand;
                grid.VerticalOptions= LayoutOptions.FillAndExpand;
                // Equal star weights give each row half of the grid's height, with the title in
                // row 0 and the grade line in row 1.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });

                Label titleLabel = new Label();
                titleLabel.Style = (Style)Xamarin.Forms.Application.Current.Resources["AppFontFamily"];
                titleLabel.HorizontalTextAlignment = TextAlignment.Start;
                Grid.SetRow(titleLabel,0);
                titleLabel.TextColor = Color.Black;
                titleLabel.FontSize = 16;
                
                titleLabel.VerticalOptions= LayoutOptions.FillAndExpand;
                titleLabel.HorizontalOptions= LayoutOptions.FillAndExpand;
                // The path is resolved against each cell's BindingContext, which is the list item
                // for that row.
                titleLabel.SetBinding(Label.TextProperty, new Binding("NomreTitle"));

                grid.Children.Add(titleLabel);

                // Auto columns size to their content, so the caption, the value and the icon sit
                // side by side at their natural widths in column order 0, 1, 2.
                Grid gradeGrid = new Grid()
                {
                    ColumnDefinitions =
                    {
                         new ColumnDefinition { Width = GridLength.Auto } ,
                         new ColumnDefinition{ Width= GridLength.Auto },
                        new ColumnDefinition{ Width= GridLength.Auto },
                    }
                };
                Grid.SetRow(gradeGrid, 1);
                Label captionLabel = new Label()
                {
                    Style = (Style)Xamarin.Forms.Application.Current.Resources["AppFontFamily"],
                    Text = "نمره :",
                    FontSize = 15,
                    TextColor = Color.Gray,

                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(5, 0, 5, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    StyleId = "PriceLb",
                };
                Grid.SetColumn(captionLabel, 0);
          
                gradeGrid.Children.Add(captionLabel);



                Label gradeLabel = new Label()
                {
                    Style = (Style)Xamarin.Forms.Application.Current.Resources["AppFontFamily"],

                    FontSize = 15,
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(5, 0, 5, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    StyleId = "DateLb",
                };
                // Shows the item's RnNomre value between the fixed caption and the gold icon.
                gradeLabel.SetBinding(Label.TextProperty, new Binding("RnNomre"));
                Grid.SetColumn(gradeLabel, 1);
                gradeGrid.Children.Add(gradeLabel);


                Label starLabel = new Label();
                starLabel.Style = (Style)Xamarin.Forms.Application.Current.Resources["buttonIcon"];
                starLabel.Text = "\uE803";
                starLabel.FontSize = 15;
            
                starLabel.TextColor = Color.Gold;
                starLabel.HorizontalTextAlignment = TextAlignment.Start;
                starLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                starLabel.Margin = new Thickness(5, 0, 5, 0);
                starLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                Grid.SetColumn(starLabel, 2);
                gradeGrid.Children.Add(starLabel);

                // Children are added from the inside out, and only after each view is configured,
                // so each parent receives a finished subtree.
                grid.Children.Add(gradeGrid);

                layout2.Children.Add(grid);
                ExtGrid.Children.Add(layout);
                ExtGrid.Children.Add(layout2);
                ExtLayout.Children.Add(ExtGrid);
                // Without setting View the cell would render nothing; a new ViewCell is returned
                // on each factory call, so no views are shared between rows.
                Cell.View = ExtLayout;
                return Cell;
               
        });
       }
    }
}
