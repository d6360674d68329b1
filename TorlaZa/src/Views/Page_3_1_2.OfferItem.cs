using Utility;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using PanCardView;

namespace TorlaZa.Views
{
    public partial class Page_3_1_2 : PageBase
    {
        private DataTemplate CreateOfferItemTemplate()
        {
            // The factory runs once per cell, so each cell gets its own labels and image.
            return new DataTemplate(CreateOfferItemCell);
        }

        private ViewCell CreateOfferItemCell()
        {
            var stack = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };

            var titleLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black
            };
            // Both labels bind to the same BasicFont; only the parameter differs, so title and
            // body scale together.
            titleLabel.SetBinding(Label.FontSizeProperty, new Binding("BasicFont", converter: FindConverter("ConvertSize"), converterParameter: "20"));
            titleLabel.SetBinding(Label.TextProperty, new Binding("title"));
            // Visibility follows the text itself, so an entry with no title shows no empty title
            // line.
            titleLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("title", converter: FindConverter("stringToVisible")));
            stack.Children.Add(titleLabel);

            var contentLabel = new Label
            {
                TextColor = Color.Gray
            };
            contentLabel.SetBinding(Label.FontSizeProperty, new Binding("BasicFont", converter: FindConverter("ConvertSize"), converterParameter: "16"));
            contentLabel.SetBinding(Label.TextProperty, new Binding("content"));
            contentLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("content", converter: FindConverter("stringToVisible")));
            stack.Children.Add(contentLabel);

            var image = new Image
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            // The height comes from each item, and AspectFit keeps the picture's proportions
            // within it.
            image.SetBinding(VisualElement.HeightRequestProperty, new Binding("DynamicHeight"));
            image.SetBinding(Image.SourceProperty, new Binding("image", converter: FindConverter("convertWebImageSource")));
            stack.Children.Add(image);

            return new ViewCell
            {
                View = stack
            };
        }

#if false // FindConverter is Page_3_1_2.BannerImage.cs's
        /// <summary>
        /// Looks in the page's own resources first, so a page-level converter overrides an
        /// application-level one with the same key. Returns null when the key is missing or the
        /// value is not an IValueConverter; such a binding then passes the value through
        /// unconverted.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }
#endif
    }
}
