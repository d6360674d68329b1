using Toolbox.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_1_1_1 : PageBase
    {
#if false // repeats the constructor in Page_1_1_1.xaml.cs
        public Page_1_1_1()
        {
            InitializeComponent();
        }
#endif

        /// <summary>
        /// A new template and a new dot instance are built on every read of this property, so each
        /// indicator gets its own bindings rather than sharing one dot.
        /// </summary>
        private DataTemplate IndicatorTemplate => new DataTemplate(() =>
        {
            var sizeConverter = (IValueConverter)FindStaticResource("ConvertSize");

            var dot = new IndicatorTintDot
            {
                BorderColor = Color.Silver,
                TintCurrentColor = (Color)FindStaticResource("colorMain")
            };
            dot.SetValue(IndicatorTintDot.TintDefaultColorProperty, Color.White);

            // The dot follows the carousel's Position, so the current dot moves as the banner is
            // swiped.
            dot.SetBinding(IndicatorTintDot.PositionProperty,
                new Binding("Position", source: cfaBannerList));
            dot.SetBinding(VisualElement.HeightRequestProperty,
                new Binding("BindingContext.BasicSpace", converter: sizeConverter, converterParameter: "10", source: this));
            dot.SetBinding(VisualElement.WidthRequestProperty,
                new Binding("BindingContext.BasicSpace", converter: sizeConverter, converterParameter: "10", source: this));
            // Border width uses parameter "0.5" against the same BasicSpace value as the "10" used
            // for size, so border and size scale together.
            dot.SetBinding(Button.BorderWidthProperty,
                new Binding("BindingContext.BasicSpace", converter: sizeConverter, converterParameter: "0.5", source: this));

            return new ViewCell { View = dot };
        });

        /// <summary>
        /// Page resources win over application resources; a key found in neither makes the indexer
        /// throw.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}
