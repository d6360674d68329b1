using Toolbox.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{

#if false // set once, in View_5_3_2.xaml.cs
	[XamlCompilation(XamlCompilationOptions.Compile)]
#endif
	public partial class View_5_3_2 : ContentView
	{
		private sealed partial class OrderCellTemplate
		{
			/// <summary>
			/// Builds one list cell in code instead of XAML. Each call returns a new ViewCell, so
			/// none of the controls are shared between rows.
			/// </summary>
			internal object LoadDataTemplate()
			{
				IValueConverter sizeConverter = FindResource<IValueConverter>("ConvertSize");
				IValueConverter visibleConverter = FindResource<IValueConverter>("stringToVisible");

				ViewCell cell = new ViewCell();
				ExtFrame Container = new ExtFrame {
					CornerRadius = 10f,
					Margin = new Thickness(0),
					Padding = new Thickness(FindResource<double>("spaceSizeMicro")),
					OutlineColor = new Color(0.9333333373069763, 0.9333333373069763, 0.9333333373069763, 1)
				};
				StackLayout content = new StackLayout();

				// Grid
				Grid companyGrid = new Grid();
				companyGrid.RowDefinitions.Add(BoundRow(sizeConverter, "40"));
				companyGrid.ColumnDefinitions.Add(BoundColumn(sizeConverter, "40"));
				companyGrid.ColumnDefinitions.Add(new ColumnDefinition());
				// The third column is left empty, reserving space on the right beside the logo and
				// name.
				companyGrid.ColumnDefinitions.Add(BoundColumn(sizeConverter, "35"));

				Image companyLogo = new Image {
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center
				};
				companyLogo.SetBinding(Image.SourceProperty, "CompanyLogo");
				companyLogo.SetBinding(VisualElement.HeightRequestProperty, SizeBinding(sizeConverter, "30"));
				companyLogo.SetBinding(VisualElement.WidthRequestProperty, SizeBinding(sizeConverter, "30"));
				companyGrid.Children.Add(companyLogo);

				Label companyName = new Label {
					TextColor = Color.Black,
					FontSize = FindResource<double>("fontSizeMedium"),
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalTextAlignment = TextAlignment.Center
				};
				Grid.SetColumn(companyName, 1);
				companyName.SetBinding(Label.TextProperty, "CompanyName");
				companyGrid.Children.Add(companyName);
				content.Children.Add(companyGrid);

				// Grid
				Grid ticketGrid = new Grid();
				ticketGrid.RowDefinitions.Add(BoundRow(sizeConverter, "25"));
				ticketGrid.RowDefinitions.Add(BoundRow(sizeConverter, "25"));
				ticketGrid.ColumnDefinitions.Add(new ColumnDefinition());
				ticketGrid.ColumnDefinitions.Add(new ColumnDefinition {
					Width = new GridLength(FindResource<double>("spaceSizeSmallX3"))
				});

				StackLayout ticketRow = CreateInfoRow(sizeConverter, 0);
				ticketRow.Children.Add(CreateIcon("icon_bus_ticket_no"));
				Label ticketNumber = CreateSmallLabel("SaleRecNo");
				// The label sits inside a StackLayout, which ignores Grid attached properties, so
				// this column setting has no effect on layout.
				Grid.SetColumn(ticketNumber, 1);
				ticketRow.Children.Add(ticketNumber);
				ticketGrid.Children.Add(ticketRow);

				StackLayout priceRow = CreateInfoRow(sizeConverter, 1);
				priceRow.Children.Add(CreateIcon("icon_sales_price"));
				priceRow.Children.Add(CreateSmallLabel("ViewPrice"));
				// Image
				Image pointIcon = CreateIcon("icon_sales_points");
				// The icon and the label both bind visibility to ViewPoint, so they appear and
				// hide together. This keeps a bare icon from showing when the points text is
				// empty.
				pointIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewPoint", converter: visibleConverter));
				priceRow.Children.Add(pointIcon);
				Label pointLabel = CreateSmallLabel("ViewPoint");
				pointLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewPoint", converter: visibleConverter));
				priceRow.Children.Add(pointLabel);
				ticketGrid.Children.Add(priceRow);

				// Button
				Button detailButton = new Button {
					BackgroundColor = FindResource<Color>("colorMain"),
					TextColor = Color.White,
					FontSize = FindResource<double>("fontSizeSmall"),
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetColumn(detailButton, 1);
				// Spanning both rows keeps the round button centred beside the ticket and price
				// lines.
				Grid.SetRowSpan(detailButton, 2);
				detailButton.SetBinding(Button.TextProperty, "DetailCount");
				// The corner radius is half of the 44 height and width, so the button stays a
				// circle at any BasicSpace. It goes through the int converter, while the other
				// sizes use ConvertSize.
				detailButton.SetBinding(Button.CornerRadiusProperty, SizeBinding(FindResource<IValueConverter>("ConvertSizeInt"), "22"));
				detailButton.SetBinding(VisualElement.HeightRequestProperty, SizeBinding(sizeConverter, "44"));
				detailButton.SetBinding(VisualElement.WidthRequestProperty, SizeBinding(sizeConverter, "44"));
				// The handler belongs to root, so every cell's button reports to the same view.
				// The clicked row is known only through the button's BindingContext.
				detailButton.Clicked += root.Detail_Clicked;
				ticketGrid.Children.Add(detailButton);
				content.Children.Add(ticketGrid);

				// Grid
				Grid expandGrid = new Grid {
					RowSpacing = 0
				};
				// The whole order time and payment section shows only while IsExpand is true.
				// Flipping it changes the cell's height, so the list must allow uneven rows for
				// this to display.
				expandGrid.SetBinding(VisualElement.IsVisibleProperty, "IsExpand");
				expandGrid.RowDefinitions.Add(BoundRow(sizeConverter, "30"));
				expandGrid.RowDefinitions.Add(BoundRow(sizeConverter, "30"));

				// A one-pixel label drawn at the top of row 0 serves as a divider. It shares that
				// row with the first caption and value.
				Label separator = new Label {
					HeightRequest = 1,
					BackgroundColor = Color.Silver,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start
				};
				Grid.SetRow(separator, 0);
				expandGrid.Children.Add(separator);

				// The caption text is fixed in code, while the value next to it comes from the
				// binding.
				expandGrid.Children.Add(CreateCaptionLabel("\u8a02\u55ae\u6642\u9593", 0));
				expandGrid.Children.Add(CreateValueLabel("OrderTime", 0));
				expandGrid.Children.Add(CreateCaptionLabel("\u4ed8\u6b3e\u65b9\u5f0f", 1));
				expandGrid.Children.Add(CreateValueLabel("PaymentType", 1));
				content.Children.Add(expandGrid);

				Container.Content = content;
				cell.View = Container;
				return cell;
			}

			private T FindResource<T>(string key)
			{
				// Resources are looked up from root upward through its parents, so the nearest
				// dictionary defining the key wins. Application resources are the fallback, and a
				// key missing there throws.
				for (Element element = root; element != null; element = element.Parent) {
					if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out object value))
						return (T)value;
				}
				// The cast is unchecked, so a resource stored under the wrong type throws
				// InvalidCastException here and not at the use site.
				return (T)Application.Current.Resources[key];
			}

			private static Binding SizeBinding(IValueConverter converter, string size)
			{
				// Every size scales from the row's BasicSpace through the converter. The parameter
				// is the design size as a string, so "44" gives a button that grows or shrinks
				// with BasicSpace.
				return new Binding("BasicSpace", converter: converter, converterParameter: size);
			}

			private static RowDefinition BoundRow(IValueConverter converter, string size)
			{
				RowDefinition row = new RowDefinition();
				row.SetBinding(RowDefinition.HeightProperty, SizeBinding(converter, size));
				return row;
			}

			private static ColumnDefinition BoundColumn(IValueConverter converter, string size)
			{
				ColumnDefinition column = new ColumnDefinition();
				column.SetBinding(ColumnDefinition.WidthProperty, SizeBinding(converter, size));
				return column;
			}

			private static StackLayout CreateInfoRow(IValueConverter converter, int row)
			{
				StackLayout layout = new StackLayout {
					Orientation = StackOrientation.Horizontal
				};
				Grid.SetRow(layout, row);
				layout.SetBinding(VisualElement.HeightRequestProperty, SizeBinding(converter, "25"));
				return layout;
			}

			private Image CreateIcon(string source)
			{
				return new Image {
					Source = source,
					HeightRequest = FindResource<double>("spaceSizeSmall"),
					WidthRequest = FindResource<double>("spaceSizeSmall"),
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center
				};
			}

			private Label CreateSmallLabel(string path)
			{
				Label label = new Label {
					TextColor = Color.Black,
					FontSize = FindResource<double>("fontSizeSmall"),
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalTextAlignment = TextAlignment.Center
				};
				label.SetBinding(Label.TextProperty, path);
				return label;
			}

			private Label CreateCaptionLabel(string text, int row)
			{
				Label label = new Label {
					TextColor = Color.Black,
					Text = text,
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.Center,
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalTextAlignment = TextAlignment.Center,
					FontSize = FindResource<double>("fontSizeSmall")
				};
				Grid.SetRow(label, row);
				return label;
			}

			private Label CreateValueLabel(string path, int row)
			{
				Label label = new Label {
					TextColor = Color.Gray,
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Center,
					HorizontalTextAlignment = TextAlignment.End,
					VerticalTextAlignment = TextAlignment.Center,
					FontSize = FindResource<double>("fontSizeSmall")
				};
				Grid.SetRow(label, row);
				label.SetBinding(Label.TextProperty, path);
				return label;
			}
		}
	}
}
