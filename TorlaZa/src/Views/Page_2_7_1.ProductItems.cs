using Acr.UserDialogs;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using System;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using DLToolkit.Forms.Controls;
using Newtonsoft.Json;
using Prism.Navigation;
using Rg.Plugins.Popup.Extensions;
#if false // namespaces this app does not have
using TorlaZa.Controller;
using TorlaZa.Model;
using TorlaZa.ModelData;
#endif
using TorlaZa.ViewModels;
#if false // namespaces this app does not have
using TorlaZa.Views.Order;
#endif
using Toolbox.Controls;
using Utility;
using Xamarin.Forms;

namespace TorlaZa.Views
{
    public partial class Page_2_7_1 : PageBase
    {
        private sealed partial class ProductTemplateLoader
        {
            internal Page_2_7_1 root;

            /// <summary>
            /// Builds one product card per item; every binding path is relative to the item bound
            /// to the card, so the item must expose Image, Name, ViewTitle, ViewPrice and
            /// ViewPoint.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cardGrid = new Grid
                {
                    Padding = ResourceThickness("spaceSizeMicroX0Point2")
                };

                // Only the frame carries the tap recognizer, so the whole card area is the hit
                // target.
                var frame = new ExtFrame
                {
                    CornerRadius = 10f,
                    Margin = new Thickness(0d),
                    OutlineColor = Color.FromHex("#EEEEEE"),
                    Padding = new Thickness(0d),
                    WidthRequest = ResourceDouble("spaceSizeMediumX8")
                };
                var tap = new TapGestureRecognizer();
                // The handler lives on the page; the sender is the frame, and its binding context
                // is the tapped product.
                tap.Tapped += root.ProductTabs_Tapped;
                frame.GestureRecognizers.Add(tap);

                // Input transparency lets touches on the image, name and price pass through to the
                // frame's tap recognizer; without it the children could swallow taps.
                var contentGrid = new Grid
                {
                    InputTransparent = true,
                    RowSpacing = ResourceDouble("spaceSizeMicroX0Point5")
                };
                // The image row uses the same resource key as the frame width, so the picture area
                // comes out square when both keys resolve to the same number.
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = ResourceGridLength("spaceSizeMediumX8") });
                // The second row is the product name and the third is the price area, matching the
                // Grid.SetRow calls below.
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = ResourceGridLength("spaceSizeMediumX2") });
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = ResourceGridLength("spaceSizeMediumX3") });

                var productImage = new CachedImage
                {
                    Aspect = Aspect.Fill,
                    InputTransparent = true,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Row indexes are attached before the children are added, so each child lands in
                // its intended row.
                Grid.SetRow(productImage, 0);
                productImage.SetBinding(CachedImage.SourceProperty, "Image");
                // Only the top corners are rounded, since the bottom of the image meets the name
                // row rather than the frame edge.
                productImage.Transformations.Add(new CornersTransformation
                {
                    CornersTransformType = CornerTransformType.TopLeftRounded | CornerTransformType.TopRightRounded,
                    TopLeftCornerSize = 8d,
                    TopRightCornerSize = 8d
                });
                contentGrid.Children.Add(productImage);

                var nameGrid = new Grid
                {
                    Padding = new Thickness
                    {
                        Left = ResourceDouble("spaceSizeMicroX0Point5"),
                        Right = ResourceDouble("spaceSizeMicroX0Point5")
                    }
                };
                Grid.SetRow(nameGrid, 1);
                var nameLabel = new Label
                {
                    FontSize = ResourceDouble("fontSizeSmall"),
                    InputTransparent = true,
                    TextColor = Color.Gray
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                nameGrid.Children.Add(nameLabel);
                contentGrid.Children.Add(nameGrid);

                var priceArea = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness
                    {
                        Left = ResourceDouble("spaceSizeMicroX0Point5"),
                        Right = ResourceDouble("spaceSizeMicroX0Point5"),
                        Bottom = ResourceDouble("spaceSizeMicroX0Point5")
                    }
                };
                Grid.SetRow(priceArea, 2);

                var priceRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.End
                };
                // The price row is shown only when the converter maps ViewPrice to visible, so a
                // product without a price shows no empty caption or icon.
                priceRow.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewPrice", converter: (IValueConverter)FindResource("stringToVisible")));

                var priceTitle = new Label
                {
                    FontSize = ResourceDouble("fontSizeSmall"),
                    TextColor = (Color)FindResource("colorRed"),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                priceTitle.SetBinding(Label.TextProperty, "ViewTitle");
                priceRow.Children.Add(priceTitle);

                var priceIcon = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    Source = "icon_sales_price",
                    HeightRequest = ResourceDouble("fontSizeSmall"),
                    WidthRequest = ResourceDouble("fontSizeSmall"),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End
                };
                priceRow.Children.Add(priceIcon);

                var priceLabel = new Label
                {
                    FontSize = ResourceDouble("fontSizeSmall"),
                    TextColor = (Color)FindResource("colorRed"),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                };
                priceLabel.SetBinding(Label.TextProperty, "ViewPrice");
                priceRow.Children.Add(priceLabel);
                priceArea.Children.Add(priceRow);

                var pointRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.End
                };
                // The points row follows the same rule on ViewPoint, independently of the price
                // row, so a card can show either row, both or neither.
                pointRow.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewPoint", converter: (IValueConverter)FindResource("stringToVisible")));

                // This caption is fixed text; only the number beside it comes from the item.
                var pointTitle = new Label
                {
                    FontSize = ResourceDouble("fontSizeSmall"),
                    Text = "轉運幣",
                    TextColor = (Color)FindResource("colorRed"),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                pointRow.Children.Add(pointTitle);

                var pointIcon = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    Source = "icon_sales_points",
                    HeightRequest = ResourceDouble("fontSizeSmall"),
                    WidthRequest = ResourceDouble("fontSizeSmall"),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End
                };
                pointRow.Children.Add(pointIcon);

                var pointLabel = new Label
                {
                    FontSize = ResourceDouble("fontSizeSmall"),
                    TextColor = (Color)FindResource("colorRed"),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                };
                pointLabel.SetBinding(Label.TextProperty, "ViewPoint");
                pointRow.Children.Add(pointLabel);
                priceArea.Children.Add(pointRow);

                contentGrid.Children.Add(priceArea);
                frame.Content = contentGrid;
                cardGrid.Children.Add(frame);
                return cardGrid;
            }

            /// <summary>
            /// Page resources win over application resources with the same key. A key found in
            /// neither returns null.
            /// </summary>
            private object FindResource(string key)
            {
                object value = null;
                // The null checks let this run before the page or the application has resources.
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value))
                    return value;
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                return null;
            }

            private double ResourceDouble(string key)
            {
                object value = FindResource(key);
                if (value is double number)
                    return number;
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// A resource that is already a GridLength keeps its unit. Any other value becomes an
            /// absolute length, for example 40 becomes 40 device units.
            /// </summary>
            private GridLength ResourceGridLength(string key)
            {
                object value = FindResource(key);
                if (value is GridLength length)
                    return length;
                return new GridLength(ResourceDouble(key));
            }

            /// <summary>
            /// A plain number becomes the same spacing on all four sides, for example 2 becomes
            /// Thickness(2, 2, 2, 2).
            /// </summary>
            private Thickness ResourceThickness(string key)
            {
                object value = FindResource(key);
                if (value is Thickness thickness)
                    return thickness;
                return new Thickness(ResourceDouble(key));
            }
        }
    }
}
