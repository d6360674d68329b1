/*
 * Builds in code a popup that slides up from the bottom, with product, rental, quantity and
 * add-to-cart controls bound to view-model properties.
 */
using AiForms.Layouts;
using Prism.Mvvm;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Toolbox.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    public partial class Popup_3_1_3 : PopupPage
    {
        /// <summary>
        /// Every resource key read here must exist with the cast type, or the page fails to build.
        /// </summary>
        private void InitializeComponent()
        {
            ResourceDictionary resources = Application.Current.Resources;
            IValueConverter convertSize = (IValueConverter)resources["ConvertSize"];
            double spaceSizeMicro = (double)resources["spaceSizeMicro"];
            double spaceSizeMicroX2 = (double)resources["spaceSizeMicroX2"];
            double spaceSizeSmallX2 = (double)resources["spaceSizeSmallX2"];
            double fontSizeMedium = (double)resources["fontSizeMedium"];
            double fontSizeSmall = (double)resources["fontSizeSmall"];
            Color grayColor = Color.FromRgb(147, 147, 147);

            ExtButton CreateSeparator()
            {
                var separator = new ExtButton
                {
                    BackgroundColor = grayColor,
                    HeightRequest = 1.0,
                    InputTransparent = true
                };
                separator.SetValue(Button.BorderRadiusProperty, 0);
                return separator;
            }

            Label CreateTitleLabel(string text)
            {
                return new Label
                {
                    FontSize = fontSizeMedium,
                    Text = text,
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
            }

            DatePicker CreateDatePicker()
            {
                var datePicker = new DatePicker
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Fill,
                    HeightRequest = spaceSizeSmallX2,
                    TextColor = Color.Gray,
                    FontSize = fontSizeSmall,
                    Format = "yyyy/MM/dd"
                };
                Grid.SetColumn(datePicker, 0);
                return datePicker;
            }

            Frame CreateDateFrame(DatePicker datePicker)
            {
                return new Frame
                {
                    CornerRadius = 8f,
                    HasShadow = false,
                    BorderColor = Color.Gray,
                    Padding = new Thickness(0),
                    Content = datePicker
                };
            }

            ExtButton CreateLocationButton(string commandPath, string textPath)
            {
                var locationButton = new ExtButton
                {
                    BackgroundColor = Color.Transparent,
                    BorderColor = Color.Gray,
                    BorderWidth = 1.0,
                    FontSize = fontSizeSmall,
                    HeightRequest = spaceSizeSmallX2,
                    TextColor = Color.Gray,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                locationButton.SetValue(Button.BorderRadiusProperty, 8);
                locationButton.SetBinding(Button.CommandProperty, commandPath);
                locationButton.SetBinding(VisualElement.IsVisibleProperty, "RentVisible");
                locationButton.SetBinding(Button.TextProperty, textPath);
                return locationButton;
            }

            Animation = new MoveAnimation
            {
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Bottom,
                DurationIn = 250,
                DurationOut = 250,
                EasingIn = Easing.SinOut,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true
            };

            var rootGrid = new Grid
            {
                Padding = new Thickness(spaceSizeMicro, 0, spaceSizeMicro, 0)
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var mainFrame = new Frame
            {
                BackgroundColor = Color.White,
                CornerRadius = 10f,
                HasShadow = false,
                Margin = new Thickness(0),
                TranslationY = spaceSizeMicro,
                Padding = new Thickness(spaceSizeMicro, spaceSizeMicro, spaceSizeMicro, spaceSizeMicroX2)
            };
            Grid.SetRow(mainFrame, 1);

            var contentLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = (double)resources["spaceSizeMicroX0Point5"],
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            // Header: stock text and close icon
            var headerGrid = new Grid();
            var headerRow = new RowDefinition();
            headerRow.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "25"));
            headerGrid.RowDefinitions.Add(headerRow);

            var inventoryLabel = new Label
            {
                TextColor = grayColor,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            inventoryLabel.SetBinding(Label.FontSizeProperty, new Binding("BasicFont", converter: convertSize, converterParameter: "20"));
            inventoryLabel.SetBinding(Label.TextProperty, "Inventory");
            headerGrid.Children.Add(inventoryLabel);

            var closeImage = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = "icon_header_close02",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            closeImage.SetBinding(VisualElement.WidthRequestProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "25"));
            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += CloseClick;
            closeImage.GestureRecognizers.Add(closeTap);
            headerGrid.Children.Add(closeImage);
            contentLayout.Children.Add(headerGrid);

            contentLayout.Children.Add(CreateSeparator());

            // Product options
            var productTitleLabel = CreateTitleLabel("商品選項");
            productTitleLabel.SetBinding(VisualElement.IsVisibleProperty, "ProductVisible");
            contentLayout.Children.Add(productTitleLabel);

            productList = new AutoNewLineStackLayout();
            productList.StyleId = "productList";
            productList.SetBinding(VisualElement.IsVisibleProperty, "ProductVisible");
            productList.SetBinding(AutoNewLineStackLayout.ItemsSourceProperty, "ProductItems");
            productList.HeightRequest = 30.0;
            productList.MinimumWidthRequest = 30.0;
            productList.HorizontalOptions = LayoutOptions.Fill;
            var productTemplateLoader = new ProductItemTemplate();
            var productTemplate = new DataTemplate(productTemplateLoader.LoadDataTemplate);
            productTemplateLoader.parentValues = new object[] { productTemplate, productList, contentLayout, mainFrame, rootGrid, this };
            productTemplateLoader.root = this;
            productList.SetValue(AutoNewLineStackLayout.ItemTemplateProperty, productTemplate);
            contentLayout.Children.Add(productList);

            // Pickup and return dates
            var dateGrid = new Grid();
            dateGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dateGrid.ColumnDefinitions.Add(new ColumnDefinition());
            dateGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var pickupDateLayout = new StackLayout();
            Grid.SetColumn(pickupDateLayout, 0);
            pickupDateLayout.SetBinding(VisualElement.IsVisibleProperty, "RentVisible");
            pickupDateLayout.Children.Add(CreateTitleLabel("領取日期"));
            var pickupDatePicker = CreateDatePicker();
            pickupDatePicker.SetBinding(DatePicker.MinimumDateProperty, "MinPickupTime");
            pickupDatePicker.SetBinding(DatePicker.MaximumDateProperty, "MaxPickupTime");
            pickupDatePicker.SetBinding(DatePicker.DateProperty, "PickupTime");
            pickupDateLayout.Children.Add(CreateDateFrame(pickupDatePicker));
            dateGrid.Children.Add(pickupDateLayout);

            var returnDateLayout = new StackLayout();
            Grid.SetColumn(returnDateLayout, 1);
            returnDateLayout.SetBinding(VisualElement.IsVisibleProperty, "RentVisible");
            returnDateLayout.Children.Add(CreateTitleLabel("歸還日期"));
            var returnDatePicker = CreateDatePicker();
            returnDatePicker.SetBinding(DatePicker.MinimumDateProperty, "MinReturnTime");
            returnDatePicker.SetBinding(DatePicker.DateProperty, "ReturnTime");
            returnDateLayout.Children.Add(CreateDateFrame(returnDatePicker));
            dateGrid.Children.Add(returnDateLayout);
            contentLayout.Children.Add(dateGrid);

            // Pickup and return locations
            var pickupLocationLabel = CreateTitleLabel("領取地點");
            pickupLocationLabel.SetBinding(VisualElement.IsVisibleProperty, "RentVisible");
            contentLayout.Children.Add(pickupLocationLabel);
            contentLayout.Children.Add(CreateLocationButton("StartLocationCommand", "PickupLocation"));

            var returnLocationLabel = CreateTitleLabel("歸還地點");
            returnLocationLabel.SetBinding(VisualElement.IsVisibleProperty, "RentVisible");
            contentLayout.Children.Add(returnLocationLabel);
            contentLayout.Children.Add(CreateLocationButton("EndLocationCommand", "ReturnLocation"));

            contentLayout.Children.Add(CreateSeparator());

            // Quantity
            var countGrid = new Grid();
            var countRow = new RowDefinition();
            countRow.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "35"));
            countGrid.RowDefinitions.Add(countRow);

            var quantityLabel = CreateTitleLabel("數量");
            quantityLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            countGrid.Children.Add(quantityLabel);

            var countBar = new CountBar();
            countBar.SetBinding(CountBar.CountTextProperty, "ProductCount");
            countBar.SetBinding(CountBar.MinusCommandProperty, "MinusCommand");
            countBar.SetBinding(CountBar.PlusCommandProperty, "PlusCommand");
            countBar.HorizontalOptions = LayoutOptions.End;
            countBar.WidthRequest = (double)resources["spaceSizeMediumX6"];
            countGrid.Children.Add(countBar);
            contentLayout.Children.Add(countGrid);

            // Add to shopping cart
            var addToCartButton = new ExtButton
            {
                BackgroundColor = (Color)resources["colorMain"],
                FontSize = fontSizeMedium,
                Text = "加入購物車",
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center
            };
            addToCartButton.SetValue(Button.BorderRadiusProperty, 0);
            addToCartButton.SetBinding(Button.CommandProperty, "AddShoppingCartCommand");
            addToCartButton.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "50"));
            addToCartButton.SetBinding(VisualElement.WidthRequestProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "280"));
            contentLayout.Children.Add(addToCartButton);

            mainFrame.Content = contentLayout;
            rootGrid.Children.Add(mainFrame);
            Content = rootGrid;
        }
    }
}
