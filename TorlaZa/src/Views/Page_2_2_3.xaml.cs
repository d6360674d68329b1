/*
 * Xamarin.Forms page that builds its layout from compiled XAML when constructed.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_2_2_3 : PageBase
    {
        public Page_2_2_3()
        {
            try
            {
                // Exceptions while loading the layout are caught, so construction still completes.
                InitializeComponent();
            }
            catch(Exception ex)
            {
            }
        }
    }
}
