using System;
using Xamarin.Auth;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#if false // namespaces this app does not have
using TorlaZa.Metadatas;
#endif
using TorlaZa.ViewModels;

namespace TorlaZa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Page_OAuth
	{
		public Page_OAuth()
		{
			InitializeComponent();
		}

		void WebView_Navigated(System.Object sender, Xamarin.Forms.WebNavigatedEventArgs e)
		{
			// Navigations before this view model is bound are ignored.
			var thisBindingContext = BindingContext as Page_OAuth_ViewModel;
			if(thisBindingContext == null)
			{
				return;
			}
			var thisRedirectUri = thisBindingContext.RedirectUri;
			// Prefix match lets the redirect address carry its query string; other pages in the
			// login flow are ignored.
			if(string.IsNullOrEmpty(e.Url) || string.IsNullOrEmpty(thisRedirectUri) || e.Url.StartsWith(thisRedirectUri) == false)
			{
				return;
			}
			thisBindingContext.OnRedirected(e.Url);
		}
	}
}
