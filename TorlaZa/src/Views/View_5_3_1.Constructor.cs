using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TorlaZa.ViewModels;
#if false // namespaces this app does not have
using TorlaZa.ViewModels.Member;
#endif
using Xamarin.Essentials;
using Xamarin.Forms.GoogleMaps;

namespace TorlaZa.Views
{
#if false // set once, in View_5_3_1.Layout.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class View_5_3_1 : ContentView
    {
#if false // the constructor is View_5_3_1.Layout.cs's
        public View_5_3_1()
        {
            // Builds the layout from the markup; named elements stay null until then.
            InitializeComponent();
        }
#endif
    }
}
