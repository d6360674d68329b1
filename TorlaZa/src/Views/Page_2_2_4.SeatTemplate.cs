using Utility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
	#if false // one [XamlCompilation] per class: Page_2_2_4.xaml.cs
	[XamlCompilation(XamlCompilationOptions.Compile)]
	#endif
	public partial class Page_2_2_4 : PageBase
    {
        private DataTemplate CreateSeatTemplate()
        {
            // The factory runs once per created cell, so each seat view is built and subscribed
            // separately.
            return new DataTemplate(() =>
            {
                var seatView = new Page_2_1_4_SeatViewObj();
                seatView.SetBinding(Page_2_1_4_SeatViewObj.BackColorProperty, "BackGround");
                seatView.SetBinding(Page_2_1_4_SeatViewObj.SeatNoProperty, "seatNo");
                seatView.HeightRequest = GetSizeResource("spaceSizeMediumX1Point5");
                seatView.WidthRequest = GetSizeResource("spaceSizeMediumX1Point5");
                seatView.Selected += Page_2_1_4_SeatViewObj_Selected;

                var cell = new ViewCell();
                cell.View = seatView;
                return cell;
            });
        }

        /// <summary>
        /// Page resources override application ones. The unboxing cast requires a stored double, so
        /// a resource stored as another number type throws.
        /// </summary>
        private double GetSizeResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return (double)value;
            // Throws when neither dictionary has the key.
            return (double)Application.Current.Resources[key];
        }
    }
}
