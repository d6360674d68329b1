using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaZa.Interfaces;
using TorlaZa.Class;
using TorlaZa.Template;

using AiForms.Layouts;
using FFImageLoading.Forms;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_2_0_0 : PageBase
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public Page_2_0_0()
        {
            // Builds the compiled XAML layout; named elements stay null until this call returns.
            this.InitializeComponent();
        }
    }
}
