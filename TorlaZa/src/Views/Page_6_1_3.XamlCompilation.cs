using Toolbox;
#if false // namespaces this app does not have
using Toolbox.Extensions;
#endif

#if false // namespaces this app does not have
using TorlaZa.Lang;
#endif

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AiForms.Layouts;


using Prism.Commands;
#if false // namespaces this app does not have
using TorlaZa.Behaviors;
using TorlaZa.Model;
#endif

namespace TorlaZa.Views
{
#if false // set once, in Page_6_1_3.TicketCards.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_6_1_3 : PageBase
    {
        
    }

}
