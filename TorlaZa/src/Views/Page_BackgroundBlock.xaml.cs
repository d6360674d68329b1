using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#if false // namespaces this app does not have
using TorlaZa.Utility;
#endif
using TorlaZa.ViewModels;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_BackgroundBlock : PageBase
    {
        public Page_BackgroundBlock()
        {
            // Opening artwork height follows BasicSpace, converted through ConvertSize with
            // parameter 540.
            InitializeComponent();
        }
    }
}
