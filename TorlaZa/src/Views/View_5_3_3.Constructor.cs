using Toolbox.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_5_3_3 : ContentView
    {
        public View_5_3_3()
        {
            // Builds the XAML layout; every displayed value arrives through bindings.
            InitializeComponent();
        }
    }
}
