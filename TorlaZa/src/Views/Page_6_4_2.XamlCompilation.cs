using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#if false // namespaces this app does not have
using TorlaZa.Api;
#endif
using Acr.UserDialogs;

namespace TorlaZa.Views
{
#if false // set once, in Page_6_4_2.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_6_4_2 : PageBase
    {
    }
}
