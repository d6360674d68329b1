using Toolbox;
using Toolbox.Extensions;

using TorlaZa.Lang;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AiForms.Layouts;


using Prism.Commands;
using TorlaZa.Behaviors;
using TorlaZa.Model;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_6_1_3 : PageBase
    {
        
    }

}
