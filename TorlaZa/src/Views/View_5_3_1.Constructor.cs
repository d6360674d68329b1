using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TorlaZa.ViewModels;
using TorlaZa.ViewModels.Member;
using Xamarin.Essentials;
using Xamarin.Forms.GoogleMaps;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_5_3_1 : ContentView
    {
        public View_5_3_1()
        {
            // Builds the layout from the markup; named elements stay null until then.
            InitializeComponent();
        }
    }
}
