using Rg.Plugins.Popup.Pages;
using System.CodeDom.Compiler;
using Toolbox.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    public partial class Popup_3_1_3 : PopupPage
    {
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private AutoNewLineStackLayout productList;

        void __InitComponentRuntime () { 
			Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof (Popup_3_1_3)); 
			productList = this.FindByName<AutoNewLineStackLayout> ("productList"); 
		}

        private sealed partial class ParentScope
        {
            internal object[] parentValues;
            internal Popup_3_1_3 root;

            public ParentScope()
            {
            }
        }

        /// <summary>
        /// One option chip: a bordered button under the option's title, with the tick icon on the
        /// chosen option. The button's command is the popup view model's ProductCommand.
        /// </summary>
        private sealed class ProductItemTemplate
        {
            internal object[] parentValues;
            internal Popup_3_1_3 root;

            internal object LoadDataTemplate()
            {
                var convertSize = (IValueConverter)Application.Current.Resources["ConvertSize"];

                var grid = new Grid();
                var row = new RowDefinition();
                row.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "35"));
                grid.RowDefinitions.Add(row);
                var leftColumn = new ColumnDefinition();
                leftColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "5"));
                grid.ColumnDefinitions.Add(leftColumn);
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                var rightColumn = new ColumnDefinition();
                rightColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "5"));
                grid.ColumnDefinitions.Add(rightColumn);

                // 按鈕
                var button = new ExtButton { BackgroundColor = Color.Transparent, CornerRadius = 8 };
                Grid.SetColumnSpan(button, 3);
                button.SetBinding(Button.BorderWidthProperty, "BorderWidth");
                button.SetBinding(Button.BorderColorProperty, "BorderColor");
                button.SetBinding(Button.CommandProperty, new Binding("BindingContext.ProductCommand", source: root.productList));
                button.SetBinding(Button.CommandParameterProperty, ".");
                grid.Children.Add(button);

                // 數字
                var title = new Label
                {
                    InputTransparent = true,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(title, 1);
                title.SetBinding(Label.FontAttributesProperty, "FontAttribu");
                title.SetBinding(Label.TextProperty, "Title");
                title.SetBinding(Label.TextColorProperty, "TitleColor");
                title.SetBinding(Label.FontSizeProperty, new Binding("BasicFont", converter: convertSize, converterParameter: "14"));
                grid.Children.Add(title);

                // 選取圖示
                var chosen = new Image
                {
                    Aspect = Aspect.AspectFit,
                    Source = "icon_bus_selected",
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetColumn(chosen, 1);
                Grid.SetColumnSpan(chosen, 2);
                chosen.SetBinding(VisualElement.IsVisibleProperty, "ChooseVisible");
                chosen.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "16"));
                chosen.SetBinding(VisualElement.WidthRequestProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "16"));
                chosen.SetBinding(VisualElement.TranslationXProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "2"));
                chosen.SetBinding(VisualElement.TranslationYProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "-5"));
                grid.Children.Add(chosen);

                return grid;
            }
        }
    }
}
