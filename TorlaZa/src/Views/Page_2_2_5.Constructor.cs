using Prism.Navigation;
using System.Runtime.CompilerServices;
using TorlaZa.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_2_2_5 : PageBase
    {
        public Page_2_2_5()
        {
            // Builds the layout from XAML; scrBase stays null until this runs.
            InitializeComponent();
        }
    }
}
