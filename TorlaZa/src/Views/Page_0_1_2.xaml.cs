/*
 * Code-behind for a compiled-XAML page derived from PageBase; its constructor loads the markup.
 */
using System;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_0_1_2 : PageBase
    {
        public Page_0_1_2()
        {
            // Any loading exception is discarded, so construction still completes.
            try
            {
                InitializeComponent();
            }
            catch (Exception)
            {
            }
        }
    }
}
