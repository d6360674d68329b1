using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.GoogleMaps;
using ZXing.QrCode.Internal;

namespace TorlaZa.Views
{
#if false // set once, in Page_3_3_4.Layout.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_3_3_4 : PageBase
    {
#if false // the constructor is Page_3_3_4.Layout.cs's
        public Page_3_3_4()
        {
            // Builds the layout from compiled XAML; named controls stay null until then.
            InitializeComponent();
        }
#endif
    }
}
