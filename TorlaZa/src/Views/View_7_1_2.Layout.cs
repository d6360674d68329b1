namespace TorlaZa.Views {
    using Toolbox.Controls;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    public partial class View_7_1_2 : ContentView {

        /// <summary>
        /// Assembles the view in code: a scroll view wraps a stack holding a two-column product
        /// grid and a centered pager row. Each element is registered by name in the name scope, and
        /// its StyleId is defaulted, before the fields are set, so both paths reach the same
        /// instances.
        /// </summary>
        private void InitializeComponent() {
            ResourceDictionary resources = Application.Current.Resources;

            ScrollView scrollView = new ScrollView();
            StackLayout contentStack = new StackLayout();
            WarpStackLayout itemList = new WarpStackLayout();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("root", this);
            if (StyleId == null) {
                StyleId = "root";
            }
            nameScope.RegisterName("scrBase", scrollView);
            if (scrollView.StyleId == null) {
                scrollView.StyleId = "scrBase";
            }
            nameScope.RegisterName("productList", itemList);
            if (itemList.StyleId == null) {
                itemList.StyleId = "productList";
            }
            root = this;
            scrBase = scrollView;
            productList = itemList;

            productList.SetBinding(WarpStackLayout.ItemsSourceProperty, new Binding("ProductResult.list"));
            productList.SetBinding(WarpStackLayout.ColumnSpacingProperty,
                new Binding("BasicSpace", converter: (IValueConverter)resources["ConvertSize"], converterParameter: "20"));
            productList.RowSpacing = (double)resources["spaceSizeMicroX0Point6"];
            productList.SetValue(WarpStackLayout.ColumnCountProperty, 2);
            productList.SetBinding(View.MarginProperty,
                new Binding("BasicSpace", converter: (IValueConverter)resources["ConvertPadding"], converterParameter: "15 10 15 10"));

            DataTemplate itemTemplate = new DataTemplate();
            ProductTemplateLoader templateLoader = new ProductTemplateLoader();
            templateLoader.parentValues = new object[] { itemTemplate, productList, contentStack, scrBase, this };
            templateLoader.root = this;
            ((IDataTemplate)itemTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
            productList.SetValue(WarpStackLayout.ItemTemplateProperty, itemTemplate);
            contentStack.Children.Add(productList);

            StackLayout pager = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 0
            };
            pager.Children.Add(CreatePageLabel("上一頁",
                new Binding("ProductIsStart", converter: (IValueConverter)resources["booleanToReverse"]),
                resources));
            pager.Children.Add(CreatePageLabel("下一頁",
                new Binding("ProductResult.isEnd", converter: (IValueConverter)resources["booleanToReverse"]),
                resources));
            contentStack.Children.Add(pager);

            scrBase.Content = contentStack;
            Content = scrBase;
        }

        /// <summary>
        /// Builds one pager label whose height and width follow BasicSpace through the ConvertSize
        /// converter, and whose visibility comes from the caller's binding.
        /// </summary>
        private static Label CreatePageLabel(string text, BindingBase visibleBinding, ResourceDictionary resources) {
            Label label = new Label {
                BackgroundColor = (Color)resources["colorMain"],
                Text = text,
                FontSize = (double)resources["fontSizeMedium"],
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness((double)resources["spaceSizeMicro"])
            };
            label.SetBinding(VisualElement.HeightRequestProperty,
                new Binding("BasicSpace", converter: (IValueConverter)resources["ConvertSize"], converterParameter: "40"));
            label.SetBinding(VisualElement.WidthRequestProperty,
                new Binding("BasicSpace", converter: (IValueConverter)resources["ConvertSize"], converterParameter: "120"));
            // Previous is hidden on the first page (ProductIsStart); next is hidden once
            // ProductResult.isEnd is true, via the reversing converter.
            label.SetBinding(VisualElement.IsVisibleProperty, visibleBinding);

            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ProductPageCommand"));
            // The command receives the label's own text, so changing the text also changes what
            // ProductPageCommand is handed.
            tap.CommandParameter = text;
            label.GestureRecognizers.Add(tap);
            return label;
        }
    }
}
