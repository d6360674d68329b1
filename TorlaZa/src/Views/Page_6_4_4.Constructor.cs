//
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Common;
using ZXing.Mobile;
using Toolbox.Controls;
#if false // namespaces this app does not have
using Toolbox.Models;
using Toolbox.Services;
using Toolbox.SharedModels;
#endif
//
#if false // namespaces this app does not have
using TorlaZa.Events;
#endif
using TorlaZa.Services;

namespace TorlaZa.Views
{
#if false // set once, in Page_6_4_4.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_6_4_4 : PageBase
    {
#if false // the constructor is Page_6_4_4.xaml.cs's
        public Page_6_4_4()
        {
            // Builds the page from its XAML; contentQrcode and the other named elements exist only
            // after this call.
            InitializeComponent();
        }
#endif
    }
}
