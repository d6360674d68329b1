/*
 * Builds a Xamarin.Forms page whose layout comes from its XAML markup, compiled at build time and
 * loaded once when the page is constructed.
 */
using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_7_1_1 : PageBase
    {
        public Page_7_1_1 ()
		{
             try
            {
                  // Creates the elements declared in the XAML; anything that reads those elements
                  // must run after this call.
                  InitializeComponent();
                
            }
            catch (System.Exception)
            {

             
            }
             
        }
    }
}
