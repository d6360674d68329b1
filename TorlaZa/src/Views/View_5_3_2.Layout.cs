/*
 * Builds this view's whole visual tree in code: a two-row grid whose top row is a horizontally
 * scrolling tab strip and whose bottom row scrolls vertically through a date-range label, the
 * order list, an empty-state block and paging buttons. Every element takes its data from bindings
 * on the inherited BindingContext, so the view shows nothing until a context providing properties
 * such as ViewOrderList, ProductTabsList and BasicSpace is set. Many sizes go through SizeBinding,
 * so they follow BasicSpace through the shared ConvertSize converter rather than staying fixed.
 * InitializeComponent must run before the view is used, since it fills the name scope, the root
 * field and Content.
 */
using System;
using Toolbox.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TorlaZa.Views {
	public partial class View_5_3_2 : ContentView {
		void InitializeComponent () {
			// Reuses a name scope already attached to this element, or creates one, so registering
			// "root" always has a scope to go into.
			var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
			NameScope.SetNameScope(this, nameScope);
			nameScope.RegisterName("root", this);
			// A StyleId set before this call is kept; only a null one gets the default.
			if (StyleId == null)
				StyleId = "root";
			root = this;

			var layoutGrid = new Grid { RowSpacing = 0d };
			var tabsRow = new RowDefinition();
			// The tab row height is not fixed at 34: BasicSpace is passed through ConvertSize with
			// "34" as the parameter, so the row resizes whenever BasicSpace changes.
			tabsRow.SetBinding(RowDefinition.HeightProperty, SizeBinding("34"));
			layoutGrid.RowDefinitions.Add(tabsRow);
			// The star row takes all remaining height for the content scroller.
			layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

			var contentScroll = new ScrollView {
				Orientation = ScrollOrientation.Vertical,
				Padding = ThicknessResource("spaceSizeMicro")
			};
			Grid.SetRow(contentScroll, 1);

			var contentStack = new StackLayout();

			var dataRangeLabel = new Label {
				TextColor = Color.Gray,
				FontSize = (double)Resource("fontSizeMicro"),
				HeightRequest = (double)Resource("spaceSizeSmallX2"),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			dataRangeLabel.SetBinding(Label.TextProperty, "DataRangeText");
			contentStack.Children.Add(dataRangeLabel);

			var orderList = new ExtStackLayout {
				Spacing = (double)Resource("spaceSizeMicro"),
				Orientation = StackOrientation.Vertical
			};
			orderList.SetBinding(ExtStackLayout.ItemsSourceProperty, "ViewOrderList");
			orderList.TemplateGenerate += StackLayout_TemplateGenerate;
			orderList.TemplateCreated += StackLayout_TemplateCreated;
			// The list and the paging bar both bind visibility to ViewOrderList through the same
			// collectionIsAny converter, while the empty-state grid uses the separate
			// IsViewOrderListEmpty property, so the view model must keep these two in step.
			orderList.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewOrderList", converter: (IValueConverter)Resource("collectionIsAny")));
			var orderTemplate = new DataTemplate();
			((IDataTemplate)orderTemplate).LoadTemplate = new OrderCellTemplate {
				parentValues = new object[] { orderTemplate, orderList, contentStack, contentScroll, layoutGrid, this },
				root = this
			}.LoadDataTemplate;
			// Assigned after LoadTemplate is set, so the template is complete before the list can
			// use it.
			orderList.SetValue(ExtStackLayout.ItemTemplateProperty, orderTemplate);
			contentStack.Children.Add(orderList);

			var emptyGrid = new Grid {
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start,
				Padding = ThicknessResource("spaceSizeLarge")
			};
			emptyGrid.SetBinding(VisualElement.IsVisibleProperty, "IsViewOrderListEmpty");
			var emptyImageRow = new RowDefinition();
			emptyImageRow.SetBinding(RowDefinition.HeightProperty, SizeBinding("195"));
			emptyGrid.RowDefinitions.Add(emptyImageRow);
			var emptyTextRow = new RowDefinition();
			emptyTextRow.SetBinding(RowDefinition.HeightProperty, SizeBinding("30"));
			emptyGrid.RowDefinitions.Add(emptyTextRow);

			var emptyImage = new Image {
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Aspect = Aspect.AspectFit,
				Source = "icon_no_history"
			};
			Grid.SetRow(emptyImage, 0);
			emptyGrid.Children.Add(emptyImage);

			var emptyLabel = new Label {
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Fill,
				Text = "沒有符合目前條件的購物紀錄",
				TextColor = (Color)Resource("colorMain"),
				FontSize = (double)Resource("fontSizeMedium")
			};
			Grid.SetRow(emptyLabel, 1);
			emptyGrid.Children.Add(emptyLabel);
			contentStack.Children.Add(emptyGrid);

			var pagingStack = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center,
				Spacing = (double)Resource("spaceSizeMicro"),
				Padding = ThicknessResource("spaceSizeMicro")
			};
			pagingStack.SetBinding(VisualElement.HeightRequestProperty, SizeBinding("47"));
			pagingStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewOrderList", converter: (IValueConverter)Resource("collectionIsAny")));

			var previousButton = new Button {
				BackgroundColor = (Color)Resource("colorMain"),
				CornerRadius = 0,
				FontSize = (double)Resource("fontSizeMedium"),
				VerticalOptions = LayoutOptions.Fill,
				Text = "上一頁",
				TextColor = Color.White
			};
			previousButton.SetBinding(VisualElement.WidthRequestProperty, SizeBinding("140"));
			// Visibility comes from CurrentPage passed through convertIntToInVisible with
			// parameter "1"; the result depends entirely on that converter.
			previousButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("CurrentPage", converter: (IValueConverter)Resource("convertIntToInVisible"), converterParameter: "1"));
			previousButton.SetBinding(Button.CommandProperty, "PreviousCommand");
			pagingStack.Children.Add(previousButton);

			var nextButton = new Button {
				BackgroundColor = (Color)Resource("colorMain"),
				CornerRadius = 0,
				FontSize = (double)Resource("fontSizeMedium"),
				VerticalOptions = LayoutOptions.Fill,
				Text = "下一頁",
				TextColor = Color.White
			};
			nextButton.SetBinding(VisualElement.WidthRequestProperty, SizeBinding("140"));
			// Unlike the previous button, this one depends on the IsEnd flag, passed through
			// booleanToReverse, rather than on a page number.
			nextButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEnd", converter: (IValueConverter)Resource("booleanToReverse")));
			nextButton.SetBinding(Button.CommandProperty, "NextCommand");
			pagingStack.Children.Add(nextButton);
			contentStack.Children.Add(pagingStack);

			contentScroll.Content = contentStack;
			layoutGrid.Children.Add(contentScroll);

			var tabsScroll = new ScrollView {
				Orientation = ScrollOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				BackgroundColor = Color.White
			};
			Grid.SetRow(tabsScroll, 0);

			var tabsList = new ExtStackLayout { Orientation = StackOrientation.Horizontal };
			tabsList.SetBinding(ExtStackLayout.ItemsSourceProperty, "ProductTabsList");
			// Padding is applied only on the left and right, so the tabs keep the full row height.
			tabsList.Padding = new Thickness((double)Resource("spaceSizeMicro"), 0, (double)Resource("spaceSizeMicro"), 0);
			var tabTemplate = new DataTemplate();
			((IDataTemplate)tabTemplate).LoadTemplate = new ProductTabItemTemplate {
				parentValues = new object[] { tabTemplate, tabsList, tabsScroll, layoutGrid, this },
				root = this
			}.LoadDataTemplate;
			tabsList.SetValue(ExtStackLayout.ItemTemplateProperty, tabTemplate);
			tabsScroll.Content = tabsList;
			// Added after the content scroller, but Grid.SetRow puts it in row 0, so the order of
			// children does not change which row it appears in.
			layoutGrid.Children.Add(tabsScroll);

			Content = layoutGrid;
		}

		/// <summary>
		/// Looks up the application-wide dictionary on every call. The casts at call sites unbox
		/// the stored value, so a resource stored as an int rather than a double makes
		/// (double)Resource(...) throw InvalidCastException.
		/// </summary>
		static object Resource (string key) => Application.Current.Resources[key];

		static Thickness ThicknessResource (string key) {
			var value = Resource(key);
			return value is Thickness thickness ? thickness : new Thickness(Convert.ToDouble(value));
		}

		/// <summary>
		/// Each call creates a new Binding to BasicSpace, so every element using it gets its own
		/// converted size for its given parameter.
		/// </summary>
		static Binding SizeBinding (string parameter) =>
			new Binding("BasicSpace", converter: (IValueConverter)Resource("ConvertSize"), converterParameter: parameter);
	}
}
