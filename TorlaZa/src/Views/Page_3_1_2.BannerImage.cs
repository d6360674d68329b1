using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TorlaZa.Views
{
#if false // set once, in Page_3_1_2.xaml.cs
	[XamlCompilation(XamlCompilationOptions.Compile)]
#endif
	public partial class Page_3_1_2 : PageBase
	{
#if false // the constructor is Page_3_1_2.xaml.cs's
		public Page_3_1_2 () {
			InitializeComponent ();
		}
#endif

		private DataTemplate CreateBannerImageTemplate () {
			return new DataTemplate (() => {
				var image = new Image {
					Aspect = Aspect.AspectFit,
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.Fill
				};
				// Path "." binds the whole item through the converter.
				image.SetBinding (Image.SourceProperty, new Binding (".", converter: FindConverter ("convertWebImageSource")));
				return image;
			});
		}

		private IValueConverter FindConverter (string key) {
			// Page resources win over application resources for the same key; a missing key or a
			// non-converter value returns null.
			if (Resources != null && Resources.TryGetValue (key, out var value))
				return value as IValueConverter;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue (key, out value))
				return value as IValueConverter;
			return null;
		}
	}
}
