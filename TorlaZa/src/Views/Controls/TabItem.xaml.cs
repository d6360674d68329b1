/*
 * A ContentView whose content is defined in its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabItem : ContentView
    {
        public TabItem()
        {
            // Loads the XAML-defined content into this view.
            InitializeComponent();
        }
    }
}
