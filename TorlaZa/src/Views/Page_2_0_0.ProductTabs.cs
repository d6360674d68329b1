using Toolbox.Controls;
using TorlaZa.Services;
#if false // namespaces this app does not have
using TorlaZa.Utilities;
#endif
using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace TorlaZa.Views
{
	#if false // one [XamlCompilation] per class: Page_2_0_0.Layout.cs
	[XamlCompilation(XamlCompilationOptions.Compile)]
	#endif
	public partial class Page_2_0_0 : PageBase
	{
		public Page_2_0_0()
		{
			InitializeComponent();
			var dataTemplate = LoadDataTemplate();
			ListView_MenuItem.ItemTemplate = dataTemplate;
		}

		static T Resource<T>(string key)
		{
			// Throws if the key is absent from StaticResources or if the stored value is not of
			// type T, so each key and its expected type must match the application's resource
			// table.
			return (T)Application.Current.Resources[key];
		}

		DataTemplate LoadDataTemplate()
        {
            // The factory runs once per cell the list creates, so every view here is new per cell;
            // nothing may be shared between cards except the looked-up resources.
            return new DataTemplate(() =>
            {

				var root = new ViewCell();
				var rootContainer = new Grid
				{
					Padding = Resource<double>("spaceSizeMicroX0Point2")
				};

				// The fixed width and white outline give every card the same size whatever the
				// image or name length.
				var content = new ExtFrame() { 
					CornerRadius = 10f,
                    Margin = 0,
					OutlineColor = Color.White,
                    Padding = 0,
					WidthRequest = Resource<double>("spaceSizeMediumX8")
                };
				var tap = new TapGestureRecognizer();
				// The command is bound against the page, not the cell, because the cell's
				// BindingContext is the product item; "BindingContext.ProductCommand" reaches the
				// page's view model from inside the template.
				tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ProductCommand", source: this));
				// Binding "." passes the whole product item as the command parameter, so the
				// command receives the tapped product itself rather than a property of it.
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				content.GestureRecognizers.Add(tap);

                //根節點
				var rootGrd = new Grid
                {
                    RowSpacing = Resource<double>("spaceSizeMicroX0Point5"),
                    RowDefinitions =
                    {
                        new RowDefinition { Height = Resource<double>("spaceSizeMediumX8") },
						new RowDefinition { Height = Resource<double>("spaceSizeMediumX2") },
                        new RowDefinition { Height = Resource<double>("spaceSizeMediumX3") },
                    },
					InputTransparent=true
				};
#region 商品圖片
                var pic = new Image
                {
                    Aspect = Aspect.Fill,
                    InputTransparent = true,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // The "convertWebImageSource" converter turns the item's Image value into an image
                // source; Aspect.Fill stretches it to the row and may distort the picture.
                pic.SetBinding(Image.SourceProperty, new Binding("Image", converter: Resource<IValueConverter>("convertWebImageSource")));
                Grid.SetRow(pic, 0);
                rootGrd.Children.Add(pic);
#endregion 商品圖片

#region 商品標題
                var nameCardContentContainer = new Grid
                {
                    Padding = new Thickness(Resource<double>("spaceSizeMicroX0Point5"), 0, Resource<double>("spaceSizeMicroX0Point5"), 0)
                };
                //nameCard setup --> use nested Grid
                var labName = new Label
                {
                    FontSize = Resource<double>("fontSizeSmall"),
                    TextColor = Color.Gray,
                    InputTransparent = true,
                };
                labName.SetBinding(Label.TextProperty, "Name");
                nameCardContentContainer.Children.Add(labName);

                Grid.SetRow(nameCardContentContainer, 1);
                rootGrd.Children.Add(nameCardContentContainer);
#endregion 商品標題

                // Stacks the sale row above the transfer-coin row; both anchor to the end, so a
                // single visible row sits at the bottom of the card.
                var priceCardContentContainerStackLay = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(Resource<double>("spaceSizeMicroX0Point5"), 0, Resource<double>("spaceSizeMicroX0Point5"), Resource<double>("spaceSizeMicroX0Point5"))
                };

#region 特販點
                var priceCardContentContainer_0_0 = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.End
                };
                // The whole sale row is shown or hidden through the "stringToVisible" converter on
                // ViewPrice, so an item without a sale price shows no title, icon or price.
                priceCardContentContainer_0_0.SetBinding(StackLayout.IsVisibleProperty, new Binding("ViewPrice", converter: Resource<IValueConverter>("stringToVisible")));

                var labTitle_0 = new Label
                {
                    FontSize = Resource<double>("fontSizeSmall"),
                    TextColor = Resource<Color>("colorRed"),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                labTitle_0.SetBinding(Label.TextProperty, "ViewTitle");
                priceCardContentContainer_0_0.Children.Add(labTitle_0);

                var lab_0 = new Image
                {
                    HeightRequest = Resource<double>("fontSizeSmall"),
					WidthRequest = Resource<double>("fontSizeSmall"),
					Aspect = Aspect.AspectFit,
					Source= ImageSource.FromFile("icon_sales_price"),
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.End

                };
                priceCardContentContainer_0_0.Children.Add(lab_0);

                var lab_0_0 = new Label
                {
                    FontSize = Resource<double>("fontSizeSmall"),
                    TextColor = Resource<Color>("colorRed"),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                };
                lab_0_0.SetBinding(Label.TextProperty, "ViewPrice");
                priceCardContentContainer_0_0.Children.Add(lab_0_0);

                priceCardContentContainerStackLay.Children.Add(priceCardContentContainer_0_0);
#endregion 特販點

#region 建議點
                var priceCardContentContainer_1_0 = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.End,
                    Children = {
                               new Label(){
                                FontSize = Resource<double>("fontSizeSmall"),
                                   Text = "轉運幣",
                                   TextColor = Resource<Color>("colorRed"),
                                   HorizontalOptions= LayoutOptions.StartAndExpand,
                                   VerticalOptions = LayoutOptions.Center
                               }
                    }
                };
                // The transfer-coin row follows ViewPoint the same way; when both rows are hidden,
                // row 2 keeps its fixed height and stays empty.
                priceCardContentContainer_1_0.SetBinding(StackLayout.IsVisibleProperty, new Binding("ViewPoint", converter: Resource<IValueConverter>("stringToVisible")));

                var lab_1 = new Image
                {
                    HeightRequest = Resource<double>("fontSizeSmall"),
					WidthRequest = Resource<double>("fontSizeSmall"),
                    Aspect = Aspect.AspectFit,
					Source = ImageSource.FromFile("icon_sales_points"),
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.End
				};
                priceCardContentContainer_1_0.Children.Add(lab_1);

                var lab_1_0 = new Label
                {
                    FontSize = Resource<double>("fontSizeSmall"),
                    TextColor = Resource<Color>("colorRed"),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                };
                lab_1_0.SetBinding(Label.TextProperty, "ViewPoint");
                priceCardContentContainer_1_0.Children.Add(lab_1_0);

                priceCardContentContainerStackLay.Children.Add(priceCardContentContainer_1_0);
#endregion 建議點

                Grid.SetRow(priceCardContentContainerStackLay, 2);
                rootGrd.Children.Add(priceCardContentContainerStackLay);

                content.Content = rootGrd;
                rootContainer.Children.Add(content);
                // The Grid's padding spaces the cards apart, since the frame itself has no margin.
                root.View = rootContainer;
                return root;
            });
        }
	}
}
