using Plugin.Settings;
using Prism.Navigation;
using Xamarin.Forms.Xaml;
using AiForms.Layouts;
using Xamarin.Essentials;

namespace TorlaZa.Views
{
    [ XamlCompilation(XamlCompilationOptions.Compile) ]
    public partial class Page_1_1_1 : PageBase
    {
    }
}
