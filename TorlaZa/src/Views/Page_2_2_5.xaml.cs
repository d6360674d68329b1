/*
 * Code-behind for a XAML page whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_2_2_5 : PageBase
    {

        public Page_2_2_5()
        {
            // Builds the XAML-declared elements; they are unusable before this runs.
            InitializeComponent();
        }
    }
}
