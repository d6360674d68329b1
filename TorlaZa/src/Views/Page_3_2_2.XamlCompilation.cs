using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.GoogleMaps;
using DLToolkit.Forms.Controls;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using TorlaZa.Forms;
using TorlaZa.Helper;
using TorlaZa.Models;
using PanCardView;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Prism.Navigation;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_3_2_2 : PageBase
    {
    }
}
