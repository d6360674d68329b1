using Prism.Common;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_2_5_2 : ContentView
    {
        public View_2_5_2()
        {
            // Builds the markup-declared fields; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
