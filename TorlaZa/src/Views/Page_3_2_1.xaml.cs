/*
 * A Xamarin.Forms page with compiled XAML whose constructor builds its markup.
 */
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_3_2_1 : PageBase
    {
        #region Constructor
        public Page_3_2_1()
        {
            try
            {
                InitializeComponent();
            }
            catch (System.Exception e)
            {
                // A markup load failure is only written to debug output, so construction still
                // succeeds, possibly leaving the page incomplete.
                Debug.WriteLine(e.ToString());
            }
        }
        #endregion
    }
}
