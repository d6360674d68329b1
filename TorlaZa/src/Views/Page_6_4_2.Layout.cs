/*
 * Builds the page's views in code: a navigation bar, a date filter bound to FilterTime, and one
 * row shared by the empty-ticket panel and the ticket list, with sizes scaled from BasicSpace
 * through ConvertSize.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Prism.Common;
using Prism.Events;
using Prism.Navigation;
using System.Collections.Concurrent;
using TorlaZa.CustomControl;
using TorlaZa.Event.Event_Tool;
using TorlaZa.Model.API.Response;
using TorlaZa.Model.ModelOnline.MyTicket;
using TorlaZa.Model.ModelOnline.Ticket;
using TorlaZa.Model.ModelSetting;
using TorlaZa.PubFunc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_6_4_2 : PageBase
    {
        private DatePicker datePicker;
        private ListView listview;

        public Page_6_4_2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast is direct, so a resource of another type throws InvalidCastException.
        /// </summary>
        private static T Resource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// The input-transparent button only draws a backdrop, so taps reach the date picker in the
        /// same cell.
        /// </summary>
        private void InitializeComponent()
        {
            var convertSize = Resource<IValueConverter>("ConvertSize");

            var rootGrid = new Grid { RowSpacing = 0 };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = Resource<GridLength>("titleBarHeight") });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var navigationBar = new NavigationBar();
            Grid.SetRow(navigationBar, 0);
            rootGrid.Children.Add(navigationBar);

            // 日期篩選列
            var filterGrid = new Grid
            {
                BackgroundColor = Color.FromHex("#EEEEEE"),
                HeightRequest = Resource<double>("spaceSizeSmallX2")
            };
            Grid.SetRow(filterGrid, 1);

            var dateColumn = new ColumnDefinition();
            dateColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "170"));
            filterGrid.ColumnDefinitions.Add(dateColumn);
            filterGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var dateButton = new Button
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Resource<Color>("colorMain"),
                CornerRadius = 7,
                InputTransparent = true
            };
            Grid.SetColumn(dateButton, 0);
            dateButton.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "28"));
            dateButton.SetBinding(VisualElement.WidthRequestProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "140"));
            filterGrid.Children.Add(dateButton);

            datePicker = new DatePicker
            {
                StyleId = "datePicker",
                Format = "yyyy年MM月dd日",
                TextColor = Color.White,
                BackgroundColor = Color.Transparent,
                FontSize = Resource<double>("fontSizeSmall"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(datePicker, 0);
            datePicker.SetBinding(DatePicker.DateProperty, "FilterTime");
            filterGrid.Children.Add(datePicker);

            var hintLabel = new Label
            {
                Text = "依選擇顯示前半年內的紀錄",
                TextColor = Color.Gray,
                FontSize = Resource<double>("fontSizeMicro"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(hintLabel, 1);
            filterGrid.Children.Add(hintLabel);

            rootGrid.Children.Add(filterGrid);

            // 無票券時顯示
            var emptyGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                RowSpacing = Resource<double>("spaceSizeMicro"),
                Padding = Resource<Thickness>("spaceSizeMediumX1Point5")
            };
            Grid.SetRow(emptyGrid, 2);
            emptyGrid.SetBinding(VisualElement.IsVisibleProperty, "IsDataEmpty");

            var imageRow = new RowDefinition();
            imageRow.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "195"));
            emptyGrid.RowDefinitions.Add(imageRow);
            var textRow = new RowDefinition();
            textRow.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "25"));
            emptyGrid.RowDefinitions.Add(textRow);

            var emptyImage = new CachedImage
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.AspectFit,
                Source = "icon_cart_nostuff"
            };
            Grid.SetRow(emptyImage, 0);
            emptyGrid.Children.Add(emptyImage);

            var emptyLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
                Text = "目前您沒有票券",
                TextColor = Resource<Color>("colorMain"),
                FontSize = Resource<double>("fontSizeMedium")
            };
            Grid.SetRow(emptyLabel, 1);
            emptyGrid.Children.Add(emptyLabel);

            rootGrid.Children.Add(emptyGrid);

            // 票券列表
            listview = new ListView
            {
                StyleId = "listview",
                BackgroundColor = Color.Transparent,
                SelectionMode = ListViewSelectionMode.None,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            Grid.SetRow(listview, 2);
            listview.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "TicketData");

            var rangeLabel = new Label
            {
                TextColor = Color.Gray,
                FontSize = Resource<double>("fontSizeMicro"),
                HeightRequest = Resource<double>("spaceSizeSmallX2"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            rangeLabel.SetBinding(Label.TextProperty, "DataRangeText");
            listview.Header = rangeLabel;

            listview.ItemTemplate = new DataTemplate(new TicketItemTemplate { root = this }.LoadDataTemplate);

            rootGrid.Children.Add(listview);

            Content = rootGrid;
        }
    }
}
