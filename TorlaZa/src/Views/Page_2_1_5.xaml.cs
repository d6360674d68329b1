/*
 * Code-behind for a page derived from PageBase whose constructor only builds the XAML-defined
 * content.
 */
using FFImageLoading.Forms;
using Prism.Navigation;
using TorlaZa.Services;
using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_2_1_5 : PageBase
    {
        public Page_2_1_5()
        {
            // Builds the XAML-compiled layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
