/*
 * Xamarin.Forms page with compiled XAML, deriving from PageBase; its constructor loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaZa.ViewModels;
using Prism.Navigation;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_7_1_2 : PageBase
    {
        public Page_7_1_2()
        {
            // Builds the XAML-declared elements, which must exist before any use.
            InitializeComponent();
        }
    }
}
