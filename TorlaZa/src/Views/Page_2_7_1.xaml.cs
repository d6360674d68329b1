using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TorlaZa.ViewModels;

namespace TorlaZa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	#if false // the XAML's own path is set by XamlG
	[XamlFilePath("Views\\Order\\Page_2_7_1.xaml")]
	#endif
	public partial class Page_2_7_1 : PageBase
	{
		public Page_2_7_1()
		{
			try
			{
				InitializeComponent();
				cfaProductBannerList.ItemTemplate = CreateBannerItemTemplate();
				stkBannerIndicator.ItemTemplate = CreateBannerIndicatorTemplate();
				stkProductItems.ItemTemplate = new DataTemplate(new ProductTemplateLoader { root = this }.LoadDataTemplate);
				// Runs on every appearance, not only the first.
				Appearing +=  (s, e) => Animate();
			}
	        catch (Exception) { }
		}

		async void Animate()
		{
		    Page_OnAppearing(this, EventArgs.Empty);
		}
	    
		void ProductTabs_Tapped(object sender, EventArgs e)
	    {
	        try
	        {
	            View view = sender as View;
	            if (view != null)
			    {
	                // The product is the tapped tab's own BindingContext, not the page's.
	                ProductObject item = view.BindingContext as ProductObject;
	                if (item != null)
	                {
	                    Page_2_7_1_ViewModel viewModel = BindingContext as Page_2_7_1_ViewModel;
	                    // The command runs only when CanExecute accepts this product; otherwise
	                    // the tap does nothing.
	                    if (viewModel != null && viewModel.ProductCommand.CanExecute(item))
	                        viewModel.ProductCommand.Execute(item);
	                }
				}
			}
	        catch (Exception) { }
	    }
	}
}
