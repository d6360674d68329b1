using Toolbox.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in View_5_3_3.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class View_5_3_3 : ContentView
    {
#if false // the constructor is View_5_3_3.xaml.cs's
        public View_5_3_3()
        {
            // Builds the XAML layout; every displayed value arrives through bindings.
            InitializeComponent();
        }
#endif
    }
}
