/*
 * Builds in code the view tree of one list cell for an attendance entry: a large fixed icon on the
 * left and, on the right, a date line above a status line. LoadDataTemplate assembles a ViewCell
 * from nested StackLayouts and Grids, binds labels to the item's AtDate, AtsType, Icon and
 * IconColor properties, and looks up the named styles through FindStyle. FindStyle checks the
 * resources of any parentValues elements first and falls back to the application's resources. Each
 * call returns a new cell with its own name scope, so every row gets its own copy of the tree.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AcademyMobileApp.Views
{
	public partial class TeacherCourseDetailsPage : ContentPage
	{
		private sealed partial class AttendanceCellTemplate
		{
			/// <summary>
			/// The elements whose resources FindStyle searches before the application's; none
			/// are given, so the application resources are used.
			/// </summary>
			private object[] parentValues;

			/// <summary>
			/// Returns a fresh ViewCell on each call, so one template can make any number of
			/// independent rows that share no views.
			/// </summary>
			internal object LoadDataTemplate()
			{
				ViewCell viewCell = new ViewCell();
				// Each cell gets its own name scope, so registering "PriceLb" and "DateLb" in
				// every row does not clash across rows.
				NameScope nameScope = new NameScope();
				NameScope.SetNameScope(viewCell, nameScope);

				// With HeightRequest 60 and padding 10 on each side, about 40 units of height are
				// left for the inner grid.
				StackLayout rootLayout = new StackLayout
				{
					Padding = new Thickness(10.0),
					HeightRequest = 60.0,
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};

				Grid rowGrid = new Grid
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				// The star widths 1 and 3.3 split the row width in a ratio of 1 to 3.3. For
				// example, 430 units give 100 to the icon column and 330 to the details column.
				rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.3, GridUnitType.Star) });

				StackLayout iconLayout = new StackLayout
				{
					Padding = new Thickness(0.0)
				};
				Grid.SetColumn(iconLayout, 0);

				// The glyph is a fixed escape code shown in the "buttonIcon" style. Its color and
				// size are set after the style, and these local values take precedence over the
				// style's setters.
				Label iconLabel = new Label
				{
					Text = "\uE833",
					Style = FindStyle("buttonIcon"),
					HorizontalTextAlignment = TextAlignment.Start,
					TextColor = Color.CornflowerBlue,
					FontSize = 50.0,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalOptions = LayoutOptions.CenterAndExpand
				};
				iconLayout.Children.Add(iconLabel);
				rowGrid.Children.Add(iconLayout);

				StackLayout detailsLayout = new StackLayout
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				Grid.SetColumn(detailsLayout, 1);

				Grid detailsGrid = new Grid
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				// Two equal star rows split the details height in half. With about 40 units
				// available, the date line and the status line get about 20 each.
				detailsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
				detailsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });

				Label atDateLabel = new Label();
				// The binding path is resolved against the cell's BindingContext, which is the
				// list item for this row. If the item has no AtDate property, the label stays
				// empty.
				atDateLabel.SetBinding(Label.TextProperty, "AtDate");
				atDateLabel.Style = FindStyle("AppFontFamily");
				atDateLabel.HorizontalTextAlignment = TextAlignment.Start;
				Grid.SetRow(atDateLabel, 0);
				atDateLabel.TextColor = Color.Black;
				atDateLabel.FontSize = 16.0;
				atDateLabel.VerticalOptions = LayoutOptions.FillAndExpand;
				atDateLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
				detailsGrid.Children.Add(atDateLabel);

				Grid statusGrid = new Grid();
				Grid.SetRow(statusGrid, 1);
				statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				Label captionLabel = new Label();
				((INameScope)nameScope).RegisterName("PriceLb", captionLabel);
				// The StyleId is filled in with the registered name only when it has not already
				// been set.
				if (captionLabel.StyleId == null)
				{
					captionLabel.StyleId = "PriceLb";
				}
				Grid.SetColumn(captionLabel, 0);
				captionLabel.Style = FindStyle("AppFontFamily");
				// The caption text is fixed and is not bound to the item.
				captionLabel.Text = "وضعیت :";
				captionLabel.FontSize = 15.0;
				captionLabel.TextColor = Color.Gray;
				captionLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
				captionLabel.Margin = new Thickness(5.0, 0.0, 5.0, 0.0);
				captionLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
				statusGrid.Children.Add(captionLabel);

				Label statusLabel = new Label();
				((INameScope)nameScope).RegisterName("DateLb", statusLabel);
				if (statusLabel.StyleId == null)
				{
					statusLabel.StyleId = "DateLb";
				}
				Grid.SetColumn(statusLabel, 1);
				statusLabel.SetBinding(Label.TextProperty, "AtsType");
				statusLabel.Style = FindStyle("AppFontFamily");
				statusLabel.FontSize = 15.0;
				statusLabel.TextColor = Color.Black;
				statusLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
				statusLabel.Margin = new Thickness(5.0, 0.0, 5.0, 0.0);
				statusLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
				statusGrid.Children.Add(statusLabel);

				Label statusIconLabel = new Label();
				Grid.SetColumn(statusIconLabel, 2);
				// Both the glyph and its color come from the item, so each row can show a
				// different status icon. The TextColor binding replaces any color from the
				// "buttonIcon" style.
				statusIconLabel.SetBinding(Label.TextProperty, "Icon");
				statusIconLabel.Style = FindStyle("buttonIcon");
				statusIconLabel.FontSize = 15.0;
				statusIconLabel.SetBinding(Label.TextColorProperty, "IconColor");
				statusIconLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
				statusIconLabel.Margin = new Thickness(5.0, 0.0, 5.0, 0.0);
				statusIconLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
				statusIconLabel.HorizontalTextAlignment = TextAlignment.Start;
				statusGrid.Children.Add(statusIconLabel);

				detailsGrid.Children.Add(statusGrid);
				detailsLayout.Children.Add(detailsGrid);
				rowGrid.Children.Add(detailsLayout);
				rootLayout.Children.Add(rowGrid);
				// The children are added from the innermost layout outward, and the finished tree
				// becomes the cell's content.
				viewCell.View = rootLayout;
				return viewCell;
			}

			/// <summary>
			/// Returns the first match found among parentValues and otherwise reads the application
			/// resources. A value under the key that is not a Style makes the cast throw
			/// InvalidCastException.
			/// </summary>
			private Style FindStyle(string key)
			{
				if (parentValues != null)
				{
					foreach (object parent in parentValues)
					{
						// Entries that are not VisualElements, or that have no resources, are
						// skipped.
						VisualElement element = parent as VisualElement;
						if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out object value))
						{
							return (Style)value;
						}
					}
				}
				// The fallback uses the indexer rather than TryGetValue, so a key missing from the
				// application resources is not silently turned into null.
				return (Style)Application.Current.Resources[key];
			}
		}
	}
}
