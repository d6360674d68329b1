using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in Page_2_1_5.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_2_1_5 : PageBase
    {
#if false // the constructor is Page_2_1_5.xaml.cs's
        public Page_2_1_5()
        {
            // Loads the markup; scrBase stays null until this has run.
            InitializeComponent();
        }
#endif
    }
}
