using FFImageLoading.Transformations;
using System;
using System.Runtime.CompilerServices;
#if false // namespaces this app does not have
using TorlaZa.Models.Enums;
using TorlaZa.Tool;
#endif
using TorlaZa.ViewModels;
using TorlaZa.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PRISALIN.Support;

namespace TorlaZa.Views
{
    public class Template_2_1_2_TicketOrder : ContentView
    {
        /// <summary>
        /// The default is null. Reading the card before OrderData is set is fine, but RefreshView
        /// needs a non-null value.
        /// </summary>
        public static readonly BindableProperty OrderDataProperty = BindableProperty.Create(
          propertyName: nameof(OrderData),
          returnType: typeof(ViewModels.Page_2_1_2_ViewModel.OrderDataModel),
          declaringType: typeof(Template_2_1_2_TicketOrder),
          defaultValue: default(ViewModels.Page_2_1_2_ViewModel.OrderDataModel),
          propertyChanged: null
        );

        public ViewModels.Page_2_1_2_ViewModel.OrderDataModel OrderData
        {
          get { return (ViewModels.Page_2_1_2_ViewModel.OrderDataModel)GetValue(OrderDataProperty); }
          set { SetValue(OrderDataProperty, value); }
        }

        public event EventHandler Selected;
        protected void OnSelected(EventArgs e)
        {
            // The null check lets the card raise the event with no subscribers.
            if (Selected != null)
                Selected(this, e);
        }

        public Template_2_1_2_TicketOrder() {
        }

        protected override void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // OrderDataProperty has no propertyChanged callback, so the refresh is driven from
            // here whenever OrderData is set.
            if (propertyName == OrderDataProperty.PropertyName)
            {
                RefreshView(OrderData);
            }
        }

        /// <summary>
        /// Builds a new grid on every call and replaces Content, so nothing from an earlier trip is
        /// kept. data, data.From and data.To must not be null, because their members and lengths
        /// are read unguarded.
        /// </summary>
        public void RefreshView(ViewModels.Page_2_1_2_ViewModel.OrderDataModel data) {
            // The rebuild is posted to the main thread. It runs after this method returns, using
            // the data captured at call time.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Three fixed-height rows hold title, info and extra, at 45, 35 and 40 times
                // BasicSpace.
                var grid = new Grid() {
                    RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength(DataCentre.Instance.BasicSpace*45, GridUnitType.Absolute) },
                        new RowDefinition {Height = new GridLength(DataCentre.Instance.BasicSpace*35, GridUnitType.Absolute) },
                        new RowDefinition {Height = new GridLength(DataCentre.Instance.BasicSpace*40, GridUnitType.Absolute) },
                    },
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    Padding = new Thickness(DataCentre.Instance.BasicSpace * 10, 0),
                };

                var grid_title = new Grid()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(DataCentre.Instance.GetStaticResourceSize("spaceSizeMediumX2"), GridUnitType.Absolute) },
                        new ColumnDefinition {Width = new GridLength(100, GridUnitType.Star) },
                        new ColumnDefinition {Width = new GridLength(DataCentre.Instance.GetStaticResourceSize("spaceSizeMediumX4"), GridUnitType.Absolute) },
                    },
                    Padding = new Thickness(DataCentre.Instance.BasicSpace * 13, DataCentre.Instance.BasicSpace * 7, DataCentre.Instance.BasicSpace * 13, DataCentre.Instance.BasicSpace * 3),
                    RowSpacing = 0,
                    ColumnSpacing = DataCentre.Instance.BasicSpace * 4,
                };


                // Its column layout matches grid_extra, so date/time, origin/destination and
                // seats/amenities line up in columns.
                var grid_info = new Grid()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(DataCentre.Instance.GetStaticResourceSize("spaceSizeSmallX4"), GridUnitType.Absolute) },
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition {Width = new GridLength(DataCentre.Instance.BasicSpace * 75, GridUnitType.Absolute) },
                    },
                    Padding = new Thickness(DataCentre.Instance.BasicSpace * 13, 0, DataCentre.Instance.BasicSpace * 13, 0),
                    RowSpacing = 0,
                    ColumnSpacing = DataCentre.Instance.BasicSpace * 4,
                };

                var grid_extra = new Grid()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(DataCentre.Instance.GetStaticResourceSize("spaceSizeSmallX4"), GridUnitType.Absolute) },
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition {Width = new GridLength(DataCentre.Instance.BasicSpace * 75, GridUnitType.Absolute) },
                    },
                    Padding = new Thickness(DataCentre.Instance.BasicSpace * 13, 0, DataCentre.Instance.BasicSpace * 13, DataCentre.Instance.BasicSpace * 10),
                    RowSpacing = 0,
                    ColumnSpacing = DataCentre.Instance.BasicSpace * 4,
                };
                // A positive discount adds a fourth row for the discount note. The background then
                // spans 4 rows instead of 3, so the row count and the span must change together.
                if (data.補助 > 0)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(DataCentre.Instance.GetStaticResourceSize("spaceSizeLarge"), GridUnitType.Absolute) });
                    // The background is added first so every later child draws above it.
                    grid.Children.Add(new Template_2_1_2_TicketOrderBackGround(true), 0, 1, 0, 4);
                }
                else {
                    grid.Children.Add(new Template_2_1_2_TicketOrderBackGround(false), 0, 1, 0, 3);
                }
                grid_title.Children.Add(new FFImageLoading.Forms.CachedImage { Source = data.Icon, Scale = 0.8 }, 0, 0);
                grid_title.Children.Add(new Label
                {
                    Text = data.Name,
                    BackgroundColor = Color.Transparent,
                    TextColor = Color.Gray,
                    FontSize = DataCentre.Instance.BasicFont * 16,
                    FontFamily = null,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                }, 1, 0);
                grid_title.Children.Add(new Label { FormattedText = new FormattedString
                    {
                        Spans=
                        {
                            new Span
                            {
                                // A null price shows only the currency unit.
                                Text =data.Price??"",
                                TextColor=Color.Red,
                                FontSize= DataCentre.Instance.BasicFont * 24,
                            },
                            new Span
                            {
                                Text = "元",
                                TextColor=Color.Red,
                                FontSize= DataCentre.Instance.BasicFont * 16,
                            }
                        }
                    },
                    BackgroundColor = Color.Transparent,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center,
                }, 2, 0);


                grid_info.Children.Add(new Label
                {
                    Text = data.Date,
                    BackgroundColor = Color.Transparent,
                    TextColor = Color.Black,
                    FontSize = DataCentre.Instance.BasicFont * 14,
                    FontFamily = null,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                }, 0, 0);

                // Names up to 9 characters use size 18. Longer names shrink by 8/length: a
                // 12-character origin gets 18*8/12 = 12 times BasicFont. Note the drop from 18 at
                // 9 characters to 14.4 at 10.
                grid_info.Children.Add(new Label
                {
                    Text = data.From,
                    BackgroundColor = Color.Transparent,
                    TextColor = Color.Gray,
                    FontSize = data.From.Length <= 9 ? DataCentre.Instance.BasicFont * 18 : DataCentre.Instance.BasicFont * 18 * 8 / data.From.Length,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                }, 1, 0);

                grid_info.Children.Add(new Label
                {
                    Text = data.SeatLeft,
                    BackgroundColor = Color.Transparent,
                    TextColor = Color.Red,
                    FontSize = DataCentre.Instance.BasicFont * 14,
                    FontFamily = null,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center,
                }, 2, 0);

                // Day tickets show no departure time. Instead the arrow icon below becomes the
                // day-ticket icon.
                if (!data.isDay) {
                    grid_extra.Children.Add(new Label
                    {
                        Text = data.Time,
                        BackgroundColor = Color.Transparent,
                        TextColor = Color.Black,
                        FontSize = DataCentre.Instance.BasicFont * 20,
                        FontFamily = null,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                        IsVisible = !data.isDay,
                        FontAttributes = FontAttributes.Bold
                    }, 0, 0);
                }

                grid_extra.Children.Add(new StackLayout() {
                    Orientation=StackOrientation.Horizontal,
                    Children=
                    {
                        new FFImageLoading.Forms.CachedImage{
                            // The rotation applies to both icons, not only the arrow.
                            Source=data.isDay?"icon_ticket_day":"icon_btn_to",
                            Rotation=-90
                        },
                        new Label
                        {
                            Text = data.To,
                            BackgroundColor = Color.Transparent,
                            TextColor = Color.Gray,
                            FontSize = data.To.Length <= 8 ? DataCentre.Instance.BasicFont * 18 : DataCentre.Instance.BasicFont * 18 * 7 / data.To.Length,
                            HorizontalOptions = LayoutOptions.Fill,
                            VerticalOptions = LayoutOptions.Fill,
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalTextAlignment = TextAlignment.Center,
                        },
                    }
                },1,0);

                // The amenity row is built only when at least one amenity is present. The icons
                // always appear in the order Wi-Fi, USB, toilet.
                if (data.HasWIFI||data.HasUSB||data.HasWC)
                {
                    var stackLayout = new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.End,
                        VerticalOptions = LayoutOptions.Fill,
                        Spacing = DataCentre.Instance.BasicSpace * 5,
                    };
                    if (data.HasWIFI)
                    {
                        stackLayout.Children.Add(new FFImageLoading.Forms.CachedImage { WidthRequest = DataCentre.Instance.BasicSpace * 20, VerticalOptions = LayoutOptions.Fill, Source= "icon_bus_wifi_on", Aspect = Aspect.AspectFit});
                    }
                    if (data.HasUSB)
                    {
                        stackLayout.Children.Add(new FFImageLoading.Forms.CachedImage{ WidthRequest = DataCentre.Instance.BasicSpace * 20, VerticalOptions = LayoutOptions.Fill, Source= "icon_bus_battery_on", Aspect = Aspect.AspectFit});
                    }
                    if (data.HasWC)
                    {
                        stackLayout.Children.Add(new FFImageLoading.Forms.CachedImage{ WidthRequest = DataCentre.Instance.BasicSpace * 20, VerticalOptions = LayoutOptions.Fill, Source= "icon_bus_toilet_on", Aspect = Aspect.AspectFit});
                    }
                    grid_extra.Children.Add(stackLayout,2,0);
                }

                // This is a 1-unit silver divider at the bottom of row 0. It is added before
                // grid_title, so the title draws over it.
                grid.Children.Add(new Label {
                    HeightRequest =1,
                    BackgroundColor=Color.Silver,
                    WidthRequest =DataCentre.Instance.BasicSpace*330,
                    HorizontalOptions =LayoutOptions.Center,
                    VerticalOptions=LayoutOptions.End
                 },0,0);

                grid.Children.Add(grid_title, 0, 0);
                grid.Children.Add(grid_info, 0, 1);
                grid.Children.Add(grid_extra, 0, 2);

                // Row 3 exists only when 補助 > 0, so this check must match the one that added the
                // row. On iOS the note is centred vertically; on other platforms it sits at the
                // top.
                if (data.補助>0) {
                    grid.Children.Add(new ContentView { HorizontalOptions = LayoutOptions.Center, VerticalOptions = Device.RuntimePlatform== "iOS"? LayoutOptions.Center:LayoutOptions.Start, Padding = new Thickness(DataCentre.Instance.BasicSpace * 3),
                        Content = new Label { HorizontalOptions = LayoutOptions.Center, Text = $"優惠折抵{data.補助}元", FontSize = DataCentre.Instance.BasicFont * 10, VerticalTextAlignment = TextAlignment.Start, TextColor = Color.White }
                    },0,3);
                }

                // The overlay and its label are added after every other child, so they draw on
                // top. Their row span comes from RowDefinitions.Count, so it also covers the
                // discount row when that row was added.
                if (data.Soldout) {
                    grid.Children.Add(new ContentView { Padding = new Thickness(
                        DataCentre.Instance.GetStaticResourceSize("spaceSizeSmallX0Point2"),
                        DataCentre.Instance.GetStaticResourceSize("spaceSizeMicroX0Point4")),
                        Content = new Toolbox.Controls.ExtButton { BackgroundColor=Color.Black,Opacity=0.4,BorderRadius=8,CornerRadius=8}
                    },0, grid.ColumnDefinitions.Count+1,0,grid.RowDefinitions.Count);

                    grid.Children.Add(new Label { HorizontalOptions = LayoutOptions.Center, Text = "已完售", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeLarge")*1.5,TextColor=Color.White,FontAttributes=FontAttributes.Bold,BackgroundColor=Color.Transparent,VerticalOptions=LayoutOptions.Center,Rotation=-15 }
                        ,0, grid.ColumnDefinitions.Count+1,0,grid.RowDefinitions.Count);
                }
                else {
                    // Only trips that are not sold out get a tap handler. Subscribers receive null
                    // EventArgs.
                    grid.GestureRecognizers.Add(new TapGestureRecognizer((sender) => OnSelected(null)));
                }
                Content = grid;

                // IsHide fades the card to near-invisible instead of removing it. The card still
                // takes its space in the layout, and it keeps its tap handler when not sold out.
                if (data.IsHide)
                    grid.Opacity = 0.01;
            });
        }

    }
}
