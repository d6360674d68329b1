using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Navigation;
using FFImageLoading;
using FFImageLoading.Forms;
using Utility;
#if false // namespaces this app does not have
using static Toolbox.Unity;
using TorlaZa.Messages.Ticket;
using Utility.Tools;
using TorlaZa.ViewModels.Ticket;
#endif

namespace TorlaZa.Views
{
    public partial class Page_6_1_2 : PageBase
    {
        /// <summary>
        /// Builds the cell for one ticket in the list. The outer grid has two rows, 110 and 180
        /// units scaled through ConvertSize from BasicSpace. The content grid and the block mask
        /// both span those two rows and sit on top of the two background images. Children added
        /// later draw above earlier ones, so the mask must stay last to cover the content.
        /// </summary>
        private object LoadDataTemplate()
        {
            // The result is returned as object so it can serve as a DataTemplate factory. A new
            // ViewCell is built on every call, and all values come from bindings on that cell's
            // item.
            return new ViewCell
            {
                View = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    Padding = new Thickness
                    {
                        Left = StaticResource<double>("spaceSizeLarge"),
                        Top = StaticResource<double>("spaceSizeSmall"),
                        Right = StaticResource<double>("spaceSizeLarge"),
                        Bottom = StaticResource<double>("spaceSizeSmall")
                    },
                    RowDefinitions =
                    {
                        new RowDefinition().Apply(row => row.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: StaticResource<IValueConverter>("ConvertSize"), converterParameter: "110"))),
                        new RowDefinition().Apply(row => row.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: StaticResource<IValueConverter>("ConvertSize"), converterParameter: "180")))
                    },
                    Children =
                    {
                        new Image
                        {
                            // Aspect.Fill stretches the image to the row size, which comes from
                            // BasicSpace. The image's own aspect ratio is not kept.
                            Source = "bg_ticket_top",
                            Aspect = Aspect.Fill,
                            HorizontalOptions = LayoutOptions.Fill,
                            VerticalOptions = LayoutOptions.Fill
                        }.Apply(x => Grid.SetRow(x, 0)),
                        new Image
                        {
                            Aspect = Aspect.Fill,
                            HorizontalOptions = LayoutOptions.Fill,
                            VerticalOptions = LayoutOptions.Fill
                        }.Apply(x =>
                        {
                            // The bottom background is bound through BG_bottom_Source, so it can
                            // differ per ticket. The top image is fixed.
                            Grid.SetRow(x, 1);
                            x.SetBinding(Image.SourceProperty, "BG_bottom_Source");
                        }),
                        new Grid
                        {
                            RowSpacing = 0,
                            ColumnSpacing = 0,
                            Padding = new Thickness
                            {
                                Left = StaticResource<double>("spaceSizeLarge"),
                                Top = StaticResource<double>("spaceSizeMicro"),
                                Right = StaticResource<double>("spaceSizeLarge"),
                                Bottom = StaticResource<double>("spaceSizeMedium")
                            },
                            RowDefinitions =
                            {
                                new RowDefinition().Apply(row => row.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: StaticResource<IValueConverter>("ConvertSize"), converterParameter: "30"))),
                                new RowDefinition { Height = new GridLength(StaticResource<double>("spaceSizeSmallX4")) },
                                new RowDefinition { Height = new GridLength(1.2, GridUnitType.Star) },
                                new RowDefinition { Height = GridLength.Star },
                                new RowDefinition { Height = GridLength.Star },
                                new RowDefinition { Height = GridLength.Star },
                                new RowDefinition { Height = GridLength.Star },
                                new RowDefinition { Height = new GridLength(StaticResource<double>("spaceSizeMicroX0Point5")) }
                            },
                            Children =
                            {
                                // Start - End
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    HorizontalOptions = LayoutOptions.Center,
                                    VerticalOptions = LayoutOptions.Start,
                                    Spacing = 0,
                                    Children =
                                    {
                                        new Label().Apply(lbl=>{
                                            Grid.SetRow(lbl, 0);
                                            lbl.SetBinding(Label.TextProperty, "BegAreaStation");
                                            lbl.FontAttributes = FontAttributes.Bold;
                                            // The height matches the strip and the row 0 height of
                                            // 30, so that both station names and the arrow center
                                            // on one line.
                                            lbl.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace", converter: StaticResource<IValueConverter>("ConvertSize"), converterParameter: "30"));
                                            lbl.HorizontalOptions = LayoutOptions.Center;
                                            lbl.VerticalOptions = LayoutOptions.Center;
                                            lbl.HorizontalTextAlignment = TextAlignment.Center;
                                            lbl.VerticalTextAlignment = TextAlignment.Center;
                                            lbl.TextColor = Color.Black;
                                            // Both station labels bind the same
                                            // StartEndPointFontSize, so the start and end names
                                            // always share one font size.
                                            lbl.SetBinding(Label.FontSizeProperty, "StartEndPointFontSize");
                                        }),
                                        new Image().Apply(img=>{
                                            Grid.SetRow(img, 0);
                                            img.SetBinding(Image.SourceProperty, "StationMiddleImage");
                                            // The middle image is turned -90 degrees so it points
                                            // from the start station to the end station. The 20 by
                                            // 20 size from lines 109 and 110 stays square, so the
                                            // rotation does not change the space it takes.
                                            img.Rotation = -90;
                                            // The parameter "5 5 5 5" passes a margin of 5 on all
                                            // four sides to ConvertPadding, which scales it from
                                            // BasicSpace. This keeps space between the arrow and
                                            // both station names.
                                            img.SetBinding(View.MarginProperty, new Binding("BasicSpace", converter: StaticResource<IValueConverter>("ConvertPadding"), converterParameter: "5 5 5 5"));
                                            img.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace", converter: StaticResource<IValueConverter>("ConvertSize"), converterParameter: "20"));
                                            img.SetBinding(VisualElement.WidthRequestProperty, new Binding("BasicSpace", converter: StaticResource<IValueConverter>("ConvertSize"), converterParameter: "20"));
                                            img.HorizontalOptions = LayoutOptions.Center;
                                            img.VerticalOptions = LayoutOptions.Center;
                                        }),
                                        new Label().Apply(lbl=>{
                                            Grid.SetRow(lbl, 0);
                                            // EndAreaStation mirrors the start label, so any style
                                            // change here should also be made to the start label.
                                            lbl.SetBinding(Label.TextProperty, "EndAreaStation");
                                            lbl.FontAttributes = FontAttributes.Bold;
                                            lbl.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace", converter: StaticResource<IValueConverter>("ConvertSize"), converterParameter: "30"));
                                            lbl.HorizontalOptions = LayoutOptions.Center;
                                            lbl.VerticalOptions = LayoutOptions.Center;
                                            lbl.HorizontalTextAlignment = TextAlignment.Center;
                                            lbl.VerticalTextAlignment = TextAlignment.Center;
                                            lbl.TextColor = Color.Black;
                                            lbl.SetBinding(Label.FontSizeProperty, "StartEndPointFontSize");
                                        })
                                    }
                                }.Apply(x=>
                                {
                                    // Row 0 of the content grid and this strip both use the value
                                    // 30 from BasicSpace. The station labels also request 30, so
                                    // the route line fills that row without clipping.
                                    Grid.SetRow(x, 0);
                                    x.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace", converter: StaticResource<IValueConverter>("ConvertSize"), converterParameter: "30"));
                                }),
                                // StartPointInfo
                                new Label().Apply(lbl=>{ lbl.SetBinding(Label.FormattedTextProperty, "StartPointInfo"); lbl.HorizontalOptions = LayoutOptions.Center; lbl.VerticalOptions = LayoutOptions.Start; lbl.HorizontalTextAlignment = TextAlignment.Center; lbl.VerticalTextAlignment = TextAlignment.Start; lbl.TextColor = Color.Black; lbl.FontSize = StaticResource<double>("fontSizeMicroX1Point5"); Grid.SetRow(lbl, 1); }),
                                // Date
                                new Label().Apply(lbl=>{ lbl.SetBinding(Label.TextProperty, "StartDate"); lbl.HorizontalOptions = LayoutOptions.Start; lbl.VerticalOptions = LayoutOptions.Center; lbl.HorizontalTextAlignment = TextAlignment.Start; lbl.VerticalTextAlignment = TextAlignment.Center; lbl.TextColor = Color.Black; lbl.FontSize = StaticResource<double>("fontSizeMicroX1Point5"); Grid.SetRow(lbl, 2); }),
                                // Filter
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    HorizontalOptions = LayoutOptions.End,
                                    Spacing = StaticResource<double>("spaceSizeMicroX0Point1"),
                                    InputTransparent = true,
                                    Children =
                                    {
                                        new Image { Source="icon_bus_wifi_on", Scale = 0.8 }.Apply(img=> img.SetBinding(VisualElement.IsVisibleProperty, "FilterWIFI")),
                                        new Image { Source="icon_bus_battery_on", Scale = 0.8 }.Apply(img=> img.SetBinding(VisualElement.IsVisibleProperty, "FilterUSB")),
                                        new Image { Source="icon_bus_toilet_on", Scale = 0.8 }.Apply(img=> img.SetBinding(VisualElement.IsVisibleProperty, "FilterWC"))
                                    }
                                }.Apply(x=> Grid.SetRow(x, 2)),
                                // BusStyle
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    Children=
                                    {
                                        new CachedImage().Apply(img=>{ img.SetBinding(CachedImage.SourceProperty, "BusIcon"); img.VerticalOptions = LayoutOptions.Center; img.HeightRequest = StaticResource<double>("spaceSizeSmall"); img.WidthRequest = StaticResource<double>("spaceSizeSmall"); }),
                                        new Label().Apply(lbl=>{ lbl.SetBinding(Label.TextProperty, "BusName"); lbl.VerticalOptions = LayoutOptions.Center; lbl.VerticalTextAlignment = TextAlignment.Center; lbl.SetBinding(Label.FontSizeProperty, new Binding("BasicFont", converter: StaticResource<IValueConverter>("ConvertSize"), converterParameter: "18")); lbl.TextColor = Color.Black; })
                                    }
                                }.Apply(x=> Grid.SetRow(x, 3)),
                                // TicketSN
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    Children=
                                    {
                                        new CachedImage().Apply(img=>{ img.Source = "icon_bus_ticket_no"; img.VerticalOptions = LayoutOptions.Center; img.HeightRequest = StaticResource<double>("spaceSizeSmall"); img.WidthRequest = StaticResource<double>("spaceSizeSmall"); }),
                                        new Label().Apply(lbl=>{ lbl.SetBinding(Label.FormattedTextProperty, "TicketSN"); lbl.VerticalOptions = LayoutOptions.Center; lbl.VerticalTextAlignment = TextAlignment.Center; })
                                    }
                                }.Apply(x=> Grid.SetRow(x, 4)),
                                // SeatStyle
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    Children=
                                    {
                                        new CachedImage().Apply(img=>{ img.Source = "icon_bus_sit"; img.VerticalOptions = LayoutOptions.Center; img.HeightRequest = StaticResource<double>("spaceSizeSmall"); img.WidthRequest = StaticResource<double>("spaceSizeSmall"); }),
                                        new Label().Apply(lbl=>{ lbl.SetBinding(Label.TextProperty, "SeatsInfo"); lbl.VerticalOptions = LayoutOptions.Center; lbl.VerticalTextAlignment = TextAlignment.Center; lbl.SetBinding(Label.FontSizeProperty, new Binding("BasicFont", converter: StaticResource<IValueConverter>("ConvertSize"), converterParameter: "18")); lbl.TextColor = Color.Black; })
                                    }
                                }.Apply(x=> Grid.SetRow(x, 5)),
                                // SubTotal
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    Children=
                                    {
                                        new CachedImage().Apply(img=>{ img.Source = "icon_bus_money"; img.VerticalOptions = LayoutOptions.Center; img.HeightRequest = StaticResource<double>("spaceSizeSmall"); img.WidthRequest = StaticResource<double>("spaceSizeSmall"); }),
                                        new Label().Apply(lbl=>{ lbl.SetBinding(Label.FormattedTextProperty, "Subtotal"); lbl.VerticalOptions = LayoutOptions.Center; lbl.VerticalTextAlignment = TextAlignment.Center; })
                                    }
                                }.Apply(x=> Grid.SetRow(x, 6))
                            }
                        }.Apply(x=> Grid.SetRowSpan(x, 2)),
                        // blockMask
                        new Grid
                        {
                            RowSpacing = 0,
                            RowDefinitions =
                            {
                                new RowDefinition().Apply(row => row.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: StaticResource<IValueConverter>("ConvertSize"), converterParameter: "110"))),
                                new RowDefinition().Apply(row => row.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: StaticResource<IValueConverter>("ConvertSize"), converterParameter: "180")))
                            },
                            Children =
                            {
                                new Image
                                {
                                    // The mask's own rows repeat the outer heights of 110 and 180
                                    // from BasicSpace. Its top and bottom images then line up with
                                    // bg_ticket_top and the bound bottom background. If the outer
                                    // row parameters change, these must change too.
                                    Source = "bg_ticket_top_mask",
                                    Aspect = Aspect.Fill,
                                    HorizontalOptions = LayoutOptions.Fill,
                                    VerticalOptions = LayoutOptions.Fill
                                }.Apply(x=> Grid.SetRow(x, 0)),
                                new Image
                                {
                                    Source = "bg_ticket_bottom_mutli_mask",
                                    Aspect = Aspect.Fill,
                                    HorizontalOptions = LayoutOptions.Fill,
                                    VerticalOptions = LayoutOptions.Fill
                                }.Apply(x=> Grid.SetRow(x, 1)),
                                new Label
                                {
                                    BackgroundColor = Color.Transparent,
                                    TextColor = new Color(1, 1, 1, 0.8),
                                    FontAttributes = FontAttributes.Bold,
                                    Rotation = -15.0,
                                    TranslationY = StaticResource<double>("spaceSizeLarge"),
                                    HorizontalOptions = LayoutOptions.Center,
                                    VerticalOptions = LayoutOptions.Start,
                                    HorizontalTextAlignment = TextAlignment.Center,
                                    VerticalTextAlignment = TextAlignment.Center
                                }.Apply(x=>
                                {
                                    Grid.SetRow(x, 0);
                                    // The notice spans both mask rows so its Center alignment is
                                    // measured across the whole ticket. VerticalOptions.Start puts
                                    // it at the top, and TranslationY moves it down by
                                    // spaceSizeLarge after layout. The -15 degree rotation also
                                    // happens after layout, so neither one changes the space the
                                    // label takes.
                                    Grid.SetRowSpan(x, 2);
                                    x.SetBinding(Label.TextProperty, "BlockText");
                                    // The notice font follows BasicFont rather than BasicSpace, so
                                    // text and spacing can scale separately. The parameter 40 is
                                    // the unscaled size.
                                    x.SetBinding(Label.FontSizeProperty, new Binding("BasicFont", converter: StaticResource<IValueConverter>("ConvertSize"), converterParameter: "40"));
                                }),
                                // block按鈕
                                new Grid
                                {
                                    HorizontalOptions = LayoutOptions.Center,
                                    VerticalOptions = LayoutOptions.End,
                                    Padding = new Thickness
                                    {
                                        Bottom = StaticResource<double>("spaceSizeLarge")
                                    },
                                    RowDefinitions =
                                    {
                                        new RowDefinition().Apply(row => row.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: StaticResource<IValueConverter>("ConvertSize"), converterParameter: "40")))
                                    },
                                    Children =
                                    {
                                        // 主要
                                        new Button
                                        {
                                            HorizontalOptions = LayoutOptions.Center,
                                            VerticalOptions = LayoutOptions.Center,
                                            BackgroundColor = StaticResource<Color>("colorMain"),
                                            TextColor = Color.White
                                        }.Apply(btn=>
                                        {
                                            // Both the caption and the button's visibility come
                                            // from BlockButtonText.
                                            btn.SetBinding(Button.TextProperty, "BlockButtonText");
                                            // The button font scales from BasicFont with the value
                                            // 16, separate from the button's size, which scales
                                            // from BasicSpace.
                                            btn.SetBinding(Button.FontSizeProperty, new Binding("BasicFont", converter: StaticResource<IValueConverter>("ConvertSize"), converterParameter: "16"));
                                            btn.SetBinding(VisualElement.WidthRequestProperty, new Binding("BasicSpace", converter: StaticResource<IValueConverter>("ConvertSize"), converterParameter: "200"));
                                            // The height uses the same value, 40, as the single
                                            // row of the button grid, so the button fills that row
                                            // exactly. The width uses the unscaled value 200.
                                            btn.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace", converter: StaticResource<IValueConverter>("ConvertSize"), converterParameter: "40"));
                                            // Clicks go to Button_Clicked. The ticket reaches the
                                            // handler only through the button's BindingContext,
                                            // which is the cell's item.
                                            btn.Clicked += Button_Clicked;
                                            // The button is hidden through stringToVisible when
                                            // BlockButtonText gives no visible result. A blocked
                                            // ticket can therefore show only the notice without an
                                            // action.
                                            btn.SetBinding(VisualElement.IsVisibleProperty, new Binding("BlockButtonText", converter: StaticResource<IValueConverter>("stringToVisible")));
                                        })
                                    }
                                }.Apply(x=> Grid.SetRow(x, 1))
                            }
                        }.Apply(x=>
                        {
                            // The mask spans both outer rows so it covers the full ticket,
                            // matching the content grid's span.
                            Grid.SetRowSpan(x, 2);
                            // The whole mask, including its notice and button, shows or hides with
                            // BlockText through the stringToVisible converter. No separate flag
                            // marks a ticket as unusable; setting or clearing BlockText is the
                            // only switch.
                            x.SetBinding(VisualElement.IsVisibleProperty, new Binding("BlockText", converter: StaticResource<IValueConverter>("stringToVisible")));
                        })
                    }
                }.Apply(x=>
                {
                    // The outer grid is marked headless for CompressedLayout, which drops its
                    // native container when the platform renderer applies it. Padding and the tap
                    // recognizer are still set on this same grid.
                    CompressedLayout.SetIsHeadless(x, true);
                    // The tap recognizer sits on the outer grid, so tapping anywhere on the entry
                    // raises TapGestureRecognizer_Tapped. The filter icon row is InputTransparent,
                    // so it does not take touches meant for the entry.
                    x.GestureRecognizers.Add(new TapGestureRecognizer().Apply(tap => tap.Tapped += TapGestureRecognizer_Tapped));
                })
            };
        }
    }
}
