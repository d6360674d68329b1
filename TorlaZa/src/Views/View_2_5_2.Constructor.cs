using Prism.Common;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in View_2_5_2.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class View_2_5_2 : ContentView
    {
#if false // the constructor is View_2_5_2.xaml.cs's
        public View_2_5_2()
        {
            // Builds the markup-declared fields; named elements stay null until this runs.
            InitializeComponent();
        }
#endif
    }
}
