/*
 * Builds the item template for the banner's indicator dots. Each dot tracks the banner list's
 * Position, takes its height, width and border width from the view model's BasicSpace through the
 * ConvertSize converter, and takes its colors from resources. Resource lookups try the page's
 * dictionary before the application's.
 */
namespace TorlaZa.Views
{
   using Toolbox.Controls;
   using Xamarin.Forms;

   public partial class Page_2_0_0 : PageBase
   {
      private DataTemplate CreateIndicatorDotTemplate()
      {
         // The factory runs once for each created dot, so every dot gets its own bindings.
         return new DataTemplate(() =>
         {
            var dot = new IndicatorTintDot();
            dot.SetBinding(IndicatorTintDot.PositionProperty, new Binding("Position", source: cfaBannerList));
            // Height and width use the same converter parameter, which keeps the dot square.
            dot.SetBinding(VisualElement.HeightRequestProperty, new Binding("BindingContext.BasicSpace", converter: (IValueConverter)FindStaticResource("ConvertSize"), converterParameter: "10", source: this));
            dot.SetBinding(VisualElement.WidthRequestProperty, new Binding("BindingContext.BasicSpace", converter: (IValueConverter)FindStaticResource("ConvertSize"), converterParameter: "10", source: this));
            dot.SetBinding(Button.BorderWidthProperty, new Binding("BindingContext.BasicSpace", converter: (IValueConverter)FindStaticResource("ConvertSize"), converterParameter: "0.5", source: this));
            dot.SetValue(Button.BorderColorProperty, Color.Silver);
            dot.TintCurrentColor = (Color)FindStaticResource("colorMain");
            dot.SetValue(IndicatorTintDot.TintDefaultColorProperty, Color.White);
            return new ViewCell { View = dot };
         });
      }

      private object FindStaticResource(string key)
      {
         object value;
         if (Resources != null && Resources.TryGetValue(key, out value))
            return value;
         // If the key is in neither dictionary, this indexer throws.
         return Application.Current.Resources[key];
      }
   }
}
