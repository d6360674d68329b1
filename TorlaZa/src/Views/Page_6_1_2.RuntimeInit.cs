/*
 * Builds this page's controls by loading its XAML markup at runtime.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    public partial class Page_6_1_2 : PageBase
    {
        private void __InitComponentRuntime()
        {
            // The page type tells the loader which XAML to apply.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::TorlaZa.Views.Page_6_1_2));
        }
    }
}
