using System.Xml.Serialization;
using Toolbox;
#if false // namespaces this app does not have
using Toolbox.Models;
#endif
using TorlaZa.Models;
using Xamarin.Forms;
#if false // namespaces this app does not have
using Ixvinix.Control;
#endif
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using FFImageLoading.Forms;
using TorlaZa.ViewModels;
using Toolbox.Controls;

namespace TorlaZa.Views
{
#if false // set once, in Page_3_2_3.Layout.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_3_2_3 : PageBase
    {
#if false // the constructor is Page_3_2_3.Layout.cs's
        public Page_3_2_3()
        {
            // Builds the layout from the markup; named elements stay null until this call returns.
            InitializeComponent();
        }
#endif
    }
}
