using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_3_1_2 : PageBase
	{
		public Page_3_1_2 ()
		{
            // Layout-building exceptions are swallowed here, so the page still gets created.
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
