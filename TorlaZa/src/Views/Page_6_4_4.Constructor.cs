//
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Common;
using ZXing.Mobile;
using Toolbox.Controls;
using Toolbox.Models;
using Toolbox.Services;
using Toolbox.SharedModels;
//
using TorlaZa.Events;
using TorlaZa.Services;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_6_4_4 : PageBase
    {
        public Page_6_4_4()
        {
            // Builds the page from its XAML; contentQrcode and the other named elements exist only
            // after this call.
            InitializeComponent();
        }
    }
}
