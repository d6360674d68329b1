using Newtonsoft.Json;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;
using Toolbox;
#if false // namespaces this app does not have
using Toolbox.Models;
#endif
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in Page_3_2_2.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_3_2_2 : PageBase
	{
#if false // the constructor is Page_3_2_2.xaml.cs's; PageBase has no slide menu or tab bar flags
		#region Constructor
		public Page_3_2_2 ()
		{
			InitializeComponent ();

            // These flags are set after the XAML is loaded and before the base page uses them to
            // choose its navigation chrome.
            _isUsingSlideMenu = false;
            _isUsingTapBar = true;
        }
		#endregion
#endif

		#region Item template
		/// <summary>
		/// Builds one card for a list item; all values come from bindings on the cell's binding
		/// context, so the property names given here must match the item model.
		/// </summary>
		private ViewCell CreateItemCell()
		{
			var cell = new ViewCell();

			var frame = new Toolbox.Controls.ExtFrame
			{
				CornerRadius = 10f,
				OutlineColor = Color.FromHex("#EEEEEE"),
				Margin = GetResource<double>("fontSizeMicroX0Point2"),
				Padding = GetResource<double>("fontSizeMicroX0Point5")
			};

			var content = new StackLayout();

			// Header: image, title and delete icon
			var header = new Grid();
			header.ColumnDefinitions.Add(new ColumnDefinition { Width = GetResource<double>("spaceSizeMediumX3") });
			header.ColumnDefinitions.Add(new ColumnDefinition());
			header.ColumnDefinitions.Add(new ColumnDefinition { Width = GetResource<double>("spaceSizeMedium") });

			var productImage = new Image { Aspect = Aspect.AspectFit };
			Grid.SetColumn(productImage, 0);
			productImage.SetBinding(Image.SourceProperty, "product_image");
			header.Children.Add(productImage);

			var titleLabel = new Label
			{
				FontSize = GetResource<double>("fontSizeMedium"),
				TextColor = Color.Black
			};
			Grid.SetColumn(titleLabel, 1);
			titleLabel.SetBinding(Label.TextProperty, "product_title");
			header.Children.Add(titleLabel);

			var deleteImage = new Image
			{
				HeightRequest = GetResource<double>("spaceSizeMedium"),
				WidthRequest = GetResource<double>("spaceSizeMedium"),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				Aspect = Aspect.AspectFit,
				Source = ImageSource.FromFile("icon_check_fail")
			};
			Grid.SetColumn(deleteImage, 2);
			var deleteTap = new TapGestureRecognizer();
			// Handlers are attached per cell, so each handler must find its item through the
			// sender's binding context rather than any captured variable.
			deleteTap.Tapped += Delete_Tapped;
			deleteImage.GestureRecognizers.Add(deleteTap);
			header.Children.Add(deleteImage);

			content.Children.Add(header);
			content.Children.Add(CreateSeparator());

			// Style row
			var styleTitle = CreateDetailTitle(null);
			// The style title has no fixed text; its text comes from the item's StyleName binding.
			styleTitle.SetBinding(Label.TextProperty, "StyleName");
			// The row's visibility binds to the item's "type", not to the value shown; the
			// converter key and parameter decide for which type the row appears, so the style row
			// uses the inverse converter of the other rows with the same parameter "4".
			var styleRow = CreateDetailRow(styleTitle, "style", "stringToInvisible", "4");
			var styleTap = new TapGestureRecognizer();
			styleTap.Tapped += Option_Tapped;
			styleRow.GestureRecognizers.Add(styleTap);
			content.Children.Add(styleRow);

			// Size row
			var sizeRow = CreateDetailRow(CreateDetailTitle("尺寸"), "size", "stringToVisible", "1");
			var sizeTap = new TapGestureRecognizer();
			sizeTap.Tapped += Option_Tapped;
			sizeRow.GestureRecognizers.Add(sizeTap);
			content.Children.Add(sizeRow);

			content.Children.Add(CreateDetailRow(CreateDetailTitle("起點"), "pickup_location", "stringToVisible", "4"));
			content.Children.Add(CreateDetailRow(CreateDetailTitle("終點"), "return_location", "stringToVisible", "4"));
			content.Children.Add(CreateDetailRow(CreateDetailTitle("起始時間"), "ViewPickupTime", "stringToVisible", "4"));
			content.Children.Add(CreateDetailRow(CreateDetailTitle("結束時間"), "ViewReturnTime", "stringToVisible", "4"));

			content.Children.Add(CreateSeparator());

			// Footer: quantity, points and price
			var footer = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Fill,
				Orientation = StackOrientation.Horizontal
			};

			var countBar = new CountBar
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				WidthRequest = GetResource<double>("spaceSizeMediumX6")
			};
			countBar.SetBinding(CountBar.CountTextProperty, "qty");
			countBar.PlusEvent += CountBar_PlusEvent;
			countBar.MinusEvent += CountBar_MinusEvent;
			footer.Children.Add(countBar);

			var pointsImage = new Image
			{
				Aspect = Aspect.AspectFit,
				Source = ImageSource.FromFile("icon_sales_points"),
				HeightRequest = GetResource<double>("spaceSizeSmall"),
				WidthRequest = GetResource<double>("spaceSizeSmall"),
				HorizontalOptions = LayoutOptions.End
			};
			// The points icon and label share the same visibility rule, so they appear together
			// only when the point text passes the converter.
			pointsImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewPoint", converter: GetResource<IValueConverter>("stringToVisible")));
			footer.Children.Add(pointsImage);

			var pointsLabel = new Label
			{
				FontSize = GetResource<double>("fontSizeSmall"),
				TextColor = Color.Black,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.End
			};
			pointsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewPoint", converter: GetResource<IValueConverter>("stringToVisible")));
			pointsLabel.SetBinding(Label.TextProperty, "ViewPoint");
			footer.Children.Add(pointsLabel);

			var priceImage = new Image
			{
				Aspect = Aspect.AspectFit,
				Source = ImageSource.FromFile("icon_sales_price"),
				HeightRequest = GetResource<double>("spaceSizeSmall"),
				WidthRequest = GetResource<double>("spaceSizeSmall"),
				HorizontalOptions = LayoutOptions.End
			};
			footer.Children.Add(priceImage);

			var priceLabel = new Label
			{
				FontSize = GetResource<double>("fontSizeSmall"),
				TextColor = Color.Black,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.End
			};
			priceLabel.SetBinding(Label.TextProperty, "ViewPrice");
			footer.Children.Add(priceLabel);

			content.Children.Add(footer);

			frame.Content = content;
			cell.View = frame;
			return cell;
		}

		private Label CreateSeparator()
		{
			var separator = new Label
			{
				BackgroundColor = Color.FromHex("#939393"),
				HeightRequest = 1d,
				InputTransparent = true,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			// Row 1 only matters if the separator is placed in a Grid; inside the card's
			// StackLayout it is ignored.
			Grid.SetRow(separator, 1);
			return separator;
		}

		private Label CreateDetailTitle(string text)
		{
			var label = new Label
			{
				FontSize = GetResource<double>("fontSizeSmall"),
				TextColor = Color.Black,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			// A null text leaves the label empty so a binding can supply the text later.
			if (text != null)
				label.Text = text;
			return label;
		}

		private StackLayout CreateDetailRow(Label titleLabel, string valuePath, string converterKey, string converterParameter)
		{
			var row = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal
			};
			// Every detail row is shown or hidden by the item's type through the given converter
			// and parameter, so one template serves all item types and each row's parameter picks
			// the types it belongs to.
			row.SetBinding(VisualElement.IsVisibleProperty, new Binding("type", converter: GetResource<IValueConverter>(converterKey), converterParameter: converterParameter));

			row.Children.Add(titleLabel);

			var valueLabel = new Label
			{
				FontSize = GetResource<double>("fontSizeSmall"),
				TextColor = Color.Gray,
				HorizontalOptions = LayoutOptions.End,
				HorizontalTextAlignment = TextAlignment.End,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			valueLabel.SetBinding(Label.TextProperty, valuePath);
			row.Children.Add(valueLabel);

			return row;
		}

		private T GetResource<T>(string key)
		{
			object value;
			// The page's own resources win over application resources when both define the key.
			if (Resources != null && Resources.TryGetValue(key, out value))
				return (T)value;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return (T)value;
			// A missing key yields the default of T, so a missing double becomes 0 and a missing
			// converter becomes null, which leaves bindings unconverted instead of throwing.
			return default(T);
		}
		#endregion

	}
}
