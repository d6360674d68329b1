using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#if false // namespaces this app does not have
using TorlaZa.Interfaces;
using TorlaZa.Class;
using TorlaZa.Template;
#endif

using AiForms.Layouts;
using FFImageLoading.Forms;

namespace TorlaZa.Views
{
#if false // set once, in Page_2_0_0.Layout.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_2_0_0 : PageBase
    {
#if false // the constructor is Page_2_0_0.ProductTabs.cs's
        /// <summary>
        /// 初始化
        /// </summary>
        public Page_2_0_0()
        {
            // Builds the compiled XAML layout; named elements stay null until this call returns.
            this.InitializeComponent();
        }
#endif
    }
}
