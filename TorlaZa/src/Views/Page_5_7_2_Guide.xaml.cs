/*
 * Code-behind for a XAML page deriving from PageBase, with its markup compiled at build time.
 */
using TorlaZa.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_5_7_2_Guide : PageBase
    {
        public Page_5_7_2_Guide()
        {
            // Builds the elements declared in this page's XAML; named elements are null until it
            // runs.
            InitializeComponent();
        }
    }
}
