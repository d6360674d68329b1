using Prism.Navigation;
using System.Runtime.CompilerServices;
#if false // namespaces this app does not have
using TorlaZa.Helpers;
#endif
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in Page_2_2_5.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_2_2_5 : PageBase
    {
#if false // the constructor is Page_2_2_5.xaml.cs's
        public Page_2_2_5()
        {
            // Builds the layout from XAML; scrBase stays null until this runs.
            InitializeComponent();
        }
#endif
    }
}
