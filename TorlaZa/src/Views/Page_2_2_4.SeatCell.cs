using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaZa.ViewModels;
using Acr.UserDialogs;
#if false // namespaces this app does not have
using TorlaZa.ResponseJsonObj;
using TorlaZa.Helpers;
using TorlaZa.RequestJsonObj;
#endif

namespace TorlaZa.Views
{
#if false // set once, in Page_2_2_4.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_2_2_4 : PageBase
    {
#if false // the constructor is Page_2_2_4.xaml.cs's
        public Page_2_2_4()
        {
            InitializeComponent();
        }
#endif

        /// <summary>
        /// Each read builds a new template, and both templates produce identical cells.
        /// </summary>
        public DataTemplate FirstSeatTemplate => new DataTemplate(CreateSeatCell);

        public DataTemplate SecondSeatTemplate => new DataTemplate(CreateSeatCell);

        private ViewCell CreateSeatCell()
        {
            var seat = new Page_2_1_4_SeatViewObj();
            seat.SetBinding(Page_2_1_4_SeatViewObj.BackColorProperty, "BackGround");
            seat.SetBinding(Page_2_1_4_SeatViewObj.SeatNoProperty, "seatNo");
            // The resource must hold a boxed double, or this cast throws.
            seat.HeightRequest = (double)FindStaticResource("spaceSizeMediumX1Point5");
            seat.WidthRequest = (double)FindStaticResource("spaceSizeMediumX1Point5");
            seat.Selected += Page_2_1_4_SeatViewObj_Selected;
            return new ViewCell { View = seat };
        }

        /// <summary>
        /// Page resources take precedence, then application resources, whose indexer throws if the
        /// key is missing there too.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
