/*
 * Code-behind for a Xamarin.Forms page based on PageBase that only loads its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_4_2_2 : PageBase
    {
        public Page_4_2_2()
        {
            // Creates the controls declared in XAML; they cannot be used before this call.
            InitializeComponent();
        }
    }
}
