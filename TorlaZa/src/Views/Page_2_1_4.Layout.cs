namespace TorlaZa.Views
{
    using System.Runtime.CompilerServices;

    using Acr.UserDialogs;
    using DLToolkit.Forms.Controls;
    using FFImageLoading.Transformations;
    #if false // namespaces this app does not have
    using Toolbox.Components;
    #endif
    using Toolbox.Controls;
    #if false // namespaces this app does not have
    using Toolbox.Model;
    using Toolbox.Extensions;
    using Toolbox.Parser;
    using TorlaZa.BaseClass;
    using TorlaZa.Components;
    #endif
    using Xamarin.Forms;

    public partial class Page_2_1_4 : PageBase
    {
        private ScrollView scrBase;

        #if false // repeat of the constructor in Page_2_1_4.xaml.cs
        /**
         * 
         * 建構子
         */
        public Page_2_1_4()
        {
            // Builds the whole layout in code before any binding context is applied.
            Init();
        }
        #endif

        /**
         * 
         * 畫面配置
         */
        private void InitializeComponent()
        {
            var rootGrid = new Grid { RowSpacing = 0 };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(GetResourceSize("titleBarHeight")) });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(GetResourceSize("spaceSizeSmallX3")) });

            var navigationBar = new NavigationBar();
            Grid.SetRow(navigationBar, 0);
            rootGrid.Children.Add(navigationBar);

            scrBase = new ScrollView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(scrBase, 1);

            var contentLayout = new StackLayout();

            // 座位圖
            var seatMapGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(GetResourceSize("spaceSizeMicro"))
            };
            seatMapGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            seatMapGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(GetResourceSize("spaceSizeMediumX10")) });
            seatMapGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var seatMapFrame = new ExtBoxView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetColumn(seatMapFrame, 0);
            seatMapFrame.SetValue(ExtBoxView.RadiusProperty, 5f);
            seatMapFrame.SetValue(ExtBoxView.FillColorProperty, Color.White);
            seatMapFrame.SetValue(ExtBoxView.StrokeColorProperty, Color.Gray);
            seatMapFrame.SetValue(ExtBoxView.LineWidthProperty, 0.5f);
            seatMapGrid.Children.Add(seatMapFrame);

            var seatsGrid = new Grid
            {
                ColumnSpacing = GetResourceSize("spaceSizeMicroX0Point4"),
                RowSpacing = GetResourceSize("spaceSizeMicro"),
                Padding = new Thickness(GetResourceSize("spaceSizeMicroX0Point8"))
            };
            Grid.SetColumn(seatsGrid, 0);
            seatsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(GetResourceSize("spaceSizeSmallX2")) });
            seatsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            for (int i = 0; i < 5; i++)
            {
                seatsGrid.ColumnDefinitions.Add(new ColumnDefinition());
            }

            var driverLabel = new Label
            {
                WidthRequest = GetResourceSize("spaceSizeLargeX3"),
                Text = "駕駛",
                BackgroundColor = Color.FromHex("#D8D8D8"),
                TextColor = Color.Black,
                FontSize = GetResourceSize("fontSizeSmall"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(driverLabel, 0);
            Grid.SetColumnSpan(driverLabel, 3);
            seatsGrid.Children.Add(driverLabel);

            var doorLabel = new Label
            {
                Text = "上車處",
                BackgroundColor = Color.Transparent,
                TextColor = Color.Black,
                FontSize = GetResourceSize("fontSizeSmall"),
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(doorLabel, 0);
            Grid.SetColumn(doorLabel, 3);
            Grid.SetColumnSpan(doorLabel, 2);
            seatsGrid.Children.Add(doorLabel);

            var doorMarkLabel = new Label
            {
                WidthRequest = GetResourceSize("spaceSizeMicroX0Point5"),
                BackgroundColor = Color.FromHex("#D8D8D8"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(doorMarkLabel, 0);
            Grid.SetColumn(doorMarkLabel, 4);
            seatsGrid.Children.Add(doorMarkLabel);

            var seatsColumn1 = new ExtStackLayout { Spacing = GetResourceSize("spaceSizeMicroX0Point4") };
            Grid.SetRow(seatsColumn1, 1);
            Grid.SetColumn(seatsColumn1, 0);
            seatsColumn1.SetBinding(ExtStackLayout.ItemsSourceProperty, "SeatsColumn_1");
            var seatsTemplateLoader1 = new SeatsColumn1Template { root = this };
            var seatsTemplate1 = new DataTemplate(seatsTemplateLoader1.LoadDataTemplate);
            seatsTemplateLoader1.parentValues = new object[] { seatsTemplate1, seatsColumn1, seatsGrid, seatMapGrid, contentLayout, scrBase, rootGrid, this };
            seatsColumn1.SetValue(ExtStackLayout.ItemTemplateProperty, seatsTemplate1);
            seatsGrid.Children.Add(seatsColumn1);

            var seatsColumn2 = new ExtStackLayout { Spacing = GetResourceSize("spaceSizeMicroX0Point4") };
            Grid.SetRow(seatsColumn2, 1);
            Grid.SetColumn(seatsColumn2, 1);
            seatsColumn2.SetBinding(ExtStackLayout.ItemsSourceProperty, "SeatsColumn_2");
            var seatsTemplateLoader2 = new SeatsColumn2Template { root = this };
            var seatsTemplate2 = new DataTemplate(seatsTemplateLoader2.LoadDataTemplate);
            seatsTemplateLoader2.parentValues = new object[] { seatsTemplate2, seatsColumn2, seatsGrid, seatMapGrid, contentLayout, scrBase, rootGrid, this };
            seatsColumn2.SetValue(ExtStackLayout.ItemTemplateProperty, seatsTemplate2);
            seatsGrid.Children.Add(seatsColumn2);

            var aisleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                Text = "走\n\n道",
                BackgroundColor = Color.Transparent,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                InputTransparent = true,
                TextColor = Color.Black,
                FontSize = GetResourceSize("fontSizeSmall")
            };
            Grid.SetRow(aisleLabel, 1);
            Grid.SetColumn(aisleLabel, 2);
            seatsGrid.Children.Add(aisleLabel);

            var seatsColumn3 = new ExtStackLayout { Spacing = GetResourceSize("spaceSizeMicroX0Point4") };
            Grid.SetRow(seatsColumn3, 1);
            Grid.SetColumn(seatsColumn3, 2);
            seatsColumn3.SetBinding(ExtStackLayout.ItemsSourceProperty, "SeatsColumn_3");
            var seatsTemplateLoader3 = new SeatsColumn3Template { root = this };
            var seatsTemplate3 = new DataTemplate(seatsTemplateLoader3.LoadDataTemplate);
            seatsTemplateLoader3.parentValues = new object[] { seatsTemplate3, seatsColumn3, seatsGrid, seatMapGrid, contentLayout, scrBase, rootGrid, this };
            seatsColumn3.SetValue(ExtStackLayout.ItemTemplateProperty, seatsTemplate3);
            seatsGrid.Children.Add(seatsColumn3);

            var seatsColumn4 = new ExtStackLayout { Spacing = GetResourceSize("spaceSizeMicroX0Point4") };
            Grid.SetRow(seatsColumn4, 1);
            Grid.SetColumn(seatsColumn4, 3);
            seatsColumn4.SetBinding(ExtStackLayout.ItemsSourceProperty, "SeatsColumn_4");
            var seatsTemplateLoader4 = new SeatsColumn4Template { root = this };
            var seatsTemplate4 = new DataTemplate(seatsTemplateLoader4.LoadDataTemplate);
            seatsTemplateLoader4.parentValues = new object[] { seatsTemplate4, seatsColumn4, seatsGrid, seatMapGrid, contentLayout, scrBase, rootGrid, this };
            seatsColumn4.SetValue(ExtStackLayout.ItemTemplateProperty, seatsTemplate4);
            seatsGrid.Children.Add(seatsColumn4);

            var seatsColumn5 = new ExtStackLayout { Spacing = GetResourceSize("spaceSizeMicroX0Point4") };
            Grid.SetRow(seatsColumn5, 1);
            Grid.SetColumn(seatsColumn5, 4);
            seatsColumn5.SetBinding(ExtStackLayout.ItemsSourceProperty, "SeatsColumn_5");
            seatsColumn5.TemplateCreated += BusSeats_TemplateCreated;
            var seatsTemplateLoader5 = new SeatsColumn5Template { root = this };
            var seatsTemplate5 = new DataTemplate(seatsTemplateLoader5.LoadDataTemplate);
            seatsTemplateLoader5.parentValues = new object[] { seatsTemplate5, seatsColumn5, seatsGrid, seatMapGrid, contentLayout, scrBase, rootGrid, this };
            seatsColumn5.SetValue(ExtStackLayout.ItemTemplateProperty, seatsTemplate5);
            seatsGrid.Children.Add(seatsColumn5);

            seatMapGrid.Children.Add(seatsGrid);

            // 圖例
            var legendGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                RowSpacing = GetResourceSize("spaceSizeMicroX0Point5"),
                ColumnSpacing = GetResourceSize("spaceSizeMicroX0Point5")
            };
            Grid.SetColumn(legendGrid, 1);
            legendGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(GetResourceSize("spaceSizeMediumX1Point5")) });
            legendGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(GetResourceSize("spaceSizeMediumX1Point5")) });
            legendGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(GetResourceSize("spaceSizeMediumX1Point5")) });
            legendGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(GetResourceSize("spaceSizeMediumX1Point5")) });
            legendGrid.ColumnDefinitions.Add(new ColumnDefinition());

            AddLegendItem(legendGrid, 0, Color.FromHex("#D0021B"), "售出");
            AddLegendItem(legendGrid, 1, Color.FromHex("#B9B9B9"), "空位");
            AddLegendItem(legendGrid, 2, Color.FromHex("#5BC5EF"), "選定");

            seatMapGrid.Children.Add(legendGrid);
            contentLayout.Children.Add(seatMapGrid);

            // 小計
            var subtotalLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            subtotalLabel.SetBinding(Label.FormattedTextProperty, "SeatsSubtotal");
            var subtotalView = new ContentView
            {
                Padding = new Thickness(0, GetResourceSize("spaceSizeMicro"), 0, 0),
                Content = subtotalLabel
            };
            contentLayout.Children.Add(subtotalView);

            // 注意事項
            var noticeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                FontSize = GetResourceSize("fontSizeSmall"),
                Text = "注意事項                                \n．請選定欲乘坐的座位，若欲選取其他座位                                \n\u3000請先取消已選取座位，謝謝。                                \n．實際座位排列可能因業者車輛調度而有所                                \n\u3000不同。"
            };
            var noticeView = new ContentView
            {
                Padding = new Thickness(GetResourceSize("spaceSizeMicro"), GetResourceSize("spaceSizeSmall"), GetResourceSize("spaceSizeMicro"), 0),
                Content = noticeLabel
            };
            contentLayout.Children.Add(noticeView);

            scrBase.Content = contentLayout;
            rootGrid.Children.Add(scrBase);

            var submitButton = new Button
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                CornerRadius = 0,
                FontSize = GetResourceSize("fontSizeMedium"),
                Text = "確認",
                TextColor = Color.White,
                BackgroundColor = (Color)Application.Current.Resources["colorMain"]
            };
            Grid.SetRow(submitButton, 2);
            submitButton.SetBinding(Button.CommandProperty, "SubmitCommand");
            rootGrid.Children.Add(submitButton);

            Content = rootGrid;
        }

        /// <summary>
        /// Fills one legend row: a color swatch in column 0 and its caption in column 1. The row
        /// must be below the three rows the legend grid defines.
        /// </summary>
        private static void AddLegendItem(Grid legendGrid, int row, Color color, string text)
        {
            var colorLabel = new Label
            {
                BackgroundColor = color,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(colorLabel, row);
            Grid.SetColumn(colorLabel, 0);
            legendGrid.Children.Add(colorLabel);

            var textLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Text = text,
                FontSize = GetResourceSize("fontSizeMicro")
            };
            Grid.SetRow(textLabel, row);
            Grid.SetColumn(textLabel, 1);
            legendGrid.Children.Add(textLabel);
        }

        /// <summary>
        /// Resource values are cast by unboxing, so each key must exist in the application
        /// resources and be stored as a double; a missing key or a value of another type throws at
        /// page build time.
        /// </summary>
        private static double GetResourceSize(string key)
        {
            return (double)Application.Current.Resources[key];
        }

        private class SeatsColumnTemplate
        {
            internal Page_2_1_4 root;
            internal object[] parentValues;

            internal object LoadDataTemplate() => root.CreateSeatCellTemplate().CreateContent();
        }

        private sealed class SeatsColumn1Template : SeatsColumnTemplate { }
        private sealed class SeatsColumn2Template : SeatsColumnTemplate { }
        private sealed class SeatsColumn3Template : SeatsColumnTemplate { }
        private sealed class SeatsColumn4Template : SeatsColumnTemplate { }
        private sealed class SeatsColumn5Template : SeatsColumnTemplate { }
    }
}
