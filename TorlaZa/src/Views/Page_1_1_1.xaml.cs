using System;
using Xamarin.Forms;

namespace TorlaZa.Views
{
	public partial class Page_1_1_1 : PageBase
	{
		public int ProductIndex { get; set; } = 0;

		public Page_1_1_1()
		{
			// Any exception thrown during setup, including one from InitializeComponent, is caught
			// and ignored, so later template assignments are skipped.
			try
			{ InitializeComponent();

				InitializeBannerTemplate();
				stkBannerIndicator.ItemTemplate = IndicatorTemplate;
				stkFavorite.ItemTemplate = CreateTransportItemTemplate();
				stkActivity.ItemTemplate = new DataTemplate(LoadActivityCell);

				this.Appearing += (s, e) =>
				{
				};
			}
			catch (Exception)
			{
			}
		}

		private void ProductTabs_Tapped(object sender, EventArgs e)
		{
			try
			{
				// The tapped view's BindingContext supplies the product. A tap does nothing unless
				// that is a ProductObject, the page's BindingContext is a Page_1_1_1_ViewModel,
				// and ProductCommand.CanExecute accepts the item.
				var dialog = sender as View;
				if (dialog != null)
				{
					var item = dialog.BindingContext as ViewModels.ProductObject;
					if (item!=null)
					{
						if (BindingContext is ViewModels.Page_1_1_1_ViewModel viewModel)
							if (viewModel.ProductCommand.CanExecute(item))
								viewModel.ProductCommand.Execute(item);

					}
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
