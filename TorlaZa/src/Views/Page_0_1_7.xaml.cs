/*
 * XAML-compiled PageBase page whose constructor only loads its markup.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_0_1_7 : PageBase
    {
        public Page_0_1_7()
        {
            // Any load exception is caught, so construction still completes.
            try
            {
                InitializeComponent();
            }
            catch(Exception e)
            {
            }
        }
    }
}
