namespace TorlaZa.Views
{
    using FFImageLoading.Forms;
    using Prism.Navigation;
    #if false // namespaces this app does not have
    using TorlaZa.AppSource;
    using TorlaZa.AppSource.Extensions;
    using TorlaZa.Common;
    #endif
    using Toolbox.Controls;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// 商品列表
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_3_2_3 : PageBase
    {
        private Page_3_2_3 root;

        private WarpStackLayout productList;

        public Page_3_2_3()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Builds the page in code; root points to this page.
        /// </summary>
        private void InitializeComponent()
        {
            this.root = this;
            // The product cards find the page by this name.
            Xamarin.Forms.Internals.INameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("root", this);

            var layoutGrid = new Grid
            {
                ColumnSpacing = 0d,
                RowSpacing = 0d
            };
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(this.GetSize("titleBarHeight")) });
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var contentStack = new StackLayout();
            contentStack.Children.Add(new Label { HeightRequest = this.GetSize("titleBarHeight") });

            var headerGrid = new Grid
            {
                Padding = new Thickness(this.GetSize("spaceSizeMicro"), 0d, this.GetSize("spaceSizeMicro"), 0d)
            };
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(this.GetSize("spaceSizeLarge")) });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(this.GetSize("spaceSizeLargeX1Point5")) });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(this.GetSize("spaceSizeLargeX3")) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var backgroundGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                ColumnSpacing = 0d,
                RowSpacing = 0d
            };
            backgroundGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            backgroundGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            backgroundGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(backgroundGrid, 1);
            Grid.SetRowSpan(backgroundGrid, 2);
            Grid.SetColumnSpan(backgroundGrid, 2);

            var topImage = new CachedImage
            {
                Source = ImageSource.FromFile("bg_main_top"),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.Fill
            };
            Grid.SetRow(topImage, 0);
            backgroundGrid.Children.Add(topImage);

            var middleImage = new Image
            {
                Source = ImageSource.FromFile("bg_main_middle"),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.Fill
            };
            Grid.SetRow(middleImage, 1);
            backgroundGrid.Children.Add(middleImage);

            var bottomImage = new CachedImage
            {
                Source = ImageSource.FromFile("bg_main_bottom"),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.Fill
            };
            Grid.SetRow(bottomImage, 2);
            backgroundGrid.Children.Add(bottomImage);

            headerGrid.Children.Add(backgroundGrid);

            var logoImage = new Image
            {
                HeightRequest = this.GetSize("spaceSizeLargeX2"),
                WidthRequest = this.GetSize("spaceSizeLargeX2"),
                Aspect = Aspect.AspectFill,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End
            };
            logoImage.SetBinding(Image.SourceProperty, "CompanyLogo");
            Grid.SetColumn(logoImage, 0);
            Grid.SetRowSpan(logoImage, 2);
            headerGrid.Children.Add(logoImage);

            var companyNameLabel = new Label
            {
                BackgroundColor = Color.Transparent,
                TextColor = this.GetColor("colorMain"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                VerticalTextAlignment = TextAlignment.Center
            };
            companyNameLabel.SetBinding(Label.TextProperty, "CompanyName");
            companyNameLabel.SetBinding(
                Label.FontSizeProperty,
                new Binding("BasicFont", converter: this.GetConverter("ConvertSize"), converterParameter: "19"));
            Grid.SetRow(companyNameLabel, 1);
            Grid.SetColumn(companyNameLabel, 1);
            headerGrid.Children.Add(companyNameLabel);

            var descriptionLabel = new Label
            {
                FontSize = this.GetSize("fontSizeMicro")
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Description");

            var descriptionView = new ContentView
            {
                Padding = new Thickness(this.GetSize("spaceSizeMicro")),
                Content = descriptionLabel
            };
            Grid.SetRow(descriptionView, 2);
            Grid.SetColumnSpan(descriptionView, 2);
            headerGrid.Children.Add(descriptionView);

            contentStack.Children.Add(headerGrid);

            var freeDeliverLabel = new Label
            {
                FontSize = this.GetSize("fontSizeMicro"),
                TextColor = this.GetColor("colorMain"),
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            freeDeliverLabel.SetBinding(Label.TextProperty, "FreeDeliverNote");
            freeDeliverLabel.SetBinding(
                VisualElement.IsVisibleProperty,
                new Binding("FreeDeliverNote", converter: this.GetConverter("stringToVisible")));
            contentStack.Children.Add(freeDeliverLabel);

            this.productList = new WarpStackLayout
            {
                ColumnSpacing = this.GetSize("spaceSizeMicroX0Point6"),
                RowSpacing = this.GetSize("spaceSizeMicroX0Point6"),
                Padding = new Thickness(
                    this.GetSize("spaceSizeMedium"),
                    this.GetSize("spaceSizeMicro"),
                    this.GetSize("spaceSizeMedium"),
                    this.GetSize("spaceSizeLargeX3"))
            };
            Grid.SetRow(this.productList, 2);
            this.productList.SetBinding(WarpStackLayout.ItemsSourceProperty, "ProductItems");
            this.productList.SetValue(WarpStackLayout.ColumnCountProperty, 2);
            this.productList.SetValue(WarpStackLayout.ItemTemplateProperty, new DataTemplate(this.LoadProductItemTemplate));
            contentStack.Children.Add(this.productList);

            var scrollView = new ScrollView
            {
                Content = contentStack
            };
            Grid.SetRowSpan(scrollView, 2);
            layoutGrid.Children.Add(scrollView);

            var navigationBar = new NavigationBar();
            Grid.SetRow(navigationBar, 0);
            layoutGrid.Children.Add(navigationBar);

            var actionGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.End,
                Padding = new Thickness(0d, 0d, this.GetSize("spaceSizeMicro"), 0d)
            };
            Grid.SetRow(actionGrid, 0);
            layoutGrid.Children.Add(actionGrid);

            this.Content = layoutGrid;
        }

        /// <summary>
        /// Looks in the page's own resources first, then falls back to the application resources; a
        /// key missing from both makes the application lookup throw rather than return null.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (this.Resources != null && this.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }

        /// <summary>
        /// The resource must be stored as a double; a boxed int or other type makes the unboxing
        /// cast throw.
        /// </summary>
        private double GetSize(string key)
        {
            return (double)this.FindResource(key);
        }

        private Color GetColor(string key)
        {
            return (Color)this.FindResource(key);
        }

        private IValueConverter GetConverter(string key)
        {
            return (IValueConverter)this.FindResource(key);
        }
    }
}
