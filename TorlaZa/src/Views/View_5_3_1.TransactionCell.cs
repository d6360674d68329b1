/*
 * Builds in code the row template for a transaction list: a ViewCell whose Grid holds labels and
 * an icon bound to fields of each list item, with sizes read from named resources.
 * FindStaticResource searches this view's resources, then each ancestor's, then the application's,
 * so ancestor values are found only once the view has a parent. Two label margins bind to the
 * view's own BindingContext instead of the item's.
 */
using Xamarin.Forms;

namespace TorlaZa.Views {
	public partial class View_5_3_1 : ContentView {
		private object FindStaticResource (string key) {
			for (Element element = this; element != null; element = element.Parent) {
				if (element is VisualElement visual && visual.Resources.TryGetValue (key, out var value))
					return value;
			}
			// Reached only when no VisualElement up the parent chain holds the key.
			return Application.Current.Resources[key];
		}

		private ViewCell CreateTransactionCell () {
			var cell1 = new ViewCell ();
			var grid = new Grid ();

			// Each size resource must be stored as a double, or the cast throws.
			grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength ((double)FindStaticResource ("spaceSizeMedium")) });
			grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength ((double)FindStaticResource ("spaceSizeMedium")) });

			var compName = new Label {
				FontSize = (double)FindStaticResource ("fontSizeSmall"),
				TextColor = Color.Gray,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetRow (compName, 0);
			// Item bindings like this resolve against the cell's BindingContext, which is the list
			// item.
			compName.SetBinding (Label.TextProperty, "compName");
			grid.Children.Add (compName);

			var transDesc = new Label {
				TextColor = Color.Black,
				FontSize = (double)FindStaticResource ("fontSizeSmall"),
				HorizontalTextAlignment = TextAlignment.Start
			};
			Grid.SetRow (transDesc, 1);
			// Binds FormattedText, so the item's transDesc must supply a formatted string, not
			// plain text.
			transDesc.SetBinding (Label.FormattedTextProperty, "transDesc");
			grid.Children.Add (transDesc);

			var image = new Image {
				Source = "icon_bus_ticket_no",
				HorizontalOptions = LayoutOptions.Start
			};
			// The icon and payRecNo share row 2, both aligned to the start edge.
			Grid.SetRow (image, 2);
			grid.Children.Add (image);

			var payRecNo = new Label {
				FontSize = (double)FindStaticResource ("fontSizeSmall"),
				TextColor = Color.Silver,
				HorizontalOptions = LayoutOptions.Start
			};
			Grid.SetRow (payRecNo, 2);
			payRecNo.SetBinding (Label.TextProperty, "payRecNo");
			// Source is this view, so BasicSpace comes from the view's BindingContext and passes
			// through the ConvertPadding resource with the given parameter.
			payRecNo.SetBinding (View.MarginProperty, new Binding ("BindingContext.BasicSpace",
				converter: (IValueConverter)FindStaticResource ("ConvertPadding"),
				converterParameter: "25 0 0 0",
				source: this));
			grid.Children.Add (payRecNo);

			var transDateTime = new Label {
				TextColor = Color.Silver,
				FontSize = (double)FindStaticResource ("fontSizeSmall"),
				HorizontalTextAlignment = TextAlignment.Start
			};
			Grid.SetRow (transDateTime, 3);
			transDateTime.SetBinding (Label.TextProperty, "transDateTime");
			grid.Children.Add (transDateTime);

			var transAmt = new Label {
				TextColor = Color.Black,
				FontSize = (double)FindStaticResource ("fontSizeSmall"),
				HorizontalOptions = LayoutOptions.End
			};
			Grid.SetRow (transAmt, 3);
			transAmt.SetBinding (Label.TextProperty, "transAmt");
			transAmt.SetBinding (View.MarginProperty, new Binding ("BindingContext.BasicSpace",
				converter: (IValueConverter)FindStaticResource ("ConvertPadding"),
				converterParameter: "0 0 20 0",
				source: this));
			grid.Children.Add (transAmt);

			var yuan = new Label {
				Text = "元",
				TextColor = Color.Black,
				FontSize = (double)FindStaticResource ("fontSizeSmall"),
				HorizontalOptions = LayoutOptions.End
			};
			// Shares row 3 and the end edge with transAmt, whose bound margin sets its place
			// beside this label.
			Grid.SetRow (yuan, 3);
			grid.Children.Add (yuan);

			cell1.View = grid;
			return cell1;
		}
	}
}
