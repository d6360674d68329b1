/*
 * Builds the page's layout in code. A two-row grid holds a navigation bar above a vertical scroll
 * containing a banner carousel, indicator dots, a three-column menu, a product header, and
 * horizontal product tabs. Most sizes bind to BasicSpace through converters, and each list gets
 * its item views from one of the nested template classes.
 */
namespace TorlaZa.Views
{
    using Prism.Navigation;
    using Toolbox.Controls;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_2_0_0 : PageBase
    {
        private Page_2_0_0 root;
        private CarouselView cfaBannerList;
        private ExtStackLayout ListView_MenuItem;

        /// <summary>
        /// Looks in the page's own Resources first, then falls back to the application's resources;
        /// a value of the wrong type makes the cast throw.
        /// </summary>
        private T GetResource<T>(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return (T)value;
            }
            return (T)Application.Current.Resources[key];
        }

        private void InitializeComponent()
        {
            root = this;

            var convertSize = GetResource<IValueConverter>("ConvertSize");
            var convertPadding = GetResource<IValueConverter>("ConvertPadding");
            var collectionIsAny = GetResource<IValueConverter>("collectionIsAny");

            var layoutGrid = new Grid
            {
                RowSpacing = 0d,
                ColumnSpacing = 0d
            };
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GetResource<double>("titleBarHeight") });
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var pageScroll = new ScrollView();
            Grid.SetRow(pageScroll, 1);

            var contentStack = new StackLayout { Spacing = 0d };

            cfaBannerList = new CarouselView();
            Grid.SetRow(cfaBannerList, 0);
            cfaBannerList.SetBinding(ItemsView.ItemsSourceProperty, new Binding("BannerList"));
            cfaBannerList.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "208"));
            cfaBannerList.SetBinding(CarouselView.PositionProperty, new Binding("BannerPosition"));
            cfaBannerList.SetBinding(VisualElement.IsVisibleProperty, new Binding("BannerList", converter: collectionIsAny));
            cfaBannerList.ItemTemplate = new DataTemplate(new BannerTemplate { root = this }.LoadDataTemplate);
            contentStack.Children.Add(cfaBannerList);

            var bannerIndicators = new ExtStackLayout();
            bannerIndicators.SetBinding(ExtStackLayout.ItemsSourceProperty, new Binding("BannerList"));
            bannerIndicators.Orientation = StackOrientation.Horizontal;
            bannerIndicators.SetBinding(View.MarginProperty, new Binding("BasicSpace", converter: convertPadding, converterParameter: "0 5"));
            bannerIndicators.SetBinding(StackLayout.SpacingProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "10"));
            bannerIndicators.HorizontalOptions = LayoutOptions.CenterAndExpand;
            bannerIndicators.VerticalOptions = LayoutOptions.Center;
            bannerIndicators.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "10"));
            bannerIndicators.SetValue(ExtStackLayout.ItemTemplateProperty, new DataTemplate(new BannerIndicatorTemplate { root = this }.LoadDataTemplate));
            contentStack.Children.Add(bannerIndicators);

            var menuGrid = new WarpStackLayout();
            menuGrid.SetValue(WarpStackLayout.ColumnCountProperty, 3);
            menuGrid.ColumnSpacing = GetResource<double>("spaceSizeMicro");
            menuGrid.RowSpacing = GetResource<double>("spaceSizeMicro");
            menuGrid.SetValue(WarpStackLayout.IsSquareProperty, true);
            menuGrid.SetBinding(WarpStackLayout.ItemsSourceProperty, new Binding("MenuList"));
            menuGrid.SetBinding(Xamarin.Forms.Layout.PaddingProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "15"));
            menuGrid.SetValue(WarpStackLayout.ItemTemplateProperty, new DataTemplate(new MenuTemplate { root = this }.LoadDataTemplate));
            contentStack.Children.Add(menuGrid);

            var productHeader = new Grid { HorizontalOptions = LayoutOptions.Fill };
            productHeader.SetBinding(Xamarin.Forms.Layout.PaddingProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "15"));
            productHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding("ProductTabs", converter: collectionIsAny));

            var productTitle = new Label
            {
                FontSize = GetResource<double>("fontSizeMedium"),
                Text = "超值精選",
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Start
            };
            productHeader.Children.Add(productTitle);

            var moreLabel = new Label
            {
                FontSize = GetResource<double>("fontSizeSmall"),
                Text = "more",
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.End
            };
            var moreTap = new TapGestureRecognizer { CommandParameter = "Page_3_1_1" };
            moreTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("NavigateCommand"));
            moreLabel.GestureRecognizers.Add(moreTap);
            productHeader.Children.Add(moreLabel);
            contentStack.Children.Add(productHeader);

            var productScroll = new ScrollView { Orientation = ScrollOrientation.Horizontal };
            Grid.SetRow(productScroll, 1);
            productScroll.SetBinding(VisualElement.IsVisibleProperty, new Binding("ProductTabs", converter: collectionIsAny));

            var productTabs = new ExtStackLayout();
            ListView_MenuItem = productTabs;
            productTabs.SetBinding(ExtStackLayout.ItemsSourceProperty, new Binding("ProductTabs"));
            productTabs.Spacing = GetResource<double>("spaceSizeMicroX0Point2");
            productTabs.Orientation = StackOrientation.Horizontal;
            var productTabsPadding = default(Thickness);
            productTabsPadding.Left = GetResource<double>("spaceSizeMicroX0Point3");
            productTabsPadding.Right = GetResource<double>("spaceSizeMicroX0Point3");
            productTabs.Padding = productTabsPadding;
            productTabs.SetValue(ExtStackLayout.ItemTemplateProperty, new DataTemplate(new ProductTabTemplate { root = this }.LoadDataTemplate));
            productScroll.Content = productTabs;
            contentStack.Children.Add(productScroll);

            pageScroll.Content = contentStack;
            layoutGrid.Children.Add(pageScroll);

            var navigationBar = new NavigationBar();
            Grid.SetRow(navigationBar, 0);
            navigationBar.SetBinding(NavigationBar.BackCommandProperty, new Binding("MainPageCommand"));
            layoutGrid.Children.Add(navigationBar);

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("root", this);
            nameScope.RegisterName("cfaBannerList", cfaBannerList);

            Content = layoutGrid;
        }

        /// <summary>
        /// Keeps the page so that each item the carousel creates gets fresh content from the page's
        /// banner template.
        /// </summary>
        private sealed class BannerTemplate
        {
            internal Page_2_0_0 root;

            internal object LoadDataTemplate() => root.CreateBannerItemTemplate().CreateContent();
        }

        private sealed class BannerIndicatorTemplate
        {
            internal Page_2_0_0 root;

            internal object LoadDataTemplate() => root.CreateIndicatorDotTemplate().CreateContent();
        }

        private sealed class MenuTemplate
        {
            internal Page_2_0_0 root;

            internal object LoadDataTemplate() => root.CreateFunctionMenuItemTemplate().CreateContent();
        }

        private sealed class ProductTabTemplate
        {
            internal Page_2_0_0 root;

            internal object LoadDataTemplate() => root.LoadDataTemplate().CreateContent();
        }
    }
}
