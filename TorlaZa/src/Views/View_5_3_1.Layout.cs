/*
 * Builds this view's whole visual tree in code rather than XAML. It lays out a two-row grid: a
 * horizontal tab strip sits in the top row, and the bottom row holds a scrolling column (date
 * label, current tickets over a background, history list, pager). An empty-state image and text
 * are layered over that same bottom row. Nearly every visible value comes from bindings against
 * the inherited BindingContext or from keys in Application.Current.Resources. List items are
 * produced lazily by DataTemplate factory delegates that call back into this class.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using Toolbox.Controls;

namespace TorlaZa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class View_5_3_1 : ContentView
	{
		public View_5_3_1 ()
		{
			this.InitializeComponent ();
		}

		/// <summary>
		/// Points at this same instance; it is assigned while the tree is being built.
		/// </summary>
		private View_5_3_1 root;

		private void InitializeComponent ()
		{
			// The ticket templates bind their commands through the name "root".
			var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope (this) ?? new Xamarin.Forms.Internals.NameScope ();
			// Attaching the scope here covers the case where GetNameScope returned null and a
			// fresh scope was created; without it that new scope would never be reachable from
			// this element.
			Xamarin.Forms.Internals.NameScope.SetNameScope (this, nameScope);
			nameScope.RegisterName ("root", this);
			root = this;

			var mainGrid = new Grid { RowSpacing = 0 };
			// The top row gets a fixed height from a resource double, converted to an absolute
			// GridLength. The tab strip goes there, and row 1 takes the rest.
			mainGrid.RowDefinitions.Add (new RowDefinition { Height = FromResources<double> ("spaceSizeSmallX2") });
			mainGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Star });

			var contentScroll = new ScrollView
			{
				Orientation = ScrollOrientation.Vertical,
				Padding = FromResources<double> ("spaceSizeMicro")
			};
			Grid.SetRow (contentScroll, 1);

			var contentStack = new StackLayout ();

			var dateRangeLabel = new Label
			{
				TextColor = Color.Gray,
				FontSize = FromResources<double> ("fontSizeMicro"),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			dateRangeLabel.SetBinding (Label.TextProperty, "DataRangeText");
			contentStack.Children.Add (dateRangeLabel);

			var ticketGrid = new Grid ();
			// The ticket block shows or hides according to what convertIntToRadioButtonVisible
			// returns for TicketPosition with parameter "0". The pager below uses the identical
			// binding, so the two always toggle together.
			ticketGrid.SetBinding (VisualElement.IsVisibleProperty, new Binding ("TicketPosition", converter: FromResources<IValueConverter> ("convertIntToRadioButtonVisible"), converterParameter: "0"));
			ticketGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });

			var backgroundGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				ColumnSpacing = 0,
				RowSpacing = 0
			};
			// Uses the same TickedList and collectionIsAny binding as the ticket list, so the
			// background only appears when the list does.
			backgroundGrid.SetBinding (VisualElement.IsVisibleProperty, new Binding ("TickedList", converter: FromResources<IValueConverter> ("collectionIsAny")));
			backgroundGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			// The top and bottom rows size to their images, and the middle star row stretches, so
			// the middle image absorbs any extra height.
			backgroundGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Star });
			backgroundGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });

			var topImage = new CachedImage
			{
				Source = "bg_main_top",
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Aspect = Aspect.Fill
			};
			Grid.SetRow (topImage, 0);
			backgroundGrid.Children.Add (topImage);

			var middleImage = new Image
			{
				Source = "bg_main_middle",
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Aspect = Aspect.Fill
			};
			Grid.SetRow (middleImage, 1);
			backgroundGrid.Children.Add (middleImage);

			var bottomImage = new CachedImage
			{
				Source = "bg_main_bottom",
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Aspect = Aspect.Fill
			};
			Grid.SetRow (bottomImage, 2);
			backgroundGrid.Children.Add (bottomImage);

			// The background is added before the list into the same cell (row 0, column 0), so the
			// list draws on top of it.
			ticketGrid.Children.Add (backgroundGrid);

			var ticketList = new ExtStackLayout
			{
				Orientation = StackOrientation.Vertical,
				Padding = FromResources<double> ("spaceSizeMicro")
			};
			ticketList.SetBinding (ExtStackLayout.ItemsSourceProperty, "TickedList");
			ticketList.SetBinding (VisualElement.IsVisibleProperty, new Binding ("TickedList", converter: FromResources<IValueConverter> ("collectionIsAny")));
			// The template wraps a delegate, so LoadTicketTemplate runs again for each item that
			// needs a view.
			ticketList.SetValue (ExtStackLayout.ItemTemplateProperty, new DataTemplate (LoadTicketTemplate));
			ticketList.SetValue (ExtStackLayout.SplitterTemplateProperty, new DataTemplate (LoadTicketSplitterTemplate));
			ticketGrid.Children.Add (ticketList);

			contentStack.Children.Add (ticketGrid);

			// Unlike the ticket list, this list has no visibility binding.
			var historyList = new ExtStackLayout ();
			historyList.SetBinding (ExtStackLayout.ItemsSourceProperty, "TickedHistoryList");
			historyList.SetValue (ExtStackLayout.ItemTemplateProperty, new DataTemplate (LoadTicketHistoryTemplate));
			contentStack.Children.Add (historyList);

			var pagerStack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center,
				Spacing = 0
			};
			pagerStack.SetBinding (VisualElement.IsVisibleProperty, new Binding ("TicketPosition", converter: FromResources<IValueConverter> ("convertIntToRadioButtonVisible"), converterParameter: "0"));
			// Each pager label is hidden by its own flag: TicketIsStart for the first label,
			// TicketIsEnd for the second.
			pagerStack.Children.Add (CreatePageLabel ("上一頁", "TicketIsStart"));
			pagerStack.Children.Add (CreatePageLabel ("下一頁", "TicketIsEnd"));
			pagerStack.Children.Add (new Label ());
			contentStack.Children.Add (pagerStack);

			contentScroll.Content = contentStack;
			mainGrid.Children.Add (contentScroll);

			var tabsScroll = new ScrollView
			{
				Orientation = ScrollOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				BackgroundColor = Color.White
			};
			Grid.SetRow (tabsScroll, 0);

			var tabsList = new ExtStackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness (FromResources<double> ("spaceSizeMicro"), 0, FromResources<double> ("spaceSizeMicro"), 0)
			};
			tabsList.SetBinding (ExtStackLayout.ItemsSourceProperty, "TicketTabsList");
			tabsList.SetValue (ExtStackLayout.ItemTemplateProperty, new DataTemplate (LoadTicketTabTemplate));
			tabsScroll.Content = tabsList;
			mainGrid.Children.Add (tabsScroll);

			var emptyGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start
			};
			// Added to mainGrid after contentScroll in the same row, so when IsTickedListEmpty is
			// true this grid draws above the scrolled content.
			Grid.SetRow (emptyGrid, 1);
			// The margin is produced by ConvertPadding from BasicSpace and the parameter string
			// "20 60 20 0". The sizes below work the same way through ConvertSize with "195" and
			// "30".
			emptyGrid.SetBinding (View.MarginProperty, new Binding ("BasicSpace", converter: FromResources<IValueConverter> ("ConvertPadding"), converterParameter: "20 60 20 0"));
			emptyGrid.SetBinding (VisualElement.IsVisibleProperty, "IsTickedListEmpty");

			var imageRow = new RowDefinition ();
			imageRow.SetBinding (RowDefinition.HeightProperty, new Binding ("BasicSpace", converter: FromResources<IValueConverter> ("ConvertSize"), converterParameter: "195"));
			emptyGrid.RowDefinitions.Add (imageRow);

			var textRow = new RowDefinition ();
			textRow.SetBinding (RowDefinition.HeightProperty, new Binding ("BasicSpace", converter: FromResources<IValueConverter> ("ConvertSize"), converterParameter: "30"));
			emptyGrid.RowDefinitions.Add (textRow);

			var noHistoryImage = new Image
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Aspect = Aspect.AspectFit,
				Source = "icon_no_history"
			};
			Grid.SetRow (noHistoryImage, 0);
			emptyGrid.Children.Add (noHistoryImage);

			var noHistoryLabel = new Label
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Fill,
				Text = "目前您沒有購買車票紀錄",
				TextColor = FromResources<Color> ("colorMain"),
				FontSize = FromResources<double> ("fontSizeMedium")
			};
			Grid.SetRow (noHistoryLabel, 1);
			emptyGrid.Children.Add (noHistoryLabel);

			mainGrid.Children.Add (emptyGrid);

			Content = mainGrid;
		}

		/// <summary>
		/// Builds one tappable pager button. Its size is derived from BasicSpace, and it is hidden
		/// when the flag at hiddenWhenPath, passed through booleanToReverse, says so.
		/// </summary>
		private Label CreatePageLabel (string text, string hiddenWhenPath)
		{
			var label = new Label
			{
				BackgroundColor = FromResources<Color> ("colorMain"),
				Text = text,
				FontSize = FromResources<double> ("fontSizeMedium"),
				TextColor = Color.White,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				Margin = FromResources<double> ("spaceSizeMicro")
			};
			label.SetBinding (VisualElement.HeightRequestProperty, new Binding ("BasicSpace", converter: FromResources<IValueConverter> ("ConvertSize"), converterParameter: "40"));
			label.SetBinding (VisualElement.WidthRequestProperty, new Binding ("BasicSpace", converter: FromResources<IValueConverter> ("ConvertSize"), converterParameter: "120"));
			label.SetBinding (VisualElement.IsVisibleProperty, new Binding (hiddenWhenPath, converter: FromResources<IValueConverter> ("booleanToReverse")));

			// The command parameter is the label's own text, so the one shared TicketPageCommand
			// can tell the two buttons apart.
			var tap = new TapGestureRecognizer { CommandParameter = text };
			tap.SetBinding (TapGestureRecognizer.CommandProperty, "TicketPageCommand");
			label.GestureRecognizers.Add (tap);

			return label;
		}

		private object LoadTicketTemplate ()
		{
			// Returns CreateTransactionCell's result directly, whereas the splitter and tab
			// loaders build a DataTemplate and call CreateContent to get an instance.
			return CreateTransactionCell ();
		}

		private object LoadTicketSplitterTemplate ()
		{
			return CreateSeparatorTemplate ().CreateContent ();
		}

		private object LoadTicketHistoryTemplate ()
		{
			// A fresh loader is made on each call, receiving this view as its single parentValues
			// entry.
			return new TicketHistoryTemplateLoader { parentValues = new object[] { this } }.LoadDataTemplate ();
		}

		private object LoadTicketTabTemplate ()
		{
			return CreateTicketTabTemplate ().CreateContent ();
		}

		/// <summary>
		/// Looks a resource up by key and casts it; the value is read once at build time, so later
		/// changes to the dictionary do not reach views already built. A missing key throws from
		/// the dictionary indexer. A stored value of another type fails the cast: for example,
		/// spaceSizeMicro stored as a boxed int would throw when unboxed to double.
		/// </summary>
		private static T FromResources<T> (string key)
		{
			return (T)Application.Current.Resources[key];
		}
	}
}
