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
                // The banner, the product introduction and the spec rows are built in code.
                cfaBannerList.ItemTemplate = CreateBannerImageTemplate();
                lstProductInfo.ItemTemplate = CreateOfferItemTemplate();
                lstSpec.ItemTemplate = CreateItemTemplate();
            }
            catch (Exception)
            {
            }
        }
    }
}
