using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_6_5_1 : PageBase
    {
        public Page_6_5_1()
        {
            // Must run first, because named XAML elements stay null until it does.
            InitializeComponent();
        }
    }
}
