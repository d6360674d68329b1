using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaZa.Api;
using Acr.UserDialogs;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_6_4_2 : PageBase
    {
    }
}
