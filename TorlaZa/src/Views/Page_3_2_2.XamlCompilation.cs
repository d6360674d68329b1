using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.GoogleMaps;
using DLToolkit.Forms.Controls;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
#if false // namespaces this app does not have
using TorlaZa.Forms;
using TorlaZa.Helper;
#endif
using TorlaZa.Models;
using PanCardView;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Prism.Navigation;

namespace TorlaZa.Views
{
#if false // set once, in Page_3_2_2.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_3_2_2 : PageBase
    {
    }
}
