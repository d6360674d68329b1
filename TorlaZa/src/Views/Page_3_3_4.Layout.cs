/*
 * Builds this page's view tree in code: a two-row grid with a navigation bar in the top row and a
 * vertical scroll view below holding a title, an order-info card and a product card. Sizes bind
 * through the ConvertSize converter, and text values bind to CartData paths on the binding
 * context.
 */
using Toolbox.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_3_3_4 : PageBase
    {
        public Page_3_3_4()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var root = new Grid
            {
                ColumnSpacing = 0d,
                RowSpacing = 0d
            };
            root.RowDefinitions.Add(new RowDefinition { Height = (double)FindResource("titleBarHeight") });
            root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var scrollView = new ScrollView { Orientation = ScrollOrientation.Vertical };
            Grid.SetRow(scrollView, 1);

            var content = new StackLayout
            {
                Spacing = (double)FindResource("spaceSizeMedium"),
                Padding = (double)FindResource("spaceSizeMicro")
            };

            var titleLabel = new Label
            {
                Text = "範例公司",
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            titleLabel.SetBinding(Label.FontSizeProperty, SizeBinding("BasicFont", "22"));
            content.Children.Add(titleLabel);

            var orderFrame = new ExtFrame
            {
                CornerRadius = 10f,
                OutlineColor = new Color(0.9333333373069763, 0.9333333373069763, 0.9333333373069763, 1d),
                Margin = new Thickness(0d),
                Padding = (double)FindResource("fontSizeMicroX0Point5")
            };

            var orderGrid = new Grid
            {
                Padding = (double)FindResource("spaceSizeMicroX0Point5"),
                RowSpacing = 0d
            };
            for (int i = 0; i < 4; i++)
            {
                var row = new RowDefinition();
                row.SetBinding(RowDefinition.HeightProperty, SizeBinding("BasicSpace", "46"));
                orderGrid.RowDefinitions.Add(row);
            }

            AddInfoRow(orderGrid, 0, "訂單編號", "CartData.SaleRecNo", Color.Sienna);
            AddInfoRow(orderGrid, 1, "購買日期", "CartData.saleTime", Color.Silver);
            AddInfoRow(orderGrid, 2, "發票號碼", "CartData.billId", Color.Silver);
            AddInfoRow(orderGrid, 3, "發票日期", "CartData.billDate", Color.Silver);

            orderFrame.Content = orderGrid;
            content.Children.Add(orderFrame);

            var productFrame = new ExtFrame
            {
                CornerRadius = 10f,
                Margin = new Thickness(0d),
                Padding = (double)FindResource("spaceSizeMicro"),
                OutlineColor = new Color(0.9333333373069763, 0.9333333373069763, 0.9333333373069763, 1d)
            };

            var productStack = new StackLayout();

            var productList = new ExtStackLayout();
            productList.SetBinding(ExtStackLayout.ItemsSourceProperty, new Binding("CartData.productList"));
            productList.SetValue(ExtStackLayout.ItemTemplateProperty, new DataTemplate(LoadProductTemplate));
            productStack.Children.Add(productList);

            var remarkGrid = new Grid();
            var imageColumn = new ColumnDefinition();
            imageColumn.SetBinding(ColumnDefinition.WidthProperty, SizeBinding("BasicSpace", "90"));
            remarkGrid.ColumnDefinitions.Add(imageColumn);
            remarkGrid.ColumnDefinitions.Add(new ColumnDefinition());
            var captionRow = new RowDefinition();
            captionRow.SetBinding(RowDefinition.HeightProperty, SizeBinding("BasicSpace", "30"));
            remarkGrid.RowDefinitions.Add(captionRow);
            remarkGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var memberImage = new Image
            {
                Aspect = Aspect.AspectFit,
                Source = ImageSource.FromFile("member_gold")
            };
            Grid.SetColumn(memberImage, 0);
            Grid.SetRowSpan(memberImage, 2);
            remarkGrid.Children.Add(memberImage);

            var remarkCaption = new Label
            {
                BackgroundColor = (Color)FindResource("colorMain"),
                Text = "備註",
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(remarkCaption, 1);
            remarkCaption.SetBinding(Label.FontSizeProperty, SizeBinding("BasicFont", "16"));
            remarkCaption.SetBinding(VisualElement.WidthRequestProperty, SizeBinding("BasicSpace", "55"));
            remarkGrid.Children.Add(remarkCaption);

            var remarkText = new Label
            {
                Text = "特約商店：範例商店                                        \n電話：0200000000                                        \n範例公司非商品出賣人，僅為代收付發票之代開人，此購買證明為您在範例商城購買憑證",
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(remarkText, 1);
            Grid.SetRow(remarkText, 1);
            remarkText.SetBinding(Label.FontSizeProperty, SizeBinding("BasicFont", "16"));
            remarkGrid.Children.Add(remarkText);

            productStack.Children.Add(remarkGrid);
            productFrame.Content = productStack;
            content.Children.Add(productFrame);

            scrollView.Content = content;
            root.Children.Add(scrollView);

            var navigationBar = new NavigationBar();
            Grid.SetRow(navigationBar, 0);
            root.Children.Add(navigationBar);

            Content = root;
        }

        /// <summary>
        /// Puts a caption, a bound value and a one-unit divider into the same grid row. The grid
        /// has no column definitions, so all three share one cell, with the value aligned to the
        /// end and the divider to the bottom.
        /// </summary>
        private void AddInfoRow(Grid grid, int row, string caption, string valuePath, Color dividerColor)
        {
            var captionLabel = new Label
            {
                Text = caption,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(captionLabel, row);
            captionLabel.SetBinding(Label.FontSizeProperty, SizeBinding("BasicFont", "18"));
            grid.Children.Add(captionLabel);

            var valueLabel = new Label
            {
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(valueLabel, row);
            valueLabel.SetBinding(Label.TextProperty, new Binding(valuePath));
            valueLabel.SetBinding(Label.FontSizeProperty, SizeBinding("BasicFont", "18"));
            grid.Children.Add(valueLabel);

            var divider = new Label
            {
                HeightRequest = 1d,
                BackgroundColor = dividerColor,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(divider, row);
            grid.Children.Add(divider);
        }

        private object LoadProductTemplate()
        {
            // A DataTemplate calls this when it creates an item view; each call hands this page to
            // a new loader.
            return new ProductTemplateLoader { parentValues = new object[] { this } }.LoadDataTemplate();
        }

        private Binding SizeBinding(string path, string parameter)
        {
            // The parameter is the base size as a string, such as "18"; the ConvertSize resource
            // must be found when this runs.
            return new Binding(path, converter: (IValueConverter)FindResource("ConvertSize"), converterParameter: parameter);
        }

        private object FindResource(string key)
        {
            // Page resources take precedence. If neither dictionary has the key, the application
            // indexer throws.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
