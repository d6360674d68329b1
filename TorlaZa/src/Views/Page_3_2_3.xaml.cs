using System.Xml.Serialization;
using Toolbox;
using Toolbox.Models;
using TorlaZa.Models;
using Xamarin.Forms;
using Ixvinix.Control;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using FFImageLoading.Forms;
using TorlaZa.ViewModels;
using Toolbox.Controls;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_3_2_3 : PageBase
    {
        public Page_3_2_3()
        {
            // Builds the layout from the markup; named elements stay null until this call returns.
            InitializeComponent();
        }
    }
}
