using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.GoogleMaps;
using ZXing.QrCode.Internal;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_3_3_4 : PageBase
    {
        public Page_3_3_4()
        {
            // Builds the layout from compiled XAML; named controls stay null until then.
            InitializeComponent();
        }
    }
}
