using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_3_3_3 : PageBase
    {
        public Page_3_3_3()
        {
            // If building the layout throws, the error is dropped and the page still opens.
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
