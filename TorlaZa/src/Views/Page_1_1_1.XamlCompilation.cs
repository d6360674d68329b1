using Plugin.Settings;
using Prism.Navigation;
using Xamarin.Forms.Xaml;
using AiForms.Layouts;
using Xamarin.Essentials;

namespace TorlaZa.Views
{
#if false // set once, in Page_1_1_1.BannerIndicator.cs
    [ XamlCompilation(XamlCompilationOptions.Compile) ]
#endif
    public partial class Page_1_1_1 : PageBase
    {
    }
}
