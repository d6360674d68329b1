using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in Page_6_5_1.Layout.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_6_5_1 : PageBase
    {
#if false // the constructor is Page_6_5_1.Layout.cs's
        public Page_6_5_1()
        {
            // Must run first, because named XAML elements stay null until it does.
            InitializeComponent();
        }
#endif
    }
}
