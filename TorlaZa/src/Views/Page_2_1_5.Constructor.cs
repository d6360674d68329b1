using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_2_1_5 : PageBase
    {
        public Page_2_1_5()
        {
            // Loads the markup; scrBase stays null until this has run.
            InitializeComponent();
        }
    }
}
