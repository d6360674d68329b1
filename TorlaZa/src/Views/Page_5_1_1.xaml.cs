/*
 * Creates a page whose layout is loaded from compiled XAML at construction.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_5_1_1 : PageBase
    {
        public Page_5_1_1()
        {
            try
            {
                // Any exception here is discarded, so construction still completes.
                InitializeComponent();

            }
            catch (Exception)
            {
            }
        }
    }


}
