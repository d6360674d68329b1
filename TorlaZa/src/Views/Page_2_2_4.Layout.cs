/*
 * Builds the page's view tree in code and then sets it as Content. Five seat columns bind to
 * SeatsColumn_1 through SeatsColumn_5 and build their items through the loader classes. A dimming
 * overlay is shown while the original-ticket view's IsExpand is true.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Toolbox.Controls;

namespace TorlaZa.Views
{
    public partial class Page_2_2_4 : PageBase
    {
        private ScrollView scrBase;
        private View_2_2_OriginalTicket viewOriginalTicket;

        private void InitializeComponent()
        {
            var rootGrid = new Grid();
            var scrollView = new ScrollView();
            var content = new StackLayout();
            var seatArea = new Grid();
            var seatGrid = new Grid();
            var legendGrid = new Grid();
            var navigationBar = new NavigationBar();
            var overlay = new Label();
            var originalTicket = new View_2_2_OriginalTicket();
            var submitButton = new Button();

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("scrBase", scrollView);
            if (scrollView.StyleId == null)
                scrollView.StyleId = "scrBase";
            nameScope.RegisterName("viewOriginalTicket", originalTicket);
            if (originalTicket.StyleId == null)
                originalTicket.StyleId = "viewOriginalTicket";
            this.scrBase = scrollView;
            this.viewOriginalTicket = originalTicket;

            rootGrid.RowSpacing = 0.0;
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GetStaticResource<double>("titleBarHeight") });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GetStaticResource<double>("spaceSizeSmallX3") });

            Grid.SetRow(scrollView, 1);
            scrollView.HorizontalOptions = LayoutOptions.Fill;
            scrollView.VerticalOptions = LayoutOptions.Fill;

            seatArea.HorizontalOptions = LayoutOptions.Fill;
            seatArea.Padding = GetStaticResource<double>("spaceSizeMicro");
            seatArea.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            seatArea.ColumnDefinitions.Add(new ColumnDefinition { Width = GetStaticResource<double>("spaceSizeMediumX10") });
            seatArea.ColumnDefinitions.Add(new ColumnDefinition());

            var busFrame = new ExtBoxView();
            busFrame.SetValue(Grid.ColumnProperty, 0);
            busFrame.SetValue(ExtBoxView.RadiusProperty, 5f);
            busFrame.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            busFrame.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
            busFrame.SetValue(ExtBoxView.FillColorProperty, Color.White);
            busFrame.SetValue(ExtBoxView.StrokeColorProperty, Color.Gray);
            busFrame.SetValue(ExtBoxView.LineWidthProperty, 0.5f);
            seatArea.Children.Add(busFrame);

            Grid.SetColumn(seatGrid, 0);
            seatGrid.ColumnSpacing = GetStaticResource<double>("spaceSizeMicroX0Point4");
            seatGrid.RowSpacing = GetStaticResource<double>("spaceSizeMicro");
            seatGrid.Padding = GetStaticResource<double>("spaceSizeMicroX0Point8");
            seatGrid.RowDefinitions.Add(new RowDefinition { Height = GetStaticResource<double>("spaceSizeSmallX2") });
            seatGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            seatGrid.ColumnDefinitions.Add(new ColumnDefinition());
            seatGrid.ColumnDefinitions.Add(new ColumnDefinition());
            seatGrid.ColumnDefinitions.Add(new ColumnDefinition());
            seatGrid.ColumnDefinitions.Add(new ColumnDefinition());
            seatGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var driverLabel = new Label();
            Grid.SetRow(driverLabel, 0);
            Grid.SetColumnSpan(driverLabel, 3);
            driverLabel.WidthRequest = GetStaticResource<double>("spaceSizeLargeX3");
            driverLabel.Text = "駕駛";
            driverLabel.BackgroundColor = new Color(0.8470588326454163, 0.8470588326454163, 0.8470588326454163, 1.0);
            driverLabel.TextColor = Color.Black;
            driverLabel.FontSize = GetStaticResource<double>("fontSizeSmall");
            driverLabel.HorizontalOptions = LayoutOptions.Start;
            driverLabel.VerticalOptions = LayoutOptions.Fill;
            driverLabel.HorizontalTextAlignment = TextAlignment.Center;
            driverLabel.VerticalTextAlignment = TextAlignment.Center;
            seatGrid.Children.Add(driverLabel);

            var doorLabel = new Label();
            Grid.SetRow(doorLabel, 0);
            Grid.SetColumn(doorLabel, 3);
            Grid.SetColumnSpan(doorLabel, 2);
            doorLabel.Text = "上車處";
            doorLabel.BackgroundColor = Color.Transparent;
            doorLabel.TextColor = Color.Black;
            doorLabel.FontSize = GetStaticResource<double>("fontSizeSmall");
            doorLabel.VerticalOptions = LayoutOptions.Fill;
            doorLabel.HorizontalTextAlignment = TextAlignment.Start;
            doorLabel.VerticalTextAlignment = TextAlignment.Center;
            seatGrid.Children.Add(doorLabel);

            var doorMark = new Label();
            Grid.SetRow(doorMark, 0);
            Grid.SetColumn(doorMark, 4);
            doorMark.WidthRequest = GetStaticResource<double>("spaceSizeMicroX0Point5");
            doorMark.BackgroundColor = new Color(0.8470588326454163, 0.8470588326454163, 0.8470588326454163, 1.0);
            doorMark.HorizontalOptions = LayoutOptions.End;
            doorMark.VerticalOptions = LayoutOptions.Fill;
            seatGrid.Children.Add(doorMark);

            var seatsColumn1 = new ExtStackLayout();
            Grid.SetRow(seatsColumn1, 1);
            Grid.SetColumn(seatsColumn1, 0);
            seatsColumn1.Spacing = GetStaticResource<double>("spaceSizeMicroX0Point4");
            seatsColumn1.SetBinding(ExtStackLayout.ItemsSourceProperty, new Binding("SeatsColumn_1"));
            var seatsColumn1Template = new DataTemplate();
            ((IDataTemplate)seatsColumn1Template).LoadTemplate = new SeatsColumn1TemplateLoader
            {
                parentValues = new object[] { seatsColumn1Template, seatsColumn1, seatGrid, seatArea, content, scrollView, rootGrid, this },
                root = this
            }.LoadDataTemplate;
            seatsColumn1.SetValue(ExtStackLayout.ItemTemplateProperty, seatsColumn1Template);
            seatGrid.Children.Add(seatsColumn1);

            var seatsColumn2 = new ExtStackLayout();
            Grid.SetRow(seatsColumn2, 1);
            Grid.SetColumn(seatsColumn2, 1);
            seatsColumn2.Spacing = GetStaticResource<double>("spaceSizeMicroX0Point4");
            seatsColumn2.SetBinding(ExtStackLayout.ItemsSourceProperty, new Binding("SeatsColumn_2"));
            var seatsColumn2Template = new DataTemplate();
            ((IDataTemplate)seatsColumn2Template).LoadTemplate = new SeatsColumn2TemplateLoader
            {
                parentValues = new object[] { seatsColumn2Template, seatsColumn2, seatGrid, seatArea, content, scrollView, rootGrid, this },
                root = this
            }.LoadDataTemplate;
            seatsColumn2.SetValue(ExtStackLayout.ItemTemplateProperty, seatsColumn2Template);
            seatGrid.Children.Add(seatsColumn2);

            var aisleLabel = new Label();
            Grid.SetRow(aisleLabel, 1);
            Grid.SetColumn(aisleLabel, 2);
            aisleLabel.HorizontalOptions = LayoutOptions.Fill;
            aisleLabel.VerticalOptions = LayoutOptions.Center;
            aisleLabel.Text = "走\n\n道";
            aisleLabel.BackgroundColor = Color.Transparent;
            aisleLabel.HorizontalTextAlignment = TextAlignment.Center;
            aisleLabel.VerticalTextAlignment = TextAlignment.Center;
            aisleLabel.InputTransparent = true;
            aisleLabel.TextColor = Color.Black;
            aisleLabel.FontSize = GetStaticResource<double>("fontSizeSmall");
            seatGrid.Children.Add(aisleLabel);

            var seatsColumn3 = new ExtStackLayout();
            Grid.SetRow(seatsColumn3, 1);
            Grid.SetColumn(seatsColumn3, 2);
            seatsColumn3.Spacing = GetStaticResource<double>("spaceSizeMicroX0Point4");
            seatsColumn3.SetBinding(ExtStackLayout.ItemsSourceProperty, new Binding("SeatsColumn_3"));
            var seatsColumn3Template = new DataTemplate();
            ((IDataTemplate)seatsColumn3Template).LoadTemplate = new SeatsColumn3TemplateLoader
            {
                parentValues = new object[] { seatsColumn3Template, seatsColumn3, seatGrid, seatArea, content, scrollView, rootGrid, this },
                root = this
            }.LoadDataTemplate;
            seatsColumn3.SetValue(ExtStackLayout.ItemTemplateProperty, seatsColumn3Template);
            seatGrid.Children.Add(seatsColumn3);

            var seatsColumn4 = new ExtStackLayout();
            Grid.SetRow(seatsColumn4, 1);
            Grid.SetColumn(seatsColumn4, 3);
            seatsColumn4.Spacing = GetStaticResource<double>("spaceSizeMicroX0Point4");
            seatsColumn4.SetBinding(ExtStackLayout.ItemsSourceProperty, new Binding("SeatsColumn_4"));
            var seatsColumn4Template = new DataTemplate();
            ((IDataTemplate)seatsColumn4Template).LoadTemplate = new SeatsColumn4TemplateLoader
            {
                parentValues = new object[] { seatsColumn4Template, seatsColumn4, seatGrid, seatArea, content, scrollView, rootGrid, this },
                root = this
            }.LoadDataTemplate;
            seatsColumn4.SetValue(ExtStackLayout.ItemTemplateProperty, seatsColumn4Template);
            seatGrid.Children.Add(seatsColumn4);

            var seatsColumn5 = new ExtStackLayout();
            Grid.SetRow(seatsColumn5, 1);
            Grid.SetColumn(seatsColumn5, 4);
            seatsColumn5.Spacing = GetStaticResource<double>("spaceSizeMicroX0Point4");
            seatsColumn5.SetBinding(ExtStackLayout.ItemsSourceProperty, new Binding("SeatsColumn_5"));
            seatsColumn5.TemplateCreated += new EventHandler(this.BusSeats_TemplateCreated);
            var seatsColumn5Template = new DataTemplate();
            ((IDataTemplate)seatsColumn5Template).LoadTemplate = new SeatsColumn5TemplateLoader
            {
                parentValues = new object[] { seatsColumn5Template, seatsColumn5, seatGrid, seatArea, content, scrollView, rootGrid, this },
                root = this
            }.LoadDataTemplate;
            seatsColumn5.SetValue(ExtStackLayout.ItemTemplateProperty, seatsColumn5Template);
            seatGrid.Children.Add(seatsColumn5);

            seatArea.Children.Add(seatGrid);

            Grid.SetColumn(legendGrid, 1);
            legendGrid.HorizontalOptions = LayoutOptions.End;
            legendGrid.VerticalOptions = LayoutOptions.End;
            legendGrid.RowSpacing = GetStaticResource<double>("spaceSizeMicroX0Point5");
            legendGrid.ColumnSpacing = GetStaticResource<double>("spaceSizeMicroX0Point5");
            legendGrid.RowDefinitions.Add(new RowDefinition { Height = GetStaticResource<double>("spaceSizeMediumX1Point5") });
            legendGrid.RowDefinitions.Add(new RowDefinition { Height = GetStaticResource<double>("spaceSizeMediumX1Point5") });
            legendGrid.RowDefinitions.Add(new RowDefinition { Height = GetStaticResource<double>("spaceSizeMediumX1Point5") });
            legendGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GetStaticResource<double>("spaceSizeMediumX1Point5") });
            legendGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var soldMark = new Label();
            Grid.SetRow(soldMark, 0);
            Grid.SetColumn(soldMark, 0);
            soldMark.BackgroundColor = new Color(0.8156862854957581, 0.007843137718737125, 0.10588235408067703, 1.0);
            soldMark.HorizontalOptions = LayoutOptions.Fill;
            soldMark.VerticalOptions = LayoutOptions.Fill;
            legendGrid.Children.Add(soldMark);

            var soldLabel = new Label();
            Grid.SetRow(soldLabel, 0);
            Grid.SetColumn(soldLabel, 1);
            soldLabel.HorizontalOptions = LayoutOptions.Fill;
            soldLabel.VerticalOptions = LayoutOptions.Fill;
            soldLabel.HorizontalTextAlignment = TextAlignment.Start;
            soldLabel.VerticalTextAlignment = TextAlignment.Center;
            soldLabel.Text = "售出";
            soldLabel.FontSize = GetStaticResource<double>("fontSizeMicro");
            legendGrid.Children.Add(soldLabel);

            var freeMark = new Label();
            Grid.SetRow(freeMark, 1);
            Grid.SetColumn(freeMark, 0);
            freeMark.BackgroundColor = new Color(0.7254902124404907, 0.7254902124404907, 0.7254902124404907, 1.0);
            freeMark.HorizontalOptions = LayoutOptions.Fill;
            freeMark.VerticalOptions = LayoutOptions.Fill;
            legendGrid.Children.Add(freeMark);

            var freeLabel = new Label();
            Grid.SetRow(freeLabel, 1);
            Grid.SetColumn(freeLabel, 1);
            freeLabel.HorizontalOptions = LayoutOptions.Fill;
            freeLabel.VerticalOptions = LayoutOptions.Fill;
            freeLabel.HorizontalTextAlignment = TextAlignment.Start;
            freeLabel.VerticalTextAlignment = TextAlignment.Center;
            freeLabel.Text = "空位";
            freeLabel.FontSize = GetStaticResource<double>("fontSizeMicro");
            legendGrid.Children.Add(freeLabel);

            var selectedMark = new Label();
            Grid.SetRow(selectedMark, 2);
            Grid.SetColumn(selectedMark, 0);
            selectedMark.BackgroundColor = new Color(0.35686275362968445, 0.772549033164978, 0.9372549057006836, 1.0);
            selectedMark.HorizontalOptions = LayoutOptions.Fill;
            selectedMark.VerticalOptions = LayoutOptions.Fill;
            legendGrid.Children.Add(selectedMark);

            var selectedLabel = new Label();
            Grid.SetRow(selectedLabel, 2);
            Grid.SetColumn(selectedLabel, 1);
            selectedLabel.HorizontalOptions = LayoutOptions.Fill;
            selectedLabel.VerticalOptions = LayoutOptions.Fill;
            selectedLabel.HorizontalTextAlignment = TextAlignment.Start;
            selectedLabel.VerticalTextAlignment = TextAlignment.Center;
            selectedLabel.Text = "選定";
            selectedLabel.FontSize = GetStaticResource<double>("fontSizeMicro");
            legendGrid.Children.Add(selectedLabel);

            seatArea.Children.Add(legendGrid);
            content.Children.Add(seatArea);

            var subtotalView = new ContentView();
            subtotalView.Padding = new Thickness(0, GetStaticResource<double>("spaceSizeMicro"), 0, 0);
            var subtotalLabel = new Label();
            subtotalLabel.HorizontalOptions = LayoutOptions.Center;
            subtotalLabel.VerticalOptions = LayoutOptions.Center;
            subtotalLabel.HorizontalTextAlignment = TextAlignment.Center;
            subtotalLabel.VerticalTextAlignment = TextAlignment.Center;
            subtotalLabel.SetBinding(Label.FormattedTextProperty, new Binding("SeatsSubtotal"));
            subtotalView.Content = subtotalLabel;
            content.Children.Add(subtotalView);

            var notesView = new ContentView();
            notesView.Padding = new Thickness(
                GetStaticResource<double>("spaceSizeMicro"),
                GetStaticResource<double>("spaceSizeSmall"),
                GetStaticResource<double>("spaceSizeMicro"),
                0);
            var notesLabel = new Label();
            notesLabel.HorizontalOptions = LayoutOptions.Start;
            notesLabel.VerticalOptions = LayoutOptions.Start;
            notesLabel.FontSize = GetStaticResource<double>("fontSizeSmall");
            notesLabel.Text = "注意事項                                \n．請選定欲乘坐的座位，若欲選取其他座位                                \n\u3000請先取消已選取座位，謝謝。                                \n．實際座位排列可能因業者車輛調度而有所                                \n\u3000不同。";
            notesView.Content = notesLabel;
            content.Children.Add(notesView);

            var bottomSpacer = new Label();
            bottomSpacer.HeightRequest = GetStaticResource<double>("titleBarHeight");
            content.Children.Add(bottomSpacer);

            scrollView.Content = content;
            rootGrid.Children.Add(scrollView);

            Grid.SetRow(navigationBar, 0);
            rootGrid.Children.Add(navigationBar);

            Grid.SetRowSpan(overlay, 2);
            overlay.BackgroundColor = new Color(0.0, 0.0, 0.0, 0.4000000059604645);
            overlay.HorizontalOptions = LayoutOptions.Fill;
            overlay.VerticalOptions = LayoutOptions.Fill;
            overlay.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExpand", source: originalTicket));
            rootGrid.Children.Add(overlay);

            Grid.SetRow(originalTicket, 1);
            originalTicket.SetBinding(BindableObject.BindingContextProperty, new Binding("OldTicketData"));
            rootGrid.Children.Add(originalTicket);

            Grid.SetRow(submitButton, 2);
            submitButton.HorizontalOptions = LayoutOptions.Fill;
            submitButton.VerticalOptions = LayoutOptions.Fill;
            submitButton.CornerRadius = 0;
            submitButton.FontSize = GetStaticResource<double>("fontSizeMedium");
            submitButton.Text = "確認";
            submitButton.TextColor = Color.White;
            submitButton.BackgroundColor = GetStaticResource<Color>("colorMain");
            submitButton.SetBinding(Button.CommandProperty, new Binding("SubmitCommand"));
            rootGrid.Children.Add(submitButton);

            this.Content = rootGrid;
        }

        private T GetStaticResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            // Falls back to the application resources; a key missing there throws, and a value of
            // another type fails the cast.
            return (T)Application.Current.Resources[key];
        }

        private class SeatsColumnTemplateLoader
        {
            internal Page_2_2_4 root;
            internal object[] parentValues;

            /// <summary>
            /// Each item gets a fresh CreateSeatTemplate result; parentValues is never read.
            /// </summary>
            internal object LoadDataTemplate() => root.CreateSeatTemplate().CreateContent();
        }

        private sealed class SeatsColumn1TemplateLoader : SeatsColumnTemplateLoader { }
        private sealed class SeatsColumn2TemplateLoader : SeatsColumnTemplateLoader { }
        private sealed class SeatsColumn3TemplateLoader : SeatsColumnTemplateLoader { }
        private sealed class SeatsColumn4TemplateLoader : SeatsColumnTemplateLoader { }
        private sealed class SeatsColumn5TemplateLoader : SeatsColumnTemplateLoader { }
    }
}
