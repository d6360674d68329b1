/*
 * Builds the product item template: each item is a transparent Grid of fixed resource-defined
 * height wrapping an aspect-fit Image, whose source is bound to the item's "image" value through a
 * converter looked up in resources.
 */
using Xamarin.Forms;

namespace TorlaZa.Views
{
	public partial class Page_3_1_1
	{
        /// <summary>
        /// The getter builds a new DataTemplate on every read.
        /// </summary>
        private DataTemplate ProductItemTemplate => new DataTemplate(() =>
        {
            Grid space = new Grid()
            {
                HeightRequest = (double)FindStaticResource("spaceSizeLargeX8"),
                BackgroundColor = Color.Transparent
            };

            Image image = new Image()
            {
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            };
            image.SetBinding(Image.SourceProperty, new Binding("image", converter: FindStaticResource("convertWebImageSource") as IValueConverter));
            space.Children.Add(image);

            return space;
        });

        private object FindStaticResource(string key)
        {
            // Page-level resources win over application-level ones with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
