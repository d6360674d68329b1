using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Prism.Navigation;

#if false // namespaces this app does not have
using Utility.DataModels;
#endif
using Utility.Toolbox.Extensions;

using TorlaZa.ViewModels;

namespace TorlaZa.Views
{
    /// <summary>
    /// 發票設定
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_2_5_1 : PageBase
    {
        /// <summary>
        /// 建構子
        /// </summary>
        public Page_2_5_1()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 發票切換
        /// </summary>
        void Tab_Clicked(object sender, EventArgs e)
        {
            // A tap does nothing unless the page's BindingContext is the view model.
            if (sender is View View && View.BindingContext is string InvoiceTypeString && BindingContext is Page_2_5_1_ViewModel page_2_5_1_ViewModel)
            {
                // Each tab button's BindingContext holds its index as a string, "0" to "2";
                // InvoiceType then sets the tab styling and which of View_2_5_1 to View_2_5_3
                // shows.
                page_2_5_1_ViewModel.InvoiceType = InvoiceTypeString.GetInt();
            }
        }
    }
}
