/*
 * Code-behind for a Xamarin.Forms page derived from PageBase that only loads its
 * build-time-compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_7_2_1 : PageBase
    {
        public Page_7_2_1()
        {
            // Creates the controls declared in the paired XAML, so named elements stay null until
            // this runs.
            InitializeComponent();
        }
    }
}
