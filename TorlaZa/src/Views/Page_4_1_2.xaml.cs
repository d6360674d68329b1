/*
 * A page whose XAML is compiled at build time; its constructor only loads that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_4_1_2 : PageBase
    {
        public Page_4_1_2()
        {
            // Creates the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
