using System;

using Prism.Navigation;

using Toolbox.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in Page_3_1_1.xaml.cs
	[XamlCompilation(XamlCompilationOptions.Compile)]
#endif
	public partial class Page_3_1_1 : PageBase
	{
		private DataTemplate productItemTemplate;

		/// <summary>
		/// Every card is built in code rather than XAML; the template lambda runs once per
		/// displayed item, so each card gets its own views and bindings.
		/// </summary>
#if false // the constructor is Page_3_1_1.xaml.cs's, which builds the product template here
		public Page_3_1_1 ()
#else
		private void InitializeProductTemplate ()
#endif
		{
			// Must run first: the template looks up "root" in Content, which only exists after the
			// XAML has been loaded.
			InitializeComponent ();


            // Product Data Template.
#if false // the products are a WarpStackLayout, whose template Page_3_1_1.Layout takes from productItemTemplate
            this.listView.ItemTemplate = new DataTemplate(() =>
#else
            this.productItemTemplate = new DataTemplate(() =>
#endif
			{
                // Area - Frame.
                var frame = new ExtFrame()
				{
					CornerRadius = 10f,
					OutlineColor = Color.White,
					Padding = new Thickness(0),
					Margin = new Thickness(0, 0, 0, (double)Application.Current.Resources["spaceSizeMicroX0Point2"]),
				};

                // Gesture.
                var gestureRecognizers = new TapGestureRecognizer();
				// The card's binding context is the product, not the page's view model, so the
				// command is reached through the element named "root"; without this Source the
				// path would be looked up on the product and the tap would do nothing.
				gestureRecognizers.SetBinding(TapGestureRecognizer.CommandProperty, new Binding
				{
					Path = "BindingContext.ProductCommand",
					Source = this.Content.FindByName("root"), 
				});
				// Path "." passes the whole product object as the command argument, so the command
				// receives the tapped item itself.
				gestureRecognizers.SetBinding(TapGestureRecognizer.CommandParameterProperty,new Binding
				{
					Path = ".",
				});
				// Taps are caught only on the frame; the grid and its children are marked
				// InputTransparent so they don't swallow the touch before it reaches this
				// recognizer.
				frame.GestureRecognizers.Add(gestureRecognizers);

				// Layout
				var baseGrid = new Grid
				{
                    InputTransparent = true,
                    RowSpacing = (double)Application.Current.Resources["spaceSizeMicroX0Point5"],
                    RowDefinitions =
                    {
                        new RowDefinition { Height = (double)Application.Current.Resources["spaceSizeMediumX8"] },
                        new RowDefinition { Height = (double)Application.Current.Resources["spaceSizeMediumX2"] },
                        new RowDefinition { Height = (double)Application.Current.Resources["spaceSizeMediumX3"] },
                        new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1") },
                    }
                };

                // Area - Image.
                Image image = new Image
                {
                    Aspect = Aspect.Fill,
                    InputTransparent = true,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                // The image URL goes through convertWebImageSource to become a web image source;
                // Aspect.Fill stretches it to the fixed-height first row, so the picture may be
                // distorted.
                image.SetBinding(Image.SourceProperty, new Binding { Path = "image", Converter = (IValueConverter)Application.Current.Resources["convertWebImageSource"] });
                // Row 0 is the picture row, sized by spaceSizeMediumX8; rows 1 and 2 hold the
                // title and the price block.
                image.SetValue(Grid.RowProperty, 0);
                // 加入圖片。
                baseGrid.Children.Add(image);

                // Area - Text.
                Label label = new Label
                {
                    FontSize = (double)Application.Current.Resources["fontSizeMicro"],
                    InputTransparent = true,
                };
                label.SetBinding(Label.TextProperty, new Binding { Path = "ViewTitle" });
                label.TextColor = Color.Gray;
                // The margin scales with BasicSpace; "7 0 7 0" is handed to ConvertPadding as the
                // base left, top, right, bottom values.
                label.SetBinding(View.MarginProperty, new Binding { Path = "BasicSpace", Converter = (IValueConverter)Application.Current.Resources["ConvertPadding"], ConverterParameter = "7 0 7 0" });
                label.SetValue(Grid.RowProperty, 1);
                
                // 加入文字。
                baseGrid.Children.Add(label);

                // Area - StackView.
                var stackView = new StackLayout
                {
                    Padding = new Thickness { Left = (double)Application.Current.Resources["spaceSizeMicroX0Point5"], Right = (double)Application.Current.Resources["spaceSizeMicroX0Point5"], Bottom = (double)Application.Current.Resources["spaceSizeMicroX0Point5"] },
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Row 2 holds both price rows stacked vertically; the fourth grid row takes the
                // remaining space below.
                stackView.SetValue(Grid.RowProperty, 2);

                // 結帳金額 IsVisible
                StackLayout stackLayout_TotalPrice = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                // The price row shows only when ViewPrice passes the stringToVisible converter, so
                // products without a cash price leave the row hidden.
                stackLayout_TotalPrice.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "ViewPrice", Converter = (IValueConverter)Application.Current.Resources["stringToVisible"] });

                // 結帳金額 Title
                Label Label_TotalPrice_Title = new Label
                {
                    FontSize = (double)Application.Current.Resources["fontSizeSmall"],
                    TextColor = (Color) Application.Current.Resources["colorRed"],
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                Label_TotalPrice_Title.SetBinding(Label.TextProperty, new Binding { Path = "ViewPriceTitle" });
                stackLayout_TotalPrice.Children.Add(Label_TotalPrice_Title);

                // 結帳金額 Icon
                Image Image_TotalPrice_Icon = new Image
                {
                    Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString("icon_sales_price"),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                };
                // Icon height and width both come from BasicSpace through ConvertSize with base
                // 15, so the icon stays square as the spacing scale changes.
                Image_TotalPrice_Icon.SetBinding(VisualElement.HeightRequestProperty, new Binding { Path = "BasicSpace", Converter = (IValueConverter)Application.Current.Resources["ConvertSize"], ConverterParameter = "15" });
                Image_TotalPrice_Icon.SetBinding(VisualElement.WidthRequestProperty, new Binding { Path = "BasicSpace", Converter = (IValueConverter)Application.Current.Resources["ConvertSize"], ConverterParameter = "15" });
                Image_TotalPrice_Icon.SetBinding(View.MarginProperty, new Binding { Path = "BasicSpace", Converter = (IValueConverter)Application.Current.Resources["ConvertPadding"], ConverterParameter = "3" });
                stackLayout_TotalPrice.Children.Add(Image_TotalPrice_Icon);

                // 結帳金額 
                Label Label_TotalPrice = new Label
                {
                    FontSize = (double)Application.Current.Resources["fontSizeSmall"],
                    TextColor = (Color)Application.Current.Resources["colorRed"],
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                };
                Label_TotalPrice.SetBinding(Label.TextProperty, new Binding {  Path = "ViewPrice" });
                stackLayout_TotalPrice.Children.Add(Label_TotalPrice);

                // The cash price row is added before the coin row, so the cash price always sits
                // on top.
                stackView.Children.Add(stackLayout_TotalPrice);

                // 使用轉運幣 isVisible
                StackLayout stackLayout_ConsumePoints = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.End
                };
                // Same rule for transfer coins: the row is hidden unless ViewPoint passes
                // stringToVisible, and each row is shown or hidden independently of the other.
                stackLayout_ConsumePoints.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "ViewPoint", Converter = (IValueConverter)Application.Current.Resources["stringToVisible"] });

                // 轉運幣 Title
                Label Label_ConsumePoints_Title = new Label
                {
                    FontSize = (double)Application.Current.Resources["fontSizeSmall"],
                    Text = "轉運幣",
                    TextColor = (Color)Application.Current.Resources["colorRed"],
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                stackLayout_ConsumePoints.Children.Add(Label_ConsumePoints_Title);

                // 轉運幣Icon
                Image Image_ConsumePoints_Icon = new Image
                {
                    Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString("icon_sales_points"),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                };
                // Same square sizing as the price icon, so the two rows line up.
                Image_ConsumePoints_Icon.SetBinding(VisualElement.HeightRequestProperty, new Binding { Path = "BasicSpace", Converter = (IValueConverter)Application.Current.Resources["ConvertSize"], ConverterParameter = "15" });
                Image_ConsumePoints_Icon.SetBinding(VisualElement.WidthRequestProperty, new Binding { Path = "BasicSpace", Converter = (IValueConverter)Application.Current.Resources["ConvertSize"], ConverterParameter = "15" });
                Image_ConsumePoints_Icon.SetBinding(View.MarginProperty, new Binding { Path = "BasicSpace", Converter = (IValueConverter)Application.Current.Resources["ConvertPadding"], ConverterParameter = "3" });
                stackLayout_ConsumePoints.Children.Add(Image_ConsumePoints_Icon);

                // 轉運幣
                Label Label_ConsumePoints = new Label
                {
                    FontSize = (double)Application.Current.Resources["fontSizeSmall"],
                    TextColor = (Color)Application.Current.Resources["colorRed"],
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                };
                Label_ConsumePoints.SetBinding(Label.TextProperty, new Binding { Path = "ViewPoint" });
                stackLayout_ConsumePoints.Children.Add(Label_ConsumePoints);

                stackView.Children.Add(stackLayout_ConsumePoints);

                baseGrid.Children.Add(stackView);

                // The grid becomes the frame's only child; the rounded frame is what the list
                // shows for each product.
                frame.Content = baseGrid;

                return frame;
			});
		}
	}
}
