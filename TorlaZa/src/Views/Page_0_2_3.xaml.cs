/*
 * A Xamarin.Forms page derived from PageBase whose constructor loads its XAML-declared layout.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_0_2_3 : PageBase
    {
        public Page_0_2_3()
        {
            try
            {
                // Builds the controls declared in this page's XAML, compiled at build time per the
                // XamlCompilation attribute.
                InitializeComponent();
            }
            catch (Exception ex)
            {
            }
        }
    }
}
