/*
 * Builds, in code, the cell view for one file entry: an icon in a rounded frame on the left and,
 * on the right, the file name above a row of three action buttons. Every displayed value and
 * command is bound by property name, so each cell takes its data and actions from its binding
 * context, and each look comes from resource styles.
 */
using AcademyMobileApp.Services;
using AcademyMobileApp.ViewModels;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
	public partial class FileItemsPage : ContentPage
	{
		public FileItemsPage()
		{
			InitializeComponent();
		}

		private sealed class FileItemCellTemplate
		{
			/// <summary>
			/// Returns a new ViewCell on every call, so no control instance is shared between rows.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var iconLabel = new Label
				{
					HorizontalTextAlignment = TextAlignment.Start,
					TextColor = Color.CadetBlue,
					FontSize = 50d,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalOptions = LayoutOptions.CenterAndExpand
				};
				// The path is resolved against the cell's binding context, so that object needs an
				// Icon property or the label stays empty.
				iconLabel.SetBinding(Label.TextProperty, "Icon");
				// A dynamic resource follows later changes to the resource dictionary, and values
				// set directly above take precedence over this style's setters.
				iconLabel.SetDynamicResource(VisualElement.StyleProperty, "buttonIcon");

				var iconFrame = new Frame
				{
					Padding = new Thickness(0d),
					CornerRadius = 25f,
					Content = iconLabel
				};
				Grid.SetColumn(iconFrame, 0);

				var fileNameLabel = new Label
				{
					HorizontalTextAlignment = TextAlignment.Start,
					TextColor = Color.Black,
					FontSize = 16d,
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				fileNameLabel.SetBinding(Label.TextProperty, "FileName");
				fileNameLabel.SetDynamicResource(VisualElement.StyleProperty, "AppFontFamily");
				Grid.SetRow(fileNameLabel, 0);

				var buttonsGrid = new Grid();
				buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				Grid.SetRow(buttonsGrid, 1);
				// Each button's column matches its index in the three equal star columns, so each
				// gets one third of the width.
				buttonsGrid.Children.Add(CreateActionButton(0, "کپی لینک \uF0C5", "CopyCommand", Color.Gray));
				buttonsGrid.Children.Add(CreateActionButton(1, "دانلود \uF0ED", "DownloadCommand", Color.LimeGreen));
				buttonsGrid.Children.Add(CreateActionButton(2, "حذف \uF1F8", "DeleteCommand", Color.Red));

				var detailsGrid = new Grid
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				// Two equal star rows split the height in half: name on top, buttons below.
				detailsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
				detailsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
				detailsGrid.Children.Add(fileNameLabel);
				detailsGrid.Children.Add(buttonsGrid);

				var detailsStack = new StackLayout
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				Grid.SetColumn(detailsStack, 1);
				detailsStack.Children.Add(detailsGrid);

				var rowGrid = new Grid
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				// Star weights 1 and 3.3 give the icon about 1/4.3, roughly 23%, of the row width
				// and the details the rest.
				rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.3, GridUnitType.Star) });
				rowGrid.Children.Add(iconFrame);
				rowGrid.Children.Add(detailsStack);

				// With 10 padding on every side, the 100 height leaves about 80 for the content
				// grid.
				var rowStack = new StackLayout
				{
					Padding = new Thickness(10d),
					HeightRequest = 100d,
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				Grid.SetRow(rowStack, 0);
				rowStack.Children.Add(rowGrid);

				return new ViewCell { View = rowStack };
			}

			/// <summary>
			/// Sets the grid column on the button so the caller only adds it to the grid.
			/// </summary>
			private static Button CreateActionButton(int column, string text, string commandPath, Color textColor)
			{
				var button = new Button
				{
					Text = text,
					FontSize = 12d,
					TextColor = textColor,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					Margin = new Thickness(5d, 0d, 5d, 0d),
					HorizontalOptions = LayoutOptions.StartAndExpand
				};
				// The command path must name a command on the binding context, or tapping does
				// nothing.
				button.SetBinding(Button.CommandProperty, commandPath);
				button.SetDynamicResource(VisualElement.StyleProperty, "buttonIcon1");
				Grid.SetColumn(button, column);
				return button;
			}
		}
	}
}
