using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace TorlaZa.Views
{
    public partial class Page_3_3_2 : PageBase
    {
        #region [ 畫面配置 ]
        /// <summary>
        /// 建立畫面
        /// </summary>
        private void InitializeComponent()
        {
            var mainGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GetGridLengthResource("titleBarHeight") });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GetGridLengthResource("spaceSizeSmallX3") });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GetGridLengthResource("spaceSizeLargeX2") });

            // 訂單清單
            var orderList = new Toolbox.Controls.ExtStackLayout();
            orderList.SetBinding(Toolbox.Controls.ExtStackLayout.ItemsSourceProperty, "ViewOrderList");
            orderList.TemplateGenerate += StackLayout_TemplateGenerate;
            orderList.TemplateCreated += StackLayout_TemplateCreated;
            orderList.Padding = GetThicknessResource("spaceSizeSmall");
            var orderTemplate = new OrderTemplateLoader { root = this };
            orderList.SetValue(Toolbox.Controls.ExtStackLayout.ItemTemplateProperty, new DataTemplate(orderTemplate.LoadDataTemplate));

            var listContent = new StackLayout();
            listContent.Children.Add(orderList);
            listContent.Children.Add(new Label { HeightRequest = GetDoubleResource("fontSizeLarge") });

            var scroll = new ScrollView { Orientation = ScrollOrientation.Vertical, Content = listContent };
            Grid.SetRow(scroll, 2);
            mainGrid.Children.Add(scroll);

            // 沒有紀錄
            var emptyGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Padding = GetThicknessResource("spaceSizeLarge")
            };
            Grid.SetRow(emptyGrid, 2);
            emptyGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewOrderListStatus", converter: (IValueConverter)GetResource("convertIntToVisible"), converterParameter: "2"));
            var imageRow = new RowDefinition();
            imageRow.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: (IValueConverter)GetResource("ConvertSize"), converterParameter: "195"));
            emptyGrid.RowDefinitions.Add(imageRow);
            var textRow = new RowDefinition();
            textRow.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: (IValueConverter)GetResource("ConvertSize"), converterParameter: "30"));
            emptyGrid.RowDefinitions.Add(textRow);

            var emptyImage = new Image
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.AspectFit,
                Source = "icon_no_history"
            };
            Grid.SetRow(emptyImage, 0);
            emptyGrid.Children.Add(emptyImage);

            var emptyText = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
                Text = "目前沒有紀錄",
                TextColor = (Color)GetResource("colorMain"),
                FontSize = GetDoubleResource("fontSizeMedium")
            };
            Grid.SetRow(emptyText, 1);
            emptyGrid.Children.Add(emptyText);
            mainGrid.Children.Add(emptyGrid);

            // 標題列
            var navigationBar = new NavigationBar { BackgroundColor = Color.White };
            navigationBar.SetValue(NavigationBar.ShowBackProperty, true);
            Grid.SetRow(navigationBar, 0);
            mainGrid.Children.Add(navigationBar);

            var expandButton = new Button
            {
                BackgroundColor = Color.Transparent,
                WidthRequest = GetDoubleResource("titleBarHeight"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Fill,
                Image = "icon_header_fold"
            };
            Grid.SetRow(expandButton, 0);
            expandButton.SetBinding(Button.CommandProperty, "OrderListExpandCommand");
            mainGrid.Children.Add(expandButton);

            // 分頁
            var tabGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0, BackgroundColor = Color.White };
            Grid.SetRow(tabGrid, 1);
            for (int column = 0; column < 5; column++)
            {
                tabGrid.ColumnDefinitions.Add(new ColumnDefinition());
            }
            tabGrid.RowDefinitions.Add(new RowDefinition { Height = GetGridLengthResource("spaceSizeSmallX2") });
            tabGrid.RowDefinitions.Add(new RowDefinition());
            AddTab(tabGrid, 0, "處理中", "0");
            AddTab(tabGrid, 1, "出貨中", "1");
            AddTab(tabGrid, 2, "送達", "2");
            AddTab(tabGrid, 3, "取消", "3");
            AddTab(tabGrid, 4, "退貨", "4");
            mainGrid.Children.Add(tabGrid);

            var tabLine = new Label
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 1,
                BackgroundColor = (Color)GetResource("colorMain")
            };
            Grid.SetRow(tabLine, 1);
            mainGrid.Children.Add(tabLine);

            // 查詢消費記錄
            var recordButton = new Toolbox.Controls.ExtButton
            {
                BackgroundColor = (Color)GetResource("colorMain"),
                BorderRadius = 0,
                FontSize = GetDoubleResource("fontSizeMedium"),
                Text = "查詢消費記錄",
                TextColor = Color.White
            };
            Grid.SetRow(recordButton, 3);
            recordButton.SetBinding(Button.CommandProperty, "ShoppingRecordCommand");
            mainGrid.Children.Add(recordButton);

            Content = mainGrid;
        }

        /// <summary>
        /// 加入一個分頁（標題、標記、按鈕）
        /// </summary>
        /// <param name="tabGrid">分頁容器</param>
        /// <param name="column">欄位</param>
        /// <param name="text">標題</param>
        /// <param name="position">分頁位置</param>
        private void AddTab(Grid tabGrid, int column, string text, string position)
        {
            var title = new Label
            {
                Text = text,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                FontSize = GetDoubleResource("fontSizeSmall")
            };
            Grid.SetColumn(title, column);
            tabGrid.Children.Add(title);

            var mark = new Label
            {
                Text = "●",
                TextColor = Color.FromHex("#3F95F0"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                FontSize = GetDoubleResource("fontSizeMicroX0Point5")
            };
            Grid.SetColumn(mark, column);
            Grid.SetRow(mark, 1);
            // The marker shows only while TabPosition matches this tab's position, so exactly one
            // marker is visible when TabPosition is 0 to 4.
            mark.SetBinding(VisualElement.IsVisibleProperty, new Binding("TabPosition", converter: (IValueConverter)GetResource("convertIntToVisible"), converterParameter: position));
            tabGrid.Children.Add(mark);

            var tabButton = new Button
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BindingContext = position
            };
            Grid.SetColumn(tabButton, column);
            Grid.SetRow(tabButton, 0);
            // The button spans both rows so a tap on the title or the marker lands on it; it is
            // added last so it sits on top of both labels.
            Grid.SetRowSpan(tabButton, 2);
            tabButton.Clicked += Tab_Clicked;
            tabGrid.Children.Add(tabButton);
        }

        /// <summary>
        /// 取得資源（先找頁面，再找應用程式）
        /// </summary>
        /// <param name="key">資源名稱</param>
        private object GetResource(string key)
        {
            // Page resources win over application resources with the same key; a key found in
            // neither throws from the application dictionary.
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        private double GetDoubleResource(string key)
        {
            return Convert.ToDouble(GetResource(key));
        }

        private GridLength GetGridLengthResource(string key)
        {
            var value = GetResource(key);
            // A plain number is taken as an absolute height, so a resource of 44 gives a 44-unit
            // row, while a stored GridLength such as Star is kept as is.
            return value is GridLength length ? length : new GridLength(Convert.ToDouble(value));
        }

        private Thickness GetThicknessResource(string key)
        {
            var value = GetResource(key);
            // A single number is applied to all four sides, so 8 becomes Thickness(8, 8, 8, 8).
            return value is Thickness thickness ? thickness : new Thickness(Convert.ToDouble(value));
        }
        #endregion

#if false // the template handlers are Page_3_3_2.xaml.cs's
        #region [ 內容設定 ]
        /// <summary>
        /// 當 Stack Layout 被呼叫生成模板時觸發
        /// 處理事件：取得被生成出來的物件，通常用在「卡片」需要一對多狀態的時候。
        /// </summary>
        /// <param name="sender">傳送對象</param>
        /// <param name="e">事件參數</param>
        private void StackLayout_TemplateGenerate(object sender, EventArgs e)
        {
            try
            {
                string elementName = ((Toolbox.Controls.ExtStackLayout)sender).TemplateGenerateElementName;

                // A template element with no name makes Equals throw, which the catch below
                // absorbs.
                if (elementName.Equals("Button_接受"))
                {
                    // 給別人
                    var view = ((Button)((Toolbox.Controls.ExtStackLayout)sender).TemplateGenerateElement);
                    view.FontSize = App.FontSizeMedium;//文字大小
                    view.TextColor = Color.White;//文字顏色
                    // A missing or non-Color "colorMain" in the page resources gives
                    // default(Color) instead of throwing.
                    view.BackgroundColor = this.Resources["colorMain"] as Color? ?? default(Color);//背景顏色
                }
            }
            catch (Exception ex)
            {
                // The exception is only gathered into a local dictionary, so a failure here never
                // reaches the caller.
                var vs = new Dictionary<string, string>();
                vs.Add("wtype", "incident");
                vs.Add("method", "StackLayout_TemplateGenerate");
                vs.Add("ex", ex.ToString());
            }

        }
        
        /// <summary>
        /// StackLayout建立完成之後被呼叫
        /// </summary>
        /// <param name="sender">傳送對象</param>
        /// <param name="e">事件參數</param>
        private void StackLayout_TemplateCreated(object sender, EventArgs e)
        {
            try
            {
                string elementName = ((Toolbox.Controls.ExtStackLayout)sender).TemplateGenerateElementName;

                if (elementName.Equals("Button_接受"))
                {
                    // 給別人
                    var view = ((Button)((Toolbox.Controls.ExtStackLayout)sender).TemplateGenerateElement);
                    view.Text = "查詢消費記錄";//文字
                }
            }
            catch (Exception ex)
            {
                var vs = new Dictionary<string, string>();
                vs.Add("wtype", "incident");
                vs.Add("method", "StackLayout_TemplateCreated");
                vs.Add("ex", ex.ToString());
            }
        }
        #endregion
#endif
    }
}
