using FFImageLoading.Forms;
using System.IO.Compression;
#if false // namespaces this app does not have
using TorlaZa.Models.Payment;
using TorlaZa.Models.Repository;
using TorlaZa.Models.Service;
#endif
using TorlaZa.ViewModels;
#if false // namespaces this app does not have
using TorlaZa.ViewModels.CommonMessageEntity;
using TorlaZa.Views.Dialogs.SystemMessageEntity;
#endif
using Toolbox.Controls;
#if false // namespaces this app does not have
using Toolbox.Ulits;
#endif
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in Page_6_1_3.TicketCards.cs
	[XamlCompilation(XamlCompilationOptions.Compile)]
#endif
	public partial class Page_6_1_3 : PageBase
	{
		private DataTemplate CreateIndicatorTemplate()
		{
			return new DataTemplate(() =>
			{
				var sizeConverter = (IValueConverter)GetStaticResource("ConvertSize");

				var indicator = new IndicatorTintDot();
				// Every dot tracks the list's selected index.
				indicator.SetBinding(IndicatorTintDot.PositionProperty,
					new Binding("SelectedIndex", source: cfaView));
				indicator.SetBinding(VisualElement.HeightRequestProperty,
					new Binding("BindingContext.BasicSpace", converter: sizeConverter, converterParameter: "10", source: this));
				indicator.SetBinding(VisualElement.WidthRequestProperty,
					new Binding("BindingContext.BasicSpace", converter: sizeConverter, converterParameter: "10", source: this));
				indicator.SetBinding(Button.BorderWidthProperty,
					new Binding("BindingContext.BasicSpace", converter: sizeConverter, converterParameter: "0.5", source: this));
				indicator.SetValue(Button.BorderColorProperty, Color.Silver);
				indicator.TintCurrentColor = (Color)GetStaticResource("colorMain");
				indicator.SetValue(IndicatorTintDot.TintDefaultColorProperty, Color.White);

				return new ViewCell { View = indicator };
			});
		}

		private object GetStaticResource(string key)
		{
			// Page resources take precedence; otherwise the application dictionary is used, whose
			// indexer throws if the key is absent there too.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}
	}
}
