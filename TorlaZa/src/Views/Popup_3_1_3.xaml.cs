/*
 * Popup page whose close handler animates the topmost popup off the stack, reached through the
 * app's main page when that page is a NavigationPage.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;


namespace TorlaZa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Popup_3_1_3 : Rg.Plugins.Popup.Pages.PopupPage
	{
		public event EventHandler AddShoppingCartEvent;

		public Popup_3_1_3()
		{
			try
			{
				InitializeComponent();
			}
			catch (Exception)
			{

			}
		}

		private async void CloseClick(object sender, EventArgs e)
		{
			var page = Application.Current.MainPage as NavigationPage;
			// When the main page is not a NavigationPage, the cast gives null and the click does
			// nothing.
			if (page != null)
			{
				await page.Navigation.PopPopupAsync(true);
			}
		}
	}
}
