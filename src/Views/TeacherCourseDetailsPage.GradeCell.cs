using AcademyMobileApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
	public partial class TeacherCourseDetailsPage : ContentPage
	{

        /// <summary>
        /// Builds the row template for the course details list; each row shows an icon, the item
        /// title and its grade with a star beside it.
        /// </summary>
        public DataTemplate LoadDataTemplate()
        {
        // The factory runs once for each cell the list creates, so every row gets its own view
        // tree and no view is shared between rows.
        return new DataTemplate(() =>
        {
                ViewCell Cell = new ViewCell();

                StackLayout ExtLayout = new StackLayout();

                Grid ExtGrid = new Grid();

                Grid grid = new Grid();
                ExtLayout.Padding = 10;
                ExtLayout.HeightRequest = 60;
                ExtLayout.VerticalOptions = LayoutOptions.FillAndExpand;
                ExtLayout.HorizontalOptions = LayoutOptions.FillAndExpand;

                StackLayout layout = new StackLayout();

                StackLayout layout2 = new StackLayout();
                layout.Padding = 0;
                Grid.SetColumn(layout, 0);
                Label SubLabel = new Label();
                // Style lookups use the indexer, which throws if the key is missing from the
                // application resources, so "buttonIcon" and "AppFontFamily" must be defined
                // before this template is used.
                SubLabel.Style = (Style)Xamarin.Forms.Application.Current.Resources["buttonIcon"];
                SubLabel.FontSize = 50;
                // The glyph shows only if the font set by the "buttonIcon" style holds this code
                // point.
                SubLabel.Text = "\uF200";
                SubLabel.HorizontalTextAlignment = TextAlignment.Start;
                SubLabel.TextColor = Color.CornflowerBlue;
                
                SubLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                SubLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                layout.Children.Add(SubLabel);
                
                 
                ExtGrid.HorizontalOptions= LayoutOptions.FillAndExpand;
                ExtGrid.VerticalOptions= LayoutOptions.FillAndExpand;
                
                // The icon column takes 1 of 4.3 star shares, about 23% of the row width; the text
                // column takes the other 3.3 shares.
                ExtGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                ExtGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.3, GridUnitType.Star) });
                layout2.VerticalOptions= LayoutOptions.FillAndExpand;
                layout2.HorizontalOptions= LayoutOptions.FillAndExpand;
                Grid.SetColumn(layout2, 1);
                grid.HorizontalOptions= LayoutOptions.FillAndExpand;
                grid.VerticalOptions= LayoutOptions.FillAndExpand;
                // Two equal star rows split the space: the title on top and the grade line below.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });

                Label RcDate = new Label();
                RcDate.Style = (Style)Xamarin.Forms.Application.Current.Resources["AppFontFamily"];
                RcDate.HorizontalTextAlignment = TextAlignment.Start;
                Grid.SetRow(RcDate,0);
                RcDate.TextColor = Color.Black;
                RcDate.FontSize = 16;
                
                RcDate.VerticalOptions= LayoutOptions.FillAndExpand;
                RcDate.HorizontalOptions= LayoutOptions.FillAndExpand;
                // Binds to "NomreTitle" on each item; the binding fails silently if the property
                // is missing, leaving the label empty.
                RcDate.SetBinding(Label.TextProperty, new Binding("NomreTitle"));

                grid.Children.Add(RcDate);

                // Auto-width columns keep the caption, the grade and the star packed together,
                // each only as wide as its content.
                Grid prent = new Grid()
                {
                    ColumnDefinitions =
                    {
                         new ColumnDefinition { Width = GridLength.Auto } ,
                         new ColumnDefinition{ Width= GridLength.Auto },
                        new ColumnDefinition{ Width= GridLength.Auto },
                    }
                };
                Grid.SetRow(prent, 1);
                Label price = new Label()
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
                Grid.SetColumn(price, 0);
          
                prent.Children.Add(price);



                Label priceLB = new Label()
                {
                    Style = (Style)Xamarin.Forms.Application.Current.Resources["AppFontFamily"],

                    FontSize = 15,
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(5, 0, 5, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    StyleId = "DateLb",
                };
                // The grade comes from "RnNomre" on the bound item.
                priceLB.SetBinding(Label.TextProperty, new Binding("RnNomre"));
                Grid.SetColumn(priceLB, 1);
                prent.Children.Add(priceLB);


                Label MyLabel = new Label();
                MyLabel.Style = (Style)Xamarin.Forms.Application.Current.Resources["buttonIcon"];
                MyLabel.Text = "\uE803";
                MyLabel.FontSize = 15;
            
                MyLabel.TextColor = Color.Gold;
                MyLabel.HorizontalTextAlignment = TextAlignment.Start;
                MyLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                MyLabel.Margin = new Thickness(5, 0, 5, 0);
                MyLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                // The star sits in the third column, right after the grade value.
                Grid.SetColumn(MyLabel, 2);
                prent.Children.Add(MyLabel);

                grid.Children.Add(prent);

                layout2.Children.Add(grid);
                // The icon and text containers already have their columns set, so the order they
                // are added does not change where they appear.
                ExtGrid.Children.Add(layout);
                ExtGrid.Children.Add(layout2);
                ExtLayout.Children.Add(ExtGrid);
                Cell.View = ExtLayout;
                return Cell;
               
        });
       }
    }
}
