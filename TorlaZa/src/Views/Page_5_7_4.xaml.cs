/*
 * Code-behind for a compiled-XAML Xamarin.Forms page adding no logic beyond PageBase.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_5_7_4 : PageBase
    {
        public Page_5_7_4()
        {
            // Loads the controls declared in the page's XAML markup.
            InitializeComponent();
        }
    }
}
