using FFImageLoading.Forms;
using Prism.Navigation;
#if false // namespaces this app does not have
using TorlaZa.Resources;
#endif
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PanCardView;
using Toolbox.Controls;

namespace TorlaZa.Views
{
#if false // set once, in Page_3_1_1.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_3_1_1 : PageBase
    {
        private Page_3_1_1 root;
        private ScrollView scrBase;
        private WarpStackLayout productList;

#if false // the constructor is Page_3_1_1.xaml.cs's
        public Page_3_1_1()
        {
            InitializeComponent();
        }
#endif

        private void InitializeComponent()
        {
            var sizeConverter = Resource<IValueConverter>("ConvertSize");
            var medium = Resource<double>("spaceSizeMedium");
            var micro = Resource<double>("spaceSizeMicro");

            var layout = new Grid { RowSpacing = 0 };
            layout.RowDefinitions.Add(new RowDefinition { Height = Resource<double>("titleBarHeight") });
            layout.RowDefinitions.Add(new RowDefinition { Height = Resource<double>("spaceSizeMicroX5") });
            layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            scrBase = new ScrollView { Orientation = ScrollOrientation.Vertical };
            Grid.SetRow(scrBase, 2);
            Grid.SetRowSpan(scrBase, 2);

            var content = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var bannerRow = new RowDefinition();
            bannerRow.SetBinding(RowDefinition.HeightProperty, "BannerHeight");
            content.RowDefinitions.Add(bannerRow);
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            content.RowDefinitions.Add(new RowDefinition { Height = Resource<double>("spaceSizeLargeX3") });

            var banner = new PanCardView.CarouselView();
            banner.SetBinding(CardsView.ItemsSourceProperty, "Banners");
            Grid.SetRow(banner, 0);
            var bannerTemplate = new DataTemplate();
            var bannerLoader = new BannerTemplateLoader
            {
                parentValues = new object[] { bannerTemplate, banner, content, scrBase, layout, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)bannerTemplate).LoadTemplate = bannerLoader.LoadDataTemplate;
            banner.SetValue(CardsView.ItemTemplateProperty, bannerTemplate);
            content.Children.Add(banner);

            productList = new WarpStackLayout
            {
                ColumnSpacing = Resource<double>("spaceSizeMicroX0Point6"),
                RowSpacing = Resource<double>("spaceSizeMicroX0Point6"),
                Padding = new Thickness(medium, micro, medium, micro)
            };
            Grid.SetRow(productList, 1);
            productList.SetBinding(WarpStackLayout.ItemsSourceProperty, "ProductItems");
            productList.SetValue(WarpStackLayout.ColumnCountProperty, 2);
            var productTemplate = new DataTemplate();
            var productLoader = new ProductTemplateLoader
            {
                parentValues = new object[] { productTemplate, productList, content, scrBase, layout, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)productTemplate).LoadTemplate = productLoader.LoadDataTemplate;
            productList.SetValue(WarpStackLayout.ItemTemplateProperty, productTemplate);
            content.Children.Add(productList);

            var emptyView = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Padding = Resource<double>("spaceSizeLarge")
            };
            Grid.SetRow(emptyView, 1);
            emptyView.SetBinding(VisualElement.IsVisibleProperty, "IsShopEmpty");
            var imageRow = new RowDefinition();
            imageRow.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: sizeConverter, converterParameter: "195"));
            emptyView.RowDefinitions.Add(imageRow);
            var textRow = new RowDefinition();
            textRow.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: sizeConverter, converterParameter: "30"));
            emptyView.RowDefinitions.Add(textRow);

            var emptyImage = new Image
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.AspectFit,
                Source = "icon_no_history"
            };
            Grid.SetRow(emptyImage, 0);
            emptyView.Children.Add(emptyImage);

            var emptyLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
                Text = "目前沒有相關商品",
                TextColor = Resource<Color>("colorMain"),
                FontSize = Resource<double>("fontSizeMedium")
            };
            Grid.SetRow(emptyLabel, 1);
            emptyView.Children.Add(emptyLabel);
            content.Children.Add(emptyView);

            var paging = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = micro,
                Padding = micro
            };
            Grid.SetRow(paging, 2);
            paging.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace", converter: sizeConverter, converterParameter: "47"));
            paging.Children.Add(CreatePagingButton("上一頁", "IsStart", "PreviousCommand", sizeConverter));
            paging.Children.Add(CreatePagingButton("下一頁", "IsEnd", "NextCommand", sizeConverter));
            content.Children.Add(paging);

            scrBase.Content = content;
            layout.Children.Add(scrBase);

            var topBar = new BoxView();
            Grid.SetRow(topBar, 0);
            Grid.SetRowSpan(topBar, 2);
            topBar.SetBinding(VisualElement.BackgroundColorProperty, "TopBarColor");
            layout.Children.Add(topBar);

            var navigationBar = new NavigationBar { BackgroundColor = Color.Transparent };
            Grid.SetRow(navigationBar, 0);
            navigationBar.SetValue(NavigationBar.ShowBackProperty, true);
            navigationBar.SetValue(NavigationBar.TitleColorProperty, Color.White);
            layout.Children.Add(navigationBar);

            var cartButton = new ExtButton
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = Resource<double>("titleBarHeight"),
                WidthRequest = Resource<double>("titleBarHeight"),
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(cartButton, 0);
            cartButton.SetBinding(Button.CommandProperty, "CartCommand");
            cartButton.SetValue(Button.ImageProperty, new FileImageSource { File = "icon_cart" });
            layout.Children.Add(cartButton);

            var tabScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(tabScroll, 1);
            var tabs = new ExtStackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(medium, 0, medium, 0)
            };
            tabs.SetBinding(ExtStackLayout.ItemsSourceProperty, "TobTabs");
            var tabTemplate = new DataTemplate();
            var tabLoader = new TabTemplateLoader
            {
                parentValues = new object[] { tabTemplate, tabs, tabScroll, layout, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)tabTemplate).LoadTemplate = tabLoader.LoadDataTemplate;
            tabs.SetValue(ExtStackLayout.ItemTemplateProperty, tabTemplate);
            tabScroll.Content = tabs;
            layout.Children.Add(tabScroll);

            root = this;
            var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            RegisterName(nameScope, "root", this);
            RegisterName(nameScope, "scrBase", scrBase);
            RegisterName(nameScope, "productList", productList);

            Content = layout;
        }

        /// <summary>
        /// Width scales with BasicSpace through the size converter.
        /// </summary>
        private Button CreatePagingButton(string text, string hiddenWhenPath, string commandPath, IValueConverter sizeConverter)
        {
            var button = new Button
            {
                BackgroundColor = Resource<Color>("colorMain"),
                CornerRadius = 0,
                FontSize = Resource<double>("fontSizeMedium"),
                VerticalOptions = LayoutOptions.Fill,
                Text = text,
                TextColor = Color.White
            };
            button.SetBinding(VisualElement.WidthRequestProperty, new Binding("BasicSpace", converter: sizeConverter, converterParameter: "140"));
            // Visibility is the inverse of the bound flag, so the button hides at the first or
            // last page.
            button.SetBinding(VisualElement.IsVisibleProperty, new Binding(hiddenWhenPath, converter: Resource<IValueConverter>("booleanToReverse")));
            button.SetBinding(Button.CommandProperty, commandPath);
            return button;
        }

        /// <summary>
        /// Banner image of Page_3_1_1.BannerImage.cs.
        /// </summary>
        private sealed class BannerTemplateLoader
        {
            internal object[] parentValues;
            internal Page_3_1_1 root;

            internal object LoadDataTemplate() => root.ProductItemTemplate.CreateContent();
        }

        /// <summary>
        /// Product card of Page_3_1_1.ProductItems.cs.
        /// </summary>
        private sealed class ProductTemplateLoader
        {
            internal object[] parentValues;
            internal Page_3_1_1 root;

            internal object LoadDataTemplate() => root.productItemTemplate.CreateContent();
        }

        /// <summary>
        /// Category tab of Page_3_1_1.CategoryTabs.cs.
        /// </summary>
        private sealed class TabTemplateLoader
        {
            internal object[] parentValues;
            internal Page_3_1_1 root;

            internal object LoadDataTemplate() => root.CreateTopTabItemTemplate().CreateContent();
        }

        private static void RegisterName(Xamarin.Forms.Internals.INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            // Keeps any StyleId already set and only fills it with the registered name when empty.
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        /// <summary>
        /// Page resources take precedence; an unmatched key falls back to application resources,
        /// and the cast throws if the stored type differs.
        /// </summary>
        private T Resource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }
            return (T)Application.Current.Resources[key];
        }
    }
}
