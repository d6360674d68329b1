using Toolbox;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AiForms.Layouts;


using Prism.Commands;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_6_1_3 : PageBase
    {
        
    }

}
