/*
 * Builds a collapsible card showing the details of one bus ticket. The outer grid stacks a top
 * background image, a title row with a toggle button, and a detail grid that starts hidden. The
 * constructor creates every child view, lays them out, and wires two handlers. One copies fields
 * from a Page_6_1_3_MyTicketData binding context into the detail labels and logo. The other flips
 * the IsExpand bindable property on each tap, and OnPropertyChanged turns that change into showing
 * or hiding the details. Every size is a multiple of BasicSpace or BasicFont read from the
 * DataCentre singleton, so the whole card scales with those two values.
 */
using System;
using Xamarin.Forms;

namespace TorlaZa.Views
{
    public class View_2_2_OriginalTicket : Grid
    {
        public View_2_2_OriginalTicket()
        {
            // The button starts rotated 90 degrees, which is the collapsed angle.
            // OnPropertyChanged switches it between 90 and 270, so this start value has to agree
            // with IsExpand's default of false.
            btnExpand = new Button
            {
                Image = "icon_header_back",
                HeightRequest = PRISALIN.Support.DataCentre.Instance.BasicSpace * 30,
                WidthRequest = PRISALIN.Support.DataCentre.Instance.BasicSpace * 30,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(PRISALIN.Support.DataCentre.Instance.BasicSpace * 15, 0),
                BackgroundColor = Color.Transparent,
                Rotation = 90
            };

            lblOrderID = new Label
            {
                Text = "訂單編號：",
                FontSize = PRISALIN.Support.DataCentre.Instance.BasicFont * 14,
                TextColor = Color.Silver,
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Start
            };

            lblStationName = new Label
            {
                Text = " -> ",
                FontSize = PRISALIN.Support.DataCentre.Instance.BasicFont * 24,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // These spans are only what shows before a ticket context arrives. The binding handler
            // replaces the whole FormattedText rather than editing these spans.
            lblTicketDate = new Label
            {
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                FormattedText = new FormattedString
                {
                    Spans = {
                          new Span
                            {
                                Text = "2020/02/24",
                                FontSize = PRISALIN.Support.DataCentre.Instance.BasicFont * 20,
                            },
                            new Span
                            {
                                Text = "  12:38",
                                FontSize = PRISALIN.Support.DataCentre.Instance.BasicFont * 22,
                                FontAttributes = FontAttributes.Bold,
                            },
                                 new Span
                            {
                                Text = "出發",
                                FontSize = PRISALIN.Support.DataCentre.Instance.BasicFont * 14,
                            }
                    }
                }
            };

            imgCompanyLogo = new Image
            {
                Source = "icon_member_others",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.AspectFit
            };

            lblCompanyName = new Label
            {
                Text = "",
                FontSize = PRISALIN.Support.DataCentre.Instance.BasicFont * 16,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };

            lblTicketNum = new Label
            {
                Text = "",
                FontSize = PRISALIN.Support.DataCentre.Instance.BasicFont * 13,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };

            lblSeatNo = new Label
            {
                Text = "",
                FontSize = PRISALIN.Support.DataCentre.Instance.BasicFont * 16,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };

            lblPrice = new Label
            {
                Text = "",
                FontSize = PRISALIN.Support.DataCentre.Instance.BasicFont * 16,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };

            // Starts hidden to match IsExpand's default of false. Columns alternate a fixed icon
            // column of 25 BasicSpace with a star column, and the two star columns split the
            // remaining width. The six rows hold the separator line, order number, route, date,
            // and two icon/label rows. For example, with BasicSpace 1.0 the fixed row heights add
            // up to 1+20+35+30+30+30 = 146.
            gridDetail = new Grid
            {
                IsVisible = false,
                Margin = new Thickness(PRISALIN.Support.DataCentre.Instance.BasicSpace * 15, PRISALIN.Support.DataCentre.Instance.BasicSpace * 15),
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                   new ColumnDefinition { Width = new GridLength(PRISALIN.Support.DataCentre.Instance.BasicSpace * 25, GridUnitType.Absolute)},
                   new ColumnDefinition {  },
                   new ColumnDefinition { Width = new GridLength(PRISALIN.Support.DataCentre.Instance.BasicSpace * 25, GridUnitType.Absolute)},
                   new ColumnDefinition {  }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                   new RowDefinition { Height = new GridLength(PRISALIN.Support.DataCentre.Instance.BasicSpace * 1, GridUnitType.Absolute)},
                   new RowDefinition { Height = new GridLength(PRISALIN.Support.DataCentre.Instance.BasicSpace * 20, GridUnitType.Absolute)},
                   new RowDefinition { Height = new GridLength(PRISALIN.Support.DataCentre.Instance.BasicSpace * 35,  GridUnitType.Absolute)},
                   new RowDefinition { Height = new GridLength(PRISALIN.Support.DataCentre.Instance.BasicSpace * 30, GridUnitType.Absolute)},
                   new RowDefinition { Height = new GridLength(PRISALIN.Support.DataCentre.Instance.BasicSpace * 30, GridUnitType.Absolute) },
                   new RowDefinition { Height = new GridLength(PRISALIN.Support.DataCentre.Instance.BasicSpace * 30, GridUnitType.Absolute) }
                },
                VerticalOptions = LayoutOptions.Center
            };


            // Padding is horizontal only. VerticalOptions End sets this card's vertical placement
            // within its parent.
            Padding = new Thickness(PRISALIN.Support.DataCentre.Instance.BasicSpace * 15, 0, PRISALIN.Support.DataCentre.Instance.BasicSpace * 15, 0);
            RowSpacing = 0;
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.End;

            // Row 0 holds the top background image and row 2 holds gridDetail, and both Auto rows
            // take their height from their content. Row 1 is the fixed 30-BasicSpace title bar.
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition{ Height = new GridLength(1,GridUnitType.Auto)},
                new RowDefinition{ Height = new GridLength(PRISALIN.Support.DataCentre.Instance.BasicSpace * 30, GridUnitType.Absolute)},
                new RowDefinition{ Height = new GridLength(1,GridUnitType.Auto)},
            };

            // Runs whenever the binding context is replaced. Only a Page_6_1_3_MyTicketData
            // context fills the views, so any other value, including null, leaves the previous
            // texts and logo unchanged.
            BindingContextChanged += (s, e) =>
            {
                if (BindingContext is TorlaZa.ViewModels.Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData data)
                {
                    // The order number is written only when DataObject is an ITB_O_0501R_Data.
                    // Otherwise lblOrderID keeps its earlier text, which may be the prefix alone
                    // or a number set by a previous context.
                    if (data.DataObject is Models.ITB_O_0501R_Data obj)
                    {
                        lblOrderID.Text = $"訂單編號：{obj.saleRecNo}";
                    }
                    lblStationName.Text = data.StartEndPoint;
                    // The spans are rebuilt each time. When isDay is true the time span is empty,
                    // leaving the date, a single space span, and the final span.
                    lblTicketDate.FormattedText = new FormattedString
                    {
                        Spans = {
                          new Span
                            {
                                Text =  data.StartDate,
                                FontSize = PRISALIN.Support.DataCentre.Instance.BasicFont * 20,
                            },
                            new Span{ Text = " "},
                            new Span
                            {
                                Text = data.isDay? "" : data.StartTime,
                                FontSize = PRISALIN.Support.DataCentre.Instance.BasicFont * 22,
                                FontAttributes = FontAttributes.Bold,
                            },
                                 new Span
                            {
                                Text = "出發",
                                FontSize = PRISALIN.Support.DataCentre.Instance.BasicFont * 14,
                            }
                    }
                    };

                    imgCompanyLogo.Source = data.BusIcon;
                    lblCompanyName.Text = data.BusName;
                    lblTicketNum.Text = data.TicketSN;
                    lblSeatNo.Text = data.SeatsInfo;
                    lblPrice.Text = data.TicketPrice;

                }

            };

            // This only toggles the property. The visible change happens in OnPropertyChanged, so
            // a binding that sets IsExpand gives the same result as a tap.
            btnExpand.Clicked += (s, e) => { IsExpand = !IsExpand; };

            // Children.Add(view, left, right, top, bottom) treats right and bottom as exclusive,
            // so 0,4,0,1 covers all four columns of row 0. The silver label, 1 BasicSpace high,
            // acts as a separator line.
            gridDetail.Children.Add(new Label { BackgroundColor = Color.Silver, HeightRequest = PRISALIN.Support.DataCentre.Instance.BasicSpace * 1, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start }, 0, 4, 0, 1);
            gridDetail.Children.Add(lblOrderID, 0, 4, 1, 2);
            gridDetail.Children.Add(lblStationName, 0, 4, 2, 3);
            gridDetail.Children.Add(lblTicketDate, 0, 4, 3, 4);
            // Rows 4 and 5 pair the fixed icon columns 0 and 2 with the star label columns 1 and 3
            // to their right.
            gridDetail.Children.Add(imgCompanyLogo, 0, 1, 4, 5);
            gridDetail.Children.Add(lblCompanyName, 1, 2, 4, 5);
            gridDetail.Children.Add(new Image
            {
                Source = "icon_bus_ticket_no",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.AspectFit
            }, 2, 3, 4, 5);
            gridDetail.Children.Add(lblTicketNum, 3, 4, 4, 5);
            gridDetail.Children.Add(new Image
            {
                Source = "icon_bus_sit",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.AspectFit
            }, 0, 1, 5, 6);
            gridDetail.Children.Add(lblSeatNo, 1, 2, 5, 6);
            gridDetail.Children.Add(new Image
            {
                Source = "icon_bus_money",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.AspectFit
            }, 2, 3, 5, 6);
            gridDetail.Children.Add(lblPrice, 3, 4, 5, 6);

            // Placed in column 0, row 0, the Auto row, so this image's own size decides the height
            // of the top strip.
            this.Children.Add(new Image
            {
                Source = "bg_main_top",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.Fill
            }, 0, 0);

            // Spans rows 1 and 2, so the middle background sits behind both the title bar and the
            // detail grid. It is added before them, so they draw on top of it.
            this.Children.Add(new Image
            {
                Source = "bg_main_middle",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.Fill
            }, 0, 1, 1, 3);

            // Shares row 1 with btnExpand. The label is Start-aligned and the button End-aligned,
            // so they sit at opposite ends of the same bar.
            this.Children.Add(new Label
            {
                Text = "原車票資訊",
                FontSize = PRISALIN.Support.DataCentre.Instance.BasicFont * 18,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(PRISALIN.Support.DataCentre.Instance.BasicSpace * 30, 0)
            }, 0, 1, 1, 2);

            this.Children.Add(btnExpand, 0, 1, 1, 2);
            this.Children.Add(gridDetail, 0, 1, 2, 3);
        }

        /// <summary>
        /// The default of false agrees with the hidden gridDetail and the 90-degree button. TwoWay
        /// as the default binding mode means a tap that flips IsExpand is written back to a bound
        /// source.
        /// </summary>
        public static readonly BindableProperty IsExpandProperty = BindableProperty.Create(nameof(IsExpand), typeof(bool), typeof(View_2_2_OriginalTicket), false, BindingMode.TwoWay);
        public bool IsExpand
        {
            set
            {
                SetValue(IsExpandProperty, value);
            }
            get
            {
                return (bool)GetValue(IsExpandProperty);
            }
        }

        /// <summary>
        /// Called for every property change on this grid, so the name check keeps only IsExpand
        /// changes. The UI update is posted to the main thread and runs later, reading IsExpand at
        /// that time. Rapid toggles therefore each apply whatever the latest value is.
        /// </summary>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            try
            {
                if (propertyName == IsExpandProperty.PropertyName)
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() => 
                    {
                        gridDetail.IsVisible = IsExpand;
                        // 270 is the expanded angle and 90 the collapsed one, matching the start
                        // rotation set in the constructor.
                        btnExpand.Rotation = IsExpand ? 270 : 90;
                    });
                }
            }
            catch (Exception)
            {

            }
        }

        double BasicSpace => PRISALIN.Support.DataCentre.Instance.BasicSpace;
        double BasicFont => PRISALIN.Support.DataCentre.Instance.BasicFont;

        /// <summary>
        /// Each of these is created once in the constructor and reused afterwards. The binding
        /// handler writes into the labels and logo, and OnPropertyChanged changes btnExpand and
        /// gridDetail.
        /// </summary>
        Button btnExpand;
        Label lblOrderID, lblStationName, lblTicketDate;
        Image imgCompanyLogo;
        Label lblCompanyName;
        Label lblTicketNum, lblSeatNo, lblPrice;
        Grid gridDetail;
    }
}
