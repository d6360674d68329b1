using TorlaZa.ViewModels;
using Toolbox;
#if false // namespaces this app does not have
using Toolbox.Json;
#endif
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in Page_3_2_2.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_3_2_2 : PageBase
    {
        private DataTemplate CreateProductItemTemplate()
        {
            // The factory runs per cell, so each row gets its own labels.
            return new DataTemplate(CreateProductCell);
        }

        private ViewCell CreateProductCell()
        {
            var grid = new Grid
            {
                Padding = new Thickness(
                    (double)FindStaticResource("spaceSizeMicro"),
                    0,
                    (double)FindStaticResource("spaceSizeMicro"),
                    (double)FindStaticResource("spaceSizeMicroX0Point5"))
            };
            // This column gets whatever width the Auto price column leaves, so the price keeps its
            // full width and long names take the rest.
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var nameLabel = new Label
            {
                TextColor = Color.Black,
                FontSize = (double)FindStaticResource("fontSizeSmall"),
                VerticalTextAlignment = TextAlignment.Center
            };
            nameLabel.SetBinding(Label.TextProperty, "ProductName");
            grid.Children.Add(nameLabel);

            var priceLabel = new Label
            {
                TextColor = Color.Black,
                FontSize = (double)FindStaticResource("fontSizeSmall"),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(priceLabel, 1);
            priceLabel.SetBinding(Label.TextProperty, "Price");
            grid.Children.Add(priceLabel);

            return new ViewCell { View = grid };
        }

        /// <summary>
        /// Page resources win over app-wide ones. A key found in neither makes the application
        /// indexer throw, and callers' double casts throw for non-double values.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
