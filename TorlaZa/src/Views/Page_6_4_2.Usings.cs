using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Mvvm;
using Prism.Commands;
using Prism.Navigation;
using Prism.Events;
using TorlaZa.Models;
using TorlaZa.ViewModels;
using TorlaZa.Services;
using TorlaZa.Resources.Languages;
using Xamarin.Essentials;
using ZXing.Net.Mobile.Forms;
using Rg.Plugins.Popup.Services;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Util.Helpers;
using Plugin.Settings;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_6_4_2 : PageBase
    {
    }
}
