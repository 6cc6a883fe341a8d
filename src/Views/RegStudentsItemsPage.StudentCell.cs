/*
 * Builds, in code, the list cell for one student: a rounded image on the left and, on the right,
 * the bound name above a message button. Image source, name text and button command are bound by
 * the paths "Image", "SName" and "MessageCommand" against whatever BindingContext the cell
 * receives. FindStyle supplies the label and button styles by key and returns null when the key is
 * not found.
 */
using System.ComponentModel;
using AcademyMobileApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    public partial class RegStudentsItemsPage : ContentPage
    {

        /// <summary>
        /// Each call builds a new, unshared tree of views and wraps it in a ViewCell.
        /// </summary>
        private ViewCell CreateStudentCell()
        {
            var itemImage = new Image
            {
                StyleId = "ItemImage",
                Aspect = Aspect.AspectFill
            };
            // The path is resolved against the cell's BindingContext at runtime; a missing
            // property leaves the image empty instead of throwing.
            itemImage.SetBinding(Image.SourceProperty, "Image");

            // Zero padding lets the image fill the whole frame.
            var imageFrame = new Frame
            {
                Padding = new Thickness(0),
                CornerRadius = 25f,
                Content = itemImage
            };
            // The attached column is read by rowGrid when the frame is added there later.
            Grid.SetColumn(imageFrame, 0);

            var nameLabel = new Label
            {
                Style = FindStyle("AppFontFamily"),
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.Black,
                FontSize = 16,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            nameLabel.SetBinding(Label.TextProperty, "SName");
            // Row 0 of detailsGrid puts the name above the button row.
            Grid.SetRow(nameLabel, 0);

            var messageButton = new Button
            {
                Style = FindStyle("buttonIcon1"),
                Text = "ارسال پیام  \uF0E0 ",
                FontSize = 12,
                TextColor = Color.Green,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(5, 0, 5, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // Tapping the button runs whatever ICommand the bound item exposes under this name.
            messageButton.SetBinding(Button.CommandProperty, "MessageCommand");
            // The three equal star columns give this button one third of the row's width.
            Grid.SetColumn(messageButton, 0);

            var buttonGrid = new Grid();
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            buttonGrid.Children.Add(messageButton);
            // Row 1 of detailsGrid places the buttons directly under the name.
            Grid.SetRow(buttonGrid, 1);

            var detailsGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailsGrid.Children.Add(nameLabel);
            detailsGrid.Children.Add(buttonGrid);

            var detailsLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Column 1 of rowGrid is the right-hand side, next to the image.
            Grid.SetColumn(detailsLayout, 1);
            detailsLayout.Children.Add(detailsGrid);

            var rowGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // The 1 : 3.3 star ratio gives the image 1/4.3 of the width, e.g. 100 of 430 pixels,
            // and the details the remaining 330.
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.3, GridUnitType.Star) });
            rowGrid.Children.Add(imageFrame);
            rowGrid.Children.Add(detailsLayout);

            var cellLayout = new StackLayout
            {
                Padding = new Thickness(10),
                HeightRequest = 100,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(cellLayout, 0);
            cellLayout.Children.Add(rowGrid);

            return new ViewCell { View = cellLayout };
        }

        /// <summary>
        /// Page resources are searched before application resources, so a page key overrides an app
        /// key; "as Style" yields null if the key holds another type, and a null Style keeps
        /// default styling.
        /// </summary>
        private Style FindStyle(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as Style;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }
    }
}
