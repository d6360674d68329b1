using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in Page_3_1_2.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_3_1_2 : PageBase {
#if false // the constructor is Page_3_1_2.xaml.cs's
        public Page_3_1_2 () {
            this.InitializeComponent ();
        }
#endif
        protected override void UpdateIndicators (int position) {
            
        }
#if false // FindConverter is Page_3_1_2.BannerImage.cs's

        /// <summary>
        /// Page-level resources take precedence over application-wide ones; the cast assumes the
        /// resource is an IValueConverter, and the Application.Current lookup throws if the key
        /// exists nowhere.
        /// </summary>
        private IValueConverter FindConverter (string key) {
            if (this.Resources != null && this.Resources.TryGetValue (key, out var value)) {
                return (IValueConverter)value;
            }
            return (IValueConverter)Application.Current.Resources[key];
        }
#endif

        /// <summary>
        /// Each cell is a three-row grid: title, body, then a one-unit separator row.
        /// </summary>
        private DataTemplate CreateItemTemplate () {
            return new DataTemplate (() => {
                var grid = new Grid ();
                grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
                // Fixed height of 1 keeps the separator row from growing to fit its label.
                grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1) });

                var titleLabel = new Label {
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Start,
                    TextColor = Color.Gray,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow (titleLabel, 0);
                // Font size is derived from the bound BasicFont via the ConvertSize converter; the
                // parameter "20" makes the title larger than the body's "16".
                titleLabel.SetBinding (Label.FontSizeProperty, new Binding ("BasicFont", converter: this.FindConverter ("ConvertSize"), converterParameter: "20"));
                titleLabel.SetBinding (Label.TextProperty, new Binding ("title"));
                grid.Children.Add (titleLabel);

                var contentLabel = new Label {
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    HorizontalTextAlignment = TextAlignment.Start,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow (contentLabel, 1);
                contentLabel.SetBinding (Label.FontSizeProperty, new Binding ("BasicFont", converter: this.FindConverter ("ConvertSize"), converterParameter: "16"));
                contentLabel.SetBinding (Label.TextProperty, new Binding ("content"));
                grid.Children.Add (contentLabel);

                // A plain Label with a grey background serves as the line; it has no text binding.
                var separator = new Label {
                    BackgroundColor = Color.Gray,
                    HeightRequest = 1,
                    HorizontalOptions = LayoutOptions.Fill
                };
                Grid.SetRow (separator, 2);
                grid.Children.Add (separator);

                return new ViewCell { View = grid };
            });
        }
    }
}
