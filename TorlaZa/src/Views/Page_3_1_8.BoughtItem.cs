using System.Collections.Generic;
using System.Windows.Input;

//HTTP
using System.Net.Http;
using System.Net.Http.Headers;

//自訂
using Utility;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaZa.Models.RESTful;
using Toolbox.Controls;

namespace TorlaZa.Views
{
#if false // set once, in Page_3_1_8.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_3_1_8 : PageBase
    {
        public ICommand Command { get; set; }
        PanCardView.CardsView _View;

#if false // the constructor is Page_3_1_8.xaml.cs's
        public Page_3_1_8() : base("功能")
        {
            InitializeComponent();
            _View = View;
        }
#endif
        
        RES_Payment_Payment RESOrder;

        /// <summary>
        /// Marked async void as an override, so nothing awaits it and any exception it throws goes
        /// to the synchronization context.
        /// </summary>
        public override async void AppearingPage(IDictionary<string, object> parameters)
        {
            base.AppearingPage(parameters);
            // Cleared on every appearance, after the base call has run.
            IsThrough = false;
        }

        T GetResource<T>(string key)
        {
            // A page-level resource wins over the application one, so a page can override a shared
            // size by reusing the key. A missing key in both throws from the application
            // dictionary lookup, and a value of the wrong type throws on the cast.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// Builds a single offer card. The card binds to Image, Title, Note, Quantity, ViewPoint,
        /// ViewPrice and ViewPointVisible on each item, and a missing property leaves
        /// that field blank without throwing.
        /// </summary>
        ViewCell LoadItemTemplate()
        {
            var lineColor = Color.FromHex("#939393");

            //商品圖片與名稱
            var image = new Image
            {
                Aspect = Aspect.AspectFit
            };
            Grid.SetColumn(image, 0);
            image.SetBinding(Image.SourceProperty, "Image");

            var title = new Label
            {
                FontSize = GetResource<double>("fontSizeMedium"),
                TextColor = Color.Black
            };
            Grid.SetColumn(title, 1);
            title.SetBinding(Label.TextProperty, "Title");

            var header = new Grid();
            // The image column width is the fontSizeMediumX3 size resource.
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GetResource<double>("fontSizeMediumX3") });
            header.ColumnDefinitions.Add(new ColumnDefinition());
            header.Children.Add(image);
            header.Children.Add(title);

            // A 1-pixel button with input passed through serves as a divider, so touches reach the
            // card beneath it.
            var headerLine = new ExtButton
            {
                BorderRadius = 0,
                BackgroundColor = lineColor,
                HeightRequest = 1,
                InputTransparent = true,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The row setting has no effect in this template, because the line is placed in a
            // StackLayout and not a Grid.
            Grid.SetRow(headerLine, 1);

            //選項
            var optionCaption = new Label
            {
                FontSize = GetResource<double>("fontSizeSmall"),
                Text = "選項",
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            var optionValue = new Label
            {
                FontSize = GetResource<double>("fontSizeSmall"),
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            optionValue.SetBinding(Label.TextProperty, "Note");

            var optionRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            optionRow.Children.Add(optionCaption);
            optionRow.Children.Add(optionValue);

            //數量
            var quantityCaption = new Label
            {
                FontSize = GetResource<double>("fontSizeSmall"),
                Text = "數量",
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            var quantityValue = new Label
            {
                FontSize = GetResource<double>("fontSizeSmall"),
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            quantityValue.SetBinding(Label.TextProperty, "Quantity");

            var quantityRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            quantityRow.Children.Add(quantityCaption);
            quantityRow.Children.Add(quantityValue);

            var priceLine = new Label
            {
                BackgroundColor = lineColor,
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // As with the header line, the row setting does nothing inside the StackLayout.
            Grid.SetRow(priceLine, 1);

            //點數與價格
            var pointIcon = new Image
            {
                Aspect = Aspect.AspectFit,
                Source = "icon_sales_points",
                HeightRequest = GetResource<double>("spaceSizeSmall"),
                WidthRequest = GetResource<double>("spaceSizeSmall"),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            // The icon and the number both follow ViewPointVisible.
            pointIcon.SetBinding(VisualElement.IsVisibleProperty, "ViewPointVisible");

            var pointValue = new Label
            {
                FontSize = GetResource<double>("fontSizeSmall"),
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.End
            };
            // Only the text of the points label is hidden here; the price icon and price value
            // have no visibility binding and always show.
            pointValue.SetBinding(VisualElement.IsVisibleProperty, "ViewPointVisible");
            pointValue.SetBinding(Label.TextProperty, "ViewPoint");

            var priceIcon = new Image
            {
                Aspect = Aspect.AspectFit,
                Source = "icon_sales_price",
                HeightRequest = GetResource<double>("spaceSizeSmall"),
                WidthRequest = GetResource<double>("spaceSizeSmall"),
                HorizontalOptions = LayoutOptions.End
            };

            var priceValue = new Label
            {
                FontSize = GetResource<double>("fontSizeSmall"),
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.End
            };
            priceValue.SetBinding(Label.TextProperty, "ViewPrice");

            // EndAndExpand pushes the price group to the right edge of the card, so an empty
            // points slot does not shift the money price.
            var priceRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            priceRow.Children.Add(pointIcon);
            priceRow.Children.Add(pointValue);
            priceRow.Children.Add(priceIcon);
            priceRow.Children.Add(priceValue);

            // The children are added in display order from top to bottom: header, line, option,
            // quantity, line, prices.
            var content = new StackLayout();
            content.Children.Add(header);
            content.Children.Add(headerLine);
            content.Children.Add(optionRow);
            content.Children.Add(quantityRow);
            content.Children.Add(priceLine);
            content.Children.Add(priceRow);

            // The margin and padding are size resources, each made a uniform Thickness.
            var frame = new ExtFrame
            {
                CornerRadius = 10f,
                OutlineColor = Color.FromHex("#EEEEEE"),
                Margin = GetResource<double>("fontSizeMicroX0Point2"),
                Padding = GetResource<double>("fontSizeMicroX0Point5"),
                Content = content
            };

            return new ViewCell
            {
                View = frame
            };
        }
    }
}
