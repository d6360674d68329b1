using System;
using Acr.UserDialogs;
#if false // namespaces this app does not have
using PRISALIN.Business;
using PRISALIN.Data;
using PRISALIN.Method.Update;
#endif
using PRISALIN.Support;
#if false // namespaces this app does not have
using PRISALIN.Support.Bus;
#endif
using Prism.Navigation;
#if false // namespaces this app does not have
using TorlaZa.Views.Popup;
#endif
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#if false // namespaces this app does not have
using Toolbox.Manager;
using Toolbox.Views;
using Toolbox.Method.JWT;
using Utility.Views;
#endif
using Xamarin.Auth;
#if false // namespaces this app does not have
using PRISALIN.Method;
using PRISALIN.Support.Driver.Response;
#endif
using Toolbox.Controls;
#if false // namespaces this app does not have
using PRISALIN.Support.Driver;
#endif
using AiForms.Layouts;
using FFImageLoading;
#if false // namespaces this app does not have
using Toolbox.Method.ObjectMove;
#endif

namespace TorlaZa.Views
{
    #if false // one [XamlCompilation] per class: Page_2_1_4.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
    #endif
    public partial class Page_2_1_4 : PageBase
    {
        private DataTemplate CreateSeatCellTemplate()
        {
            return new DataTemplate(() =>
            {
                // The factory runs once per realised cell, so each seat gets its own view and its
                // own Selected subscription.
                var seatView = new Page_2_1_4_SeatViewObj();
                // Binding paths are matched by exact, case-sensitive name on each seat item. A
                // mismatch fails silently and leaves the default value.
                seatView.SetBinding(Page_2_1_4_SeatViewObj.BackColorProperty, "BackGround");
                seatView.SetBinding(Page_2_1_4_SeatViewObj.SeatNoProperty, "seatNo");
                // Height and width come from the same resource, so every cell is square.
                seatView.HeightRequest = DataCentre.Instance.GetStaticResourceSize("spaceSizeMediumX1Point5");
                seatView.WidthRequest = DataCentre.Instance.GetStaticResourceSize("spaceSizeMediumX1Point5");
                seatView.Selected += Page_2_1_4_SeatViewObj_Selected;
                return new ViewCell { View = seatView };
            });
        }
    }

    public class Page_2_1_4_SeatViewObj : Grid
    {
        public static readonly BindableProperty SeatNoProperty = BindableProperty.Create(nameof(SeatNo), typeof(string), typeof(Page_2_1_3_TickPicker), "", BindingMode.TwoWay, propertyChanged: null);
        public static readonly BindableProperty BackColorProperty = BindableProperty.Create(nameof(BackColor), typeof(Color), typeof(Page_2_1_3_TickPicker), Color.Transparent, BindingMode.TwoWay, propertyChanged: null);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Page_2_1_3_TickPicker), defaultValue: DataCentre.Instance.GetStaticResourceSize("fontSizeMicro"), defaultBindingMode: BindingMode.TwoWay);
        public string SeatNo
        {
            get => (string)GetValue(SeatNoProperty);
            set => SetValue(SeatNoProperty, value);
        }
        public Color BackColor
        {
            get => (Color)GetValue(BackColorProperty);
            set => SetValue(BackColorProperty, value);
        }
        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }
        public event EventHandler Selected;

        private Label lblSeat = new Label()
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center,
            FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeMicro")
        };

        public Page_2_1_4_SeatViewObj()
        {
            GestureRecognizers.Add(new TapGestureRecognizer((arg) =>
            {
                // Exceptions thrown by Selected handlers are swallowed here, so a failing handler
                // leaves the tap with no visible effect.
                try
                {
                    OnSelected();
                }
                catch (Exception)
                {
                }
            }));

            // The label fills the only cell of the grid, so its background colours the whole seat.
            Children.Add(lblSeat, 0, 0);
        }

        public void OnSelected()
        {
            // The seat view is passed as sender, so one page handler can serve every seat.
            Selected?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// The label is updated only here. Unchanged defaults never reach it, so its own initial
        /// font size must match FontSizeProperty's default.
        /// </summary>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == BackColorProperty.PropertyName)
            {
                lblSeat.BackgroundColor = BackColor;
            }
            else if (propertyName == SeatNoProperty.PropertyName)
            {
                lblSeat.Text = SeatNo;
            }
            else if (propertyName == FontSizeProperty.PropertyName)
            {
                lblSeat.FontSize = FontSize;
            }
        }
    }
}
