/*
 * Builds the product row cell used as a data template: a framed stack with an image-and-title
 * header, style, quantity and size rows, separators and a right-aligned points and price line.
 * Texts and images are bound by property path to the cell's binding context, while sizes and
 * converters are looked up by resource key. Every lookup searches the parentValues elements in
 * order, then the application resources, so parentValues must be filled before LoadDataTemplate
 * runs.
 */
using System.Collections.Generic;

using Toolbox.Controls;
using Xamarin.Forms;

namespace TorlaZa.Views {
	public partial class Page_3_3_3 : PageBase {
		private sealed partial class ProductCellTemplate {
			/// <summary>
			/// Elements searched first to last by FindResource; it is enumerated without a null
			/// check, so a null array makes every resource lookup throw NullReferenceException.
			/// </summary>
			internal object[] parentValues;

			/// <summary>
			/// Returns a new cell on each call and resolves every resource key again; a missing key
			/// throws KeyNotFoundException here, before any cell is returned.
			/// </summary>
			internal object LoadDataTemplate () {
				var cell = new ViewCell ();
				// Margin and padding are read as doubles and become equal thickness on all four
				// sides through the implicit double-to-Thickness conversion.
				var frame = new ExtFrame {
					CornerRadius = 10F,
					OutlineColor = new Color (0.9333333373069763, 0.9333333373069763, 0.9333333373069763, 1D),
					Margin = Resource<double> ("fontSizeMicroX0Point2"),
					Padding = Resource<double> ("fontSizeMicroX0Point5")
				};
				var content = new StackLayout ();

				var header = new Grid ();
				// The first column gets a fixed width from the resource as an absolute GridLength;
				// the second keeps the default star width, so the title fills the remaining space.
				header.ColumnDefinitions.Add (new ColumnDefinition { Width = Resource<double> ("spaceSizeMediumX3") });
				header.ColumnDefinitions.Add (new ColumnDefinition ());
				var productImage = new Image { Aspect = Aspect.AspectFit };
				Grid.SetColumn (productImage, 0);
				productImage.SetBinding (Image.SourceProperty, "product_image");
				header.Children.Add (productImage);
				var titleLabel = new Label {
					FontSize = Resource<double> ("fontSizeMedium"),
					TextColor = Color.Black
				};
				Grid.SetColumn (titleLabel, 1);
				titleLabel.SetBinding (Label.TextProperty, "product_title");
				header.Children.Add (titleLabel);
				content.Children.Add (header);

				content.Children.Add (CreateSeparator ());

				var styleRow = new StackLayout {
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Orientation = StackOrientation.Horizontal
				};
				// Row visibility is the stringToInvisible converter's result for the item's type
				// with parameter "4"; the size row uses another converter and parameter, so the
				// two rows switch independently.
				styleRow.SetBinding (VisualElement.IsVisibleProperty, new Binding ("type", converter: Resource<IValueConverter> ("stringToInvisible"), converterParameter: "4"));
				var styleNameLabel = CreateLeadingLabel ();
				styleNameLabel.SetBinding (Label.TextProperty, "StyleName");
				styleRow.Children.Add (styleNameLabel);
				var styleLabel = CreateTrailingLabel ();
				styleLabel.SetBinding (Label.TextProperty, "style");
				styleRow.Children.Add (styleLabel);
				content.Children.Add (styleRow);

				var quantityRow = new StackLayout {
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Orientation = StackOrientation.Horizontal
				};
				// The quantity row has no visibility binding and shows for every item; its caption
				// is fixed text, not bound.
				var quantityCaption = CreateLeadingLabel ();
				quantityCaption.Text = "數量";
				quantityRow.Children.Add (quantityCaption);
				var quantityLabel = CreateTrailingLabel ();
				quantityLabel.SetBinding (Label.TextProperty, "qty");
				quantityRow.Children.Add (quantityLabel);
				content.Children.Add (quantityRow);

				var sizeRow = new StackLayout {
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Orientation = StackOrientation.Horizontal
				};
				sizeRow.SetBinding (VisualElement.IsVisibleProperty, new Binding ("type", converter: Resource<IValueConverter> ("stringToVisible"), converterParameter: "1"));
				var sizeCaption = CreateLeadingLabel ();
				sizeCaption.Text = "尺寸";
				sizeRow.Children.Add (sizeCaption);
				var sizeLabel = CreateTrailingLabel ();
				sizeLabel.SetBinding (Label.TextProperty, "size");
				sizeRow.Children.Add (sizeLabel);
				content.Children.Add (sizeRow);

				content.Children.Add (CreateSeparator ());

				// End alignment packs the points and price group against the right edge instead of
				// stretching it.
				var amountRow = new StackLayout {
					HorizontalOptions = LayoutOptions.End,
					Orientation = StackOrientation.Horizontal
				};
				var pointsIcon = new Image { Aspect = Aspect.AspectFit };
				// Icon and label share this converter on amount_point, so the points pair shows or
				// hides together; the price icon and amount have no such binding and always show.
				pointsIcon.SetBinding (VisualElement.IsVisibleProperty, new Binding ("amount_point", converter: Resource<IValueConverter> ("convertIntToVisible")));
				pointsIcon.Source = (ImageSource)new ImageSourceConverter ().ConvertFromInvariantString ("icon_sales_points");
				pointsIcon.HeightRequest = Resource<double> ("spaceSizeSmall");
				pointsIcon.WidthRequest = Resource<double> ("spaceSizeSmall");
				pointsIcon.HorizontalOptions = LayoutOptions.End;
				amountRow.Children.Add (pointsIcon);
				var pointsLabel = new Label { FontSize = Resource<double> ("fontSizeSmall") };
				pointsLabel.SetBinding (VisualElement.IsVisibleProperty, new Binding ("amount_point", converter: Resource<IValueConverter> ("convertIntToVisible")));
				pointsLabel.SetBinding (Label.TextProperty, "amount_point");
				pointsLabel.TextColor = Color.Black;
				pointsLabel.VerticalOptions = LayoutOptions.Center;
				pointsLabel.VerticalTextAlignment = TextAlignment.Center;
				pointsLabel.HorizontalOptions = LayoutOptions.End;
				amountRow.Children.Add (pointsLabel);
				var priceIcon = new Image {
					Aspect = Aspect.AspectFit,
					Source = (ImageSource)new ImageSourceConverter ().ConvertFromInvariantString ("icon_sales_price"),
					HeightRequest = Resource<double> ("spaceSizeSmall"),
					WidthRequest = Resource<double> ("spaceSizeSmall"),
					HorizontalOptions = LayoutOptions.End
				};
				amountRow.Children.Add (priceIcon);
				var amountLabel = new Label { FontSize = Resource<double> ("fontSizeSmall") };
				amountLabel.SetBinding (Label.TextProperty, "amount");
				amountLabel.TextColor = Color.Black;
				amountLabel.VerticalOptions = LayoutOptions.Center;
				amountLabel.VerticalTextAlignment = TextAlignment.Center;
				amountLabel.HorizontalOptions = LayoutOptions.End;
				amountRow.Children.Add (amountLabel);
				content.Children.Add (amountRow);

				frame.Content = content;
				cell.View = frame;
				return cell;
			}

			Label CreateSeparator () {
				var separator = new Label {
					BackgroundColor = new Color (0.7607843279838562, 0.7607843279838562, 0.7607843279838562, 1D),
					HeightRequest = 1D,
					InputTransparent = true,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				Grid.SetRow (separator, 1);
				return separator;
			}

			/// <summary>
			/// StartAndExpand takes the free width in a horizontal row, which pushes the trailing
			/// label to the right edge.
			/// </summary>
			Label CreateLeadingLabel () {
				return new Label {
					FontSize = Resource<double> ("fontSizeSmall"),
					TextColor = Color.Black,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalOptions = LayoutOptions.Center,
					VerticalTextAlignment = TextAlignment.Center
				};
			}

			Label CreateTrailingLabel () {
				return new Label {
					FontSize = Resource<double> ("fontSizeSmall"),
					TextColor = Color.Gray,
					HorizontalOptions = LayoutOptions.End,
					HorizontalTextAlignment = TextAlignment.End,
					VerticalOptions = LayoutOptions.Center,
					VerticalTextAlignment = TextAlignment.Center
				};
			}

			/// <summary>
			/// Unboxing cast: a resource stored under the key as another type throws
			/// InvalidCastException, for example an int where Resource&lt;double&gt; expects a
			/// double.
			/// </summary>
			T Resource<T> (string key) {
				return (T)FindResource (key);
			}

			/// <summary>
			/// The first match wins, so a key on an earlier element in parentValues shadows the
			/// same key later or in the application. Entries that are not VisualElement or have no
			/// Resources are skipped.
			/// </summary>
			object FindResource (string key) {
				foreach (var parent in parentValues) {
					if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue (key, out var value))
						return value;
				}
				if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue (key, out var appValue))
					return appValue;
				// Reached when no parent and no application resource holds the key, including when
				// Application.Current is null.
				throw new KeyNotFoundException ($"StaticResource not found for key {key}");
			}
		}
	}
}
