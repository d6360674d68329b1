using FFImageLoading.Forms;
using Toolbox.Controls;
using Xamarin.Forms;
namespace TorlaZa.Views
{
    public partial class Page_6_1_2 : PageBase
    {
        /// <summary>
        /// Ticket list spans both rows so its title-bar-high header scrolls under the navigation
        /// bar.
        /// </summary>
        private void InitializeComponent()
        {
            Grid rootGrid = new Grid();
            rootGrid.RowSpacing = 0;
            rootGrid.RowDefinitions.Add(new RowDefinition()
            {
                Height = (double)Application.Current.Resources["titleBarHeight"] // 上導覽列高度
            });
            rootGrid.RowDefinitions.Add(new RowDefinition()
            {
                Height = GridLength.Star
            });

            ListView ticketListView = new ListView();
            Grid.SetRow(ticketListView, 0);
            Grid.SetRowSpan(ticketListView, 2);
            ticketListView.HasUnevenRows = true;
            ticketListView.BackgroundColor = Color.Transparent;
            ticketListView.SetBinding(ListView.ItemsSourceProperty, new Binding(path: "TicketData"));
            ticketListView.SelectionMode = ListViewSelectionMode.None;
            ticketListView.SeparatorVisibility = SeparatorVisibility.None;

            ticketListView.Header = new Label
            {
                HeightRequest = (double)Application.Current.Resources["titleBarHeight"],
            };
#if false // the item template is LoadDataTemplate (Page_6_1_2.TicketCell)
            ticketListView.ItemTemplate = new DataTemplate(() =>
            {
                TicketCell cell = new TicketCell();
                cell.SetBinding(
                    TicketCell.TicketDataProperty,
                    new Binding(
                        ".",
                        converter: new CollectionIsAnyConverter(),
                        converterParameter: true
                    )
                );
                return cell;
            });
#endif
            // Each ticket cell (LoadDataTemplate) takes its ticket item as binding context.
            ticketListView.ItemTemplate = new DataTemplate(LoadDataTemplate);

            StackLayout listViewFooter = new StackLayout();
            listViewFooter.SetBinding(
                VisualElement.IsVisibleProperty,
                new Binding(
                    path: "TicketData",
                    converter: (IValueConverter)Application.Current.Resources["collectionIsAny"]
                )
            );
            Label noticeText = new Label();
            noticeText.Text = "點選車票即可顯示登車Qrcode";
            noticeText.HorizontalOptions = LayoutOptions.Fill;
            noticeText.HorizontalTextAlignment = TextAlignment.Center;
            noticeText.TextColor = Color.Gray;
            noticeText.SetBinding(
                Label.FontSizeProperty,
                new Binding(
                    path: "BasicFont",
                    converter: (IValueConverter)Application.Current.Resources["ConvertSize"],
                    converterParameter: "14"
                )
            );
            listViewFooter.Children.Add(noticeText);

            Button historyButton = new Button();
            historyButton.HorizontalOptions = LayoutOptions.Fill;
            historyButton.VerticalOptions = LayoutOptions.Fill;
            historyButton.Text = "歷史紀錄";
            historyButton.SetBinding(
                Button.FontSizeProperty,
                new Binding(
                    path: "BasicFont",
                    converter: (IValueConverter)Application.Current.Resources["ConvertSize"],
                    converterParameter: "16"
                )
            );
            historyButton.TextColor = (Color)Application.Current.Resources["colorMain"];
            historyButton.BackgroundColor = Color.Transparent;
            historyButton.SetBinding(Button.CommandProperty, new Binding(path: "HistoryCommand"));
            listViewFooter.Children.Add(historyButton);

            Button inputCodeButton = new Button();
            inputCodeButton.HorizontalOptions = LayoutOptions.Center;
            inputCodeButton.VerticalOptions = LayoutOptions.Fill;
            inputCodeButton.SetBinding(
                VisualElement.WidthRequestProperty,
                new Binding(
                    path: "BasicSpace",
                    converter: (IValueConverter)Application.Current.Resources["ConvertSize"],
                    converterParameter: "280"
                )
            );
            inputCodeButton.Text = "領取分票";
            inputCodeButton.SetBinding(
                Button.FontSizeProperty,
                new Binding(
                    path: "BasicFont",
                    converter: (IValueConverter)Application.Current.Resources["ConvertSize"],
                    converterParameter: "16"
                )
            );
            inputCodeButton.TextColor = Color.White;
            inputCodeButton.BackgroundColor = (Color)Application.Current.Resources["colorMain"];
            inputCodeButton.SetBinding(Button.CommandProperty, new Binding(path: "SplitCommand"));
            listViewFooter.Children.Add(inputCodeButton);

            Label kindSpace = new Label();
            kindSpace.HeightRequest = (double)Application.Current.Resources["spaceSizeMedium"];
            listViewFooter.Children.Add(kindSpace);

            ticketListView.Footer = listViewFooter;
            rootGrid.Children.Add(ticketListView);

            NavigationBar navigationBar = new NavigationBar();
            Grid.SetRow(navigationBar, 0);
            navigationBar.SetValue(NavigationBar.ShowBackProperty, false);
            rootGrid.Children.Add(navigationBar);

            ExtButton shoppingCartButton = new ExtButton();
            Grid.SetRow(shoppingCartButton, 0);
            shoppingCartButton.BackgroundColor = Color.Transparent;
            shoppingCartButton.SetBinding(Button.CommandProperty, new Binding("CartCommand"));
            shoppingCartButton.FontSize = (double)(Application.Current.Resources["fontSizeSmall"]);
            shoppingCartButton.Text = "購物車";
            shoppingCartButton.TextColor = (Color)Application.Current.Resources["colorMain"];
            shoppingCartButton.HorizontalOptions = LayoutOptions.Start;
            shoppingCartButton.WidthRequest = (double)Application.Current.Resources["fontSizeSmallX6"];
            rootGrid.Children.Add(shoppingCartButton);

            ExtButton toggleViewBack = new ExtButton();
            Grid.SetRow(toggleViewBack, 0);
            toggleViewBack.BackgroundColor = Color.Transparent;
            toggleViewBack.SetBinding(Button.CommandProperty, new Binding("BackCommand"));
            toggleViewBack.Image = "icon_header_close02";
            toggleViewBack.HorizontalOptions = LayoutOptions.End;
            toggleViewBack.VerticalOptions = LayoutOptions.Center;
            toggleViewBack.HeightRequest = (double)Application.Current.Resources["titleBarHeight"];
            toggleViewBack.WidthRequest = (double)Application.Current.Resources["titleBarHeight"];
            rootGrid.Children.Add(toggleViewBack);

            Grid buttonContainer = new Grid();
            Grid.SetRow(buttonContainer, 1);
            buttonContainer.HorizontalOptions = LayoutOptions.Center;
            buttonContainer.VerticalOptions = LayoutOptions.Start;
            buttonContainer.RowSpacing = (double)Application.Current.Resources["spaceSizeMicro"];
            buttonContainer.Padding = (double)Application.Current.Resources["spaceSizeMediumX1Point5"];
            buttonContainer.SetBinding(
                VisualElement.IsVisibleProperty,
                new Binding(path: "IsDataEmpty")
            );
            foreach (string rowSize in new[] { "195", "25", "50", "50" })
            {
                RowDefinition row = new RowDefinition();
                row.SetBinding(
                    RowDefinition.HeightProperty,
                    new Binding(
                        path: "BasicSpace",
                        converter: (IValueConverter)Application.Current.Resources["ConvertSize"],
                        converterParameter: rowSize
                    )
                );
                buttonContainer.RowDefinitions.Add(row);
            }

            CachedImage imageCart = new CachedImage();
            Grid.SetRow(imageCart, 0);
            imageCart.HorizontalOptions = LayoutOptions.Fill;
            imageCart.VerticalOptions = LayoutOptions.Fill;
            imageCart.Aspect = Aspect.AspectFit;
            imageCart.Source = "icon_cart_nostuff";
            buttonContainer.Children.Add(imageCart);

            Label noticeGotyourTicket = new Label();
            Grid.SetRow(noticeGotyourTicket, 1);
            noticeGotyourTicket.HorizontalOptions = LayoutOptions.Center;
            noticeGotyourTicket.VerticalOptions = LayoutOptions.Fill;
            noticeGotyourTicket.Text = "目前您沒有票券";
            noticeGotyourTicket.TextColor = (Color)Application.Current.Resources["colorMain"];
            noticeGotyourTicket.FontSize = (double)(Application.Current.Resources["fontSizeMedium"]);
            buttonContainer.Children.Add(noticeGotyourTicket);

            Button collectButton = new Button();
            Grid.SetRow(collectButton, 2);
            collectButton.HorizontalOptions = LayoutOptions.Fill;
            collectButton.VerticalOptions = LayoutOptions.Fill;
            collectButton.Text = "歷史紀錄";
            collectButton.SetBinding(
                Button.FontSizeProperty,
                new Binding(
                    path: "BasicFont",
                    converter: (IValueConverter)Application.Current.Resources["ConvertSize"],
                    converterParameter: "16"
                )
            );
            collectButton.TextColor = (Color)Application.Current.Resources["colorMain"];
            collectButton.BackgroundColor = Color.Transparent;
            collectButton.SetBinding(Button.CommandProperty, new Binding(path: "HistoryCommand"));
            buttonContainer.Children.Add(collectButton);

            Button useTicketButton = new Button();
            Grid.SetRow(useTicketButton, 3);
            useTicketButton.HorizontalOptions = LayoutOptions.Center;
            useTicketButton.VerticalOptions = LayoutOptions.Fill;
            useTicketButton.SetBinding(
                VisualElement.WidthRequestProperty,
                new Binding(
                    path: "BasicSpace",
                    converter: (IValueConverter)Application.Current.Resources["ConvertSize"],
                    converterParameter: "280"
                )
            );
            useTicketButton.Text = "領取分票";
            useTicketButton.SetBinding(
                Button.FontSizeProperty,
                new Binding(
                    path: "BasicFont",
                    converter: (IValueConverter)Application.Current.Resources["ConvertSize"],
                    converterParameter: "16"
                )
            );
            useTicketButton.TextColor = Color.White;
            useTicketButton.BackgroundColor = (Color)Application.Current.Resources["colorMain"];
            useTicketButton.SetBinding(Button.CommandProperty, new Binding(path: "SplitCommand"));

            buttonContainer.Children.Add(useTicketButton);
            rootGrid.Children.Add(buttonContainer);
            Content = rootGrid;
        }
    }
}
