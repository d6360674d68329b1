/*
 * Code-behind for a Xamarin.Forms page derived from PageBase, whose constructor loads its compiled
 * XAML layout.
 */
using System;
using Prism.AppModel;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_Introduction : PageBase
    {
        public Page_Introduction()
        {
            // Any exception raised while loading the XAML is caught and discarded, so the
            // constructor still returns.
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
