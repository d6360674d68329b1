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
                // Each product of the order is a card built in code.
                lstProduct.ItemTemplate = new DataTemplate(new ProductCellTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
            }
            catch (Exception)
            {
            }
        }
    }
}
