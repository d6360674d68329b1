/*
 * Code-behind for a compiled XAML page whose constructor loads the markup, then sets the product
 * list's item template from a loader given this page.
 */
using Prism.Navigation;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_3_1_6 : PageBase
    {
        public Page_3_1_6()
        {
            try
            {
                // Must run first, since it creates lstProduct.
                this.InitializeComponent();
                // Each cart line is a card built in code.
                lstProduct.ItemTemplate = new DataTemplate(new ProductTemplateLoader { parentValues = new object[] { this } }.LoadDataTemplate);
            }
            catch (Exception ex)
            {

            }
        }
    }
}
