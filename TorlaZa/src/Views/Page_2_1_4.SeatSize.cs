using Prism.AppModel;
using Prism.Common;
using Prism.Navigation;
#if false // namespaces this app does not have
using Toolbox.Commands;
using Toolbox.ViewModels;
#endif
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in Page_2_1_4.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_2_1_4 : PageBase
    {
        private const string SeatSizeResourceKey = "spaceSizeMediumX1Point5";

#if false // the seat template is Page_2_1_4.SeatView.cs's
        private DataTemplate CreateSeatCellTemplate()
        {
            // Runs once per created cell, so each seat view gets its own bindings and Selected
            // handler.
            return new DataTemplate(() =>
            {
                var seatView = new Page_2_1_4_SeatViewObj();
                seatView.SetBinding(Page_2_1_4_SeatViewObj.BackColorProperty, "BackGround");
                seatView.SetBinding(Page_2_1_4_SeatViewObj.SeatNoProperty, "seatNo");

                double seatSize = GetSeatSize();
                seatView.HeightRequest = seatSize;
                seatView.WidthRequest = seatSize;

                seatView.Selected += Page_2_1_4_SeatViewObj_Selected;

                return new ViewCell { View = seatView };
            });
        }
#endif

        private double GetSeatSize()
        {
            object value;
            // A page-level entry under this key overrides the app-wide seat size.
            if (Resources != null && Resources.TryGetValue(SeatSizeResourceKey, out value))
            {
                // Unboxing requires the resource to be stored as a double; an int would throw.
                return (double)value;
            }

            return (double)Application.Current.Resources[SeatSizeResourceKey];
        }
    }
}
