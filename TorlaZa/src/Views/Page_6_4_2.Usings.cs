using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Mvvm;
using Prism.Commands;
using Prism.Navigation;
using Prism.Events;
using TorlaZa.Models;
using TorlaZa.ViewModels;
using TorlaZa.Services;
#if false // namespaces this app does not have
using TorlaZa.Resources.Languages;
#endif
using Xamarin.Essentials;
using ZXing.Net.Mobile.Forms;
using Rg.Plugins.Popup.Services;
using Acr.UserDialogs;
using Newtonsoft.Json;
#if false // namespaces this app does not have
using Util.Helpers;
#endif
using Plugin.Settings;

namespace TorlaZa.Views
{
#if false // set once, in Page_6_4_2.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_6_4_2 : PageBase
    {
    }
}
