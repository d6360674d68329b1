/*
 * Builds a fixed-size ticket selector tile: a background image with a minus button, count label
 * and plus button on top, then the ticket name and price, then a subsidy line. Five bindable
 * properties hold the state, and all default to two-way binding, so taps on the buttons flow back
 * to a bound source. Taps change only TicketCount. The OnPropertyChanged override then pushes each
 * changed property's value into its label or image, so the visible text changes only when a
 * property actually changes value.
 */
using System;
using FFImageLoading.Forms;
using PRISALIN.Support;
using Xamarin.Forms;

namespace TorlaZa.Views
{
    public class Page_2_1_3_TickPicker : Grid
    {
        /// <summary>
        /// Time of the last accepted tap on the plus button. It is seeded in the constructor, so
        /// taps in the first 500 ms after construction are ignored as well.
        /// </summary>
        DateTime triggerTime;
        Label lblTicketCount;
        Label lblTicketName;
        Label lblPrice;
        Label lblSubsidy;
        CachedImage imgIncreace;
        CachedImage imgReduce;
        Grid gridTicketNamePrice;
        StackLayout stkTicketCount;
        Grid gridContent;
        Image imgBackGround;

        /// <summary>
        /// Number of tickets chosen. It is shown in lblTicketCount, and the two tap handlers only
        /// ever move it by one.
        /// </summary>
        public static BindableProperty TicketCountProperty =
            BindableProperty.Create(nameof(TicketCount), typeof(int), typeof(Page_2_1_3_TickPicker), 0, BindingMode.TwoWay, null);

        public int TicketCount
        {
            get => (int)GetValue(TicketCountProperty);
            set => SetValue(TicketCountProperty, value);
        }

        /// <summary>
        /// Only gates the plus button, which works only while this is above zero. No display branch
        /// reacts to it and the handlers never change it.
        /// </summary>
        public static BindableProperty CountLeftProperty =
            BindableProperty.Create(nameof(CountLeft), typeof(int), typeof(Page_2_1_3_TickPicker), 0, BindingMode.TwoWay, null);
        
        public int CountLeft
        {
            get => (int)GetValue(CountLeftProperty);
            set => SetValue(CountLeftProperty, value);
        }

        public static BindableProperty TicketTypeNameProperty =
            BindableProperty.Create(nameof(TicketTypeName), typeof(string), typeof(Page_2_1_3_TickPicker), "一般票", BindingMode.TwoWay, null);

        public string TicketTypeName
        {
            get => (string)GetValue(TicketTypeNameProperty);
            set => SetValue(TicketTypeNameProperty, value);
        }

        /// <summary>
        /// Kept as a string and shown as the large bold part of the price, followed by a smaller
        /// unit span.
        /// </summary>
        public static BindableProperty PriceProperty =
            BindableProperty.Create(nameof(Price), typeof(string), typeof(Page_2_1_3_TickPicker), default(string), BindingMode.TwoWay, null);

        public string Price
        {
            get => (string)GetValue(PriceProperty);
            set => SetValue(PriceProperty, value);
        }

        /// <summary>
        /// Null, empty or "0" means no subsidy. Any other text switches the background and fills
        /// the subsidy label.
        /// </summary>
        public static BindableProperty SubsidyProperty =
            BindableProperty.Create(nameof(Subsidy), typeof(string), typeof(Page_2_1_3_TickPicker), default(string), BindingMode.TwoWay, null);

        public string Subsidy
        {
            get => (string)GetValue(SubsidyProperty);
            set => SetValue(SubsidyProperty, value);
        }

        public Page_2_1_3_TickPicker()
        {
            // Starts the debounce window at construction time rather than leaving it at
            // DateTime.MinValue.
            triggerTime = DateTime.Now;

            lblTicketCount = new Label()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                TextColor = Color.Black,
                FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeMediumX2"),
                Text = "0"
            };

            // Font size 16 × BasicFont here matches the shrink formula in OnPropertyChanged at
            // exactly 8 characters (128 / 8 = 16), so longer names scale down smoothly from this
            // size.
            lblTicketName = new Label()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                FontSize = DataCentre.Instance.BasicFont * 16f,
                Text = "一般票"
            };

            // The placeholder text stays until Price changes. Setting it to its default null does
            // not count as a change, because a bindable property raises no change for an equal
            // value.
            lblPrice = new Label()
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Red,
                FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeMedium"),
                Text = "-- 元"
            };

            lblSubsidy = new Label()
            {
                Padding = new Thickness(DataCentre.Instance.BasicSpace * 3f),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = Device.RuntimePlatform == "iOS"? LayoutOptions.Start : LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                FontSize = DataCentre.Instance.BasicFont * 10f,
                Text = "-- 元"
            };

            imgIncreace = new CachedImage()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = DataCentre.Instance.GetStaticResourceSize("fontSizeLargeX1Point5"),
                WidthRequest = DataCentre.Instance.GetStaticResourceSize("fontSizeLargeX1Point5"),
                Aspect = Aspect.AspectFit,
                Source = "btn_small_plus"
            };

            imgReduce = new CachedImage()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = DataCentre.Instance.GetStaticResourceSize("fontSizeLargeX1Point5"),
                WidthRequest = DataCentre.Instance.GetStaticResourceSize("fontSizeLargeX1Point5"),
                Aspect = Aspect.AspectFit,
                Source = "btn_small_minus"
            };

            // Name takes the star column and the price takes an Auto column, so the price keeps
            // its full width and the name gets whatever is left.
            gridTicketNamePrice = new Grid()
            {
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition(),
                    new ColumnDefinition(){ Width = new GridLength(1, GridUnitType.Auto) }
                },
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(DataCentre.Instance.BasicSpace * (Device.RuntimePlatform == "iOS"? 15 : 8), 0),
                ColumnSpacing = 0
            };

            stkTicketCount = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(DataCentre.Instance.BasicSpace * (Device.RuntimePlatform == "iOS"? 15 : 10), 0),
                Spacing = 0
            };

            // Three absolute rows of 60, 50 and 28 BasicSpace units (138 in total) hold, in order,
            // the counter, the name/price row and the subsidy line, all in one 158-unit column.
            gridContent = new Grid()
            {
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition()
                    {
                        Height = new GridLength(DataCentre.Instance.BasicSpace * 60, GridUnitType.Absolute)
                    },
                    new RowDefinition()
                    {
                        Height = new GridLength(DataCentre.Instance.BasicSpace * 50, GridUnitType.Absolute)
                    },
                    new RowDefinition()
                    {
                        Height = new GridLength(DataCentre.Instance.BasicSpace * 28, GridUnitType.Absolute)
                    }
                },

                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition()
                    {
                        Width = new GridLength(DataCentre.Instance.BasicSpace * 158, GridUnitType.Absolute)
                    }
                },
                RowSpacing = 0,
                Padding = DataCentre.Instance.BasicSpace * 3F
            };

            imgBackGround = new Image()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = "bg_ticketselection",
                Aspect = Aspect.AspectFit
            };

            // The outer grid is a single 168 × 138 BasicSpace cell, so the tile has a fixed size
            // that does not depend on its content.
            RowDefinitions = new RowDefinitionCollection()
            {
                new RowDefinition()
                {
                    Height = new GridLength(DataCentre.Instance.BasicSpace * 138, GridUnitType.Absolute)
                }
            };

            ColumnDefinitions = new ColumnDefinitionCollection()
            {
                new ColumnDefinition()
                {
                    Width = new GridLength(DataCentre.Instance.BasicSpace * 168, GridUnitType.Absolute)
                }
            };


            // Debounced: a tap within 500 ms of the previous accepted tap is dropped. For example,
            // taps at 0.3 s and 0.6 s after an accepted one: the first is ignored and the second
            // is counted and restarts the window.
            imgIncreace.GestureRecognizers.Add(new TapGestureRecognizer(arg =>
            {
                if ((DateTime.Now - triggerTime).TotalMilliseconds < 500)
                    return;

                triggerTime = DateTime.Now;
                // The increment checks only that CountLeft is positive, and it leaves CountLeft
                // unchanged.
                if (CountLeft > 0) TicketCount += 1;
            }
            ));

            // The minus button has no debounce and stops at zero, so TicketCount never goes
            // negative through taps.
            imgReduce.GestureRecognizers.Add(new TapGestureRecognizer(arg =>
            {
                if (TicketCount > 0) TicketCount -= 1;
            }
            ));

            // Order in the horizontal stack puts minus on the left, the count in the middle and
            // plus on the right.
            stkTicketCount.Children.Add(imgReduce);
            stkTicketCount.Children.Add(lblTicketCount);
            stkTicketCount.Children.Add(imgIncreace);

            gridContent.Children.Add(stkTicketCount, 0, 0);
            gridTicketNamePrice.Children.Add(lblTicketName, 0, 0);
            gridTicketNamePrice.Children.Add(lblPrice, 1, 0);
            gridContent.Children.Add(gridTicketNamePrice, 0, 1);
            gridContent.Children.Add(lblSubsidy, 0, 2);

            // Both children land in the single cell (0,0). The background is added first, so the
            // content is drawn on top of it.
            Children.Add(imgBackGround);
            Children.Add(gridContent);
        }

        /// <summary>
        /// Bindable property setters end up here with the property's name. Each branch refreshes
        /// only the view that shows that property.
        /// </summary>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            try
            {
                if (propertyName == TicketCountProperty.PropertyName)
                {
                    lblTicketCount.Text = TicketCount.ToString();
                    // Zero is shown in black. Any other count uses the "colorMain" resource colour
                    // as a highlight.
                    lblTicketCount.TextColor = TicketCount == 0 ? Color.Black : DataCentre.Instance.GetStaticResourceColor("colorMain");
                }
                else if(propertyName == TicketTypeNameProperty.PropertyName)
                {
                    lblTicketName.Text = TicketTypeName;
                    // Names longer than 8 characters shrink the font to BasicFont × 128 / length.
                    // For example, 16 characters gives BasicFont × 8, half of the starting 16. The
                    // font size is only changed here when the name is longer than 8 characters.
                    if (TicketTypeName.Length > 8)
                    {
                        lblTicketName.FontSize = DataCentre.Instance.BasicFont * 128f / TicketTypeName.Length;
                    }
                }
                else if (propertyName == PriceProperty.PropertyName)
                {
                    // The whole formatted text is rebuilt on each price change, replacing the
                    // plain placeholder text. The value is drawn at 24 × BasicFont and the unit at
                    // 8 × BasicFont, both in red.
                    lblPrice.FormattedText = new FormattedString()
                    {
                        Spans = {
                            new Span() {
                                // A null Price gives an empty first span, so only the unit span is
                                // visible.
                                Text = Price ?? "",
                                TextColor = Color.Red,
                                FontSize = DataCentre.Instance.BasicFont * 24f,
                                FontAttributes = FontAttributes.Bold
                            },
                            new Span(){
                                Text = "元",
                                TextColor = Color.Red,
                                FontSize =DataCentre.Instance.BasicFont * 8f
                            },
                        }
                    };
                }
                else if (propertyName == SubsidyProperty.PropertyName)
                {
                    // The same no-subsidy test drives both lines. For example, Subsidy "50" gives
                    // the subsidy background and a label containing 50, while null, "" or "0" give
                    // the plain background and an empty label, which leaves the bottom row blank.
                    imgBackGround.Source = string.IsNullOrEmpty(Subsidy) || Subsidy == "0" ? "bg_ticketselection" : "bg_ticketselection_subsidy";
                    lblSubsidy.Text = string.IsNullOrEmpty(Subsidy) || Subsidy == "0" ? "" : $"優惠折抵 {Subsidy} 元";
                }
            }
            catch (Exception ) { }
        }
    }
}
