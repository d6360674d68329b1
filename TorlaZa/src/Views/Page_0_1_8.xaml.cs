/*
 * Xamarin.Forms page, based on PageBase, that loads its compiled XAML in the constructor.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_0_1_8 : PageBase
    {
        public Page_0_1_8()
        {
            // Exceptions from InitializeComponent are caught and discarded, so construction still
            // completes.
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
