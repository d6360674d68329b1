using System;
using Toolbox.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    #if false // one [XamlCompilation] per class: View_2_5_1.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
    #endif
    public partial class View_2_5_1 : ContentView
    {
        private ScrollView scrBase;
        private StackLayout stkBase;
        private ExtEntry txtDonationCode;
        private Button btnDonationCode;
        private Label lblInputPadding;

        #if false // repeat of the constructor in View_2_5_1.xaml.cs
        public View_2_5_1()
        {
            InitializeComponent();
        }
        #endif

        private void InitializeComponent()
        {
            var convertSize = GetResource<IValueConverter>("ConvertSize");
            var convertVisible = GetResource<IValueConverter>("convertIntToRadioButtonVisible");

            var grdContent = new Grid();
            grdContent.SetBinding(Grid.RowSpacingProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "20"));
            grdContent.SetBinding(Xamarin.Forms.Layout.PaddingProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "15"));

            var rowOptions = new RowDefinition();
            rowOptions.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "147"));
            grdContent.RowDefinitions.Add(rowOptions);

            var rowCode = new RowDefinition();
            rowCode.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "60"));
            grdContent.RowDefinitions.Add(rowCode);

            grdContent.Children.Add(new Template_2_1_2_TicketOrderBackGround());

            var grdDonationType = new Grid();
            grdDonationType.SetBinding(Xamarin.Forms.Layout.PaddingProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "20"));
            grdDonationType.SetBinding(Grid.ColumnSpacingProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "10"));
            grdDonationType.SetBinding(Grid.RowSpacingProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "15"));

            var colRadio = new ColumnDefinition();
            colRadio.SetBinding(ColumnDefinition.WidthProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "35"));
            grdDonationType.ColumnDefinitions.Add(colRadio);
            grdDonationType.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            grdDonationType.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grdDonationType.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grdDonationType.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            AddDonationOption(grdDonationType, 0, "財團法人創世社會福利基金會", convertSize, convertVisible);
            AddDonationOption(grdDonationType, 1, "社團法人台灣一起夢想公益協會", convertSize, convertVisible);
            AddDonationOption(grdDonationType, 2, "其他社福團體", convertSize, convertVisible);

            grdContent.Children.Add(grdDonationType);

            var grdDonationCode = new Grid();
            Grid.SetRow(grdDonationCode, 1);
            grdDonationCode.SetBinding(VisualElement.IsVisibleProperty, new Binding("InvoiceDonationType", converter: convertVisible, converterParameter: "2"));

            grdDonationCode.Children.Add(new Image
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.Fill,
                Source = "btn_bg_full"
            });

            var grdDonationCodeInput = new Grid
            {
                Padding = GetResource<double>("spaceSizeMicro")
            };

            txtDonationCode = new ExtEntry();
            txtDonationCode.SetBinding(Entry.FontSizeProperty, new Binding("BasicFont", converter: convertSize, converterParameter: "20"));
            txtDonationCode.Keyboard = Keyboard.Numeric;
            txtDonationCode.Placeholder = "請輸入捐贈碼3~7碼";
            txtDonationCode.PlaceholderColor = GetResource<Color>("colorLightGray");
            txtDonationCode.MaxLength = 7;
            txtDonationCode.SetBinding(Entry.TextProperty, "DonationCode");
            txtDonationCode.TextColor = Color.Black;
            txtDonationCode.VerticalOptions = LayoutOptions.Center;
            txtDonationCode.TextChanged += TxtDonationCode_TextChanged;
            grdDonationCodeInput.Children.Add(txtDonationCode);

            btnDonationCode = new Button
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent
            };
            btnDonationCode.Clicked += BtnDonationCode_Clicked;
            grdDonationCodeInput.Children.Add(btnDonationCode);

            grdDonationCode.Children.Add(grdDonationCodeInput);
            grdContent.Children.Add(grdDonationCode);

            stkBase = new StackLayout();
            stkBase.Children.Add(grdContent);

            lblInputPadding = new Label
            {
                HeightRequest = GetResource<double>("spaceSizeLargeX8"),
                IsVisible = true
            };
            stkBase.Children.Add(lblInputPadding);

            scrBase = new ScrollView
            {
                Content = stkBase
            };

            Content = scrBase;
        }

        /// <summary>
        /// Adds one radio option in the given row: a bordered ring, a filled dot shown only when
        /// InvoiceDonationType matches this row, the name label, and a transparent tap target over
        /// the label.
        /// </summary>
        private static void AddDonationOption(Grid grid, int row, string text, IValueConverter convertSize, IValueConverter convertVisible)
        {
            // The row index doubles as the command parameter and the visibility parameter, so row
            // 2 ("other") is also the value that shows the donation code row.
            string parameter = row.ToString();

            var btnRadio = new ExtButton();
            Grid.SetColumn(btnRadio, 0);
            Grid.SetRow(btnRadio, row);
            btnRadio.BackgroundColor = Color.White;
            btnRadio.BorderWidth = 1;
            btnRadio.BorderColor = Color.Gray;
            btnRadio.SetBinding(Button.BorderRadiusProperty, "RadioButtonRadius");
            btnRadio.SetBinding(Button.CommandProperty, "DonationTypeCommand");
            btnRadio.CommandParameter = parameter;
            btnRadio.SetBinding(VisualElement.HeightRequestProperty, new Binding("RadioButtonRadius", converter: convertSize, converterParameter: "2"));
            btnRadio.SetBinding(VisualElement.WidthRequestProperty, new Binding("RadioButtonRadius", converter: convertSize, converterParameter: "2"));
            btnRadio.HorizontalOptions = LayoutOptions.Center;
            btnRadio.VerticalOptions = LayoutOptions.Center;
            grid.Children.Add(btnRadio);

            var btnChecked = new ExtButton();
            Grid.SetColumn(btnChecked, 0);
            Grid.SetRow(btnChecked, row);
            // Shrinks the dot so the ring's border stays visible around it.
            btnChecked.Scale = 0.825;
            btnChecked.BackgroundColor = GetResource<Color>("colorMain");
            btnChecked.SetBinding(Button.BorderRadiusProperty, "RadioButtonRadius");
            // The dot sits on top of the ring because it is added later, so it must let taps
            // through to the ring's command.
            btnChecked.InputTransparent = true;
            btnChecked.SetBinding(VisualElement.IsVisibleProperty, new Binding("InvoiceDonationType", converter: convertVisible, converterParameter: parameter));
            btnChecked.SetBinding(VisualElement.HeightRequestProperty, new Binding("RadioButtonRadius", converter: convertSize, converterParameter: "2"));
            btnChecked.SetBinding(VisualElement.WidthRequestProperty, new Binding("RadioButtonRadius", converter: convertSize, converterParameter: "2"));
            btnChecked.HorizontalOptions = LayoutOptions.Center;
            btnChecked.VerticalOptions = LayoutOptions.Center;
            grid.Children.Add(btnChecked);

            var lblName = new Label();
            Grid.SetColumn(lblName, 1);
            Grid.SetRow(lblName, row);
            lblName.SetBinding(Label.FontSizeProperty, new Binding("BasicFont", converter: convertSize, converterParameter: "18"));
            lblName.Text = text;
            lblName.TextColor = Color.Gray;
            lblName.VerticalOptions = LayoutOptions.Center;
            lblName.VerticalTextAlignment = TextAlignment.Center;
            grid.Children.Add(lblName);

            // Transparent button over the label makes the name itself selectable with the same
            // command and parameter.
            var btnName = new Button();
            Grid.SetColumn(btnName, 1);
            Grid.SetRow(btnName, row);
            btnName.BackgroundColor = Color.Transparent;
            btnName.HorizontalOptions = LayoutOptions.Fill;
            btnName.VerticalOptions = LayoutOptions.Fill;
            btnName.SetBinding(Button.CommandProperty, "DonationTypeCommand");
            btnName.CommandParameter = parameter;
            grid.Children.Add(btnName);
        }

        private static T GetResource<T>(string key)
        {
            // A missing key throws KeyNotFoundException; a value of another type throws
            // InvalidCastException.
            return (T)Application.Current.Resources[key];
        }

        #if false // repeats the handlers of View_2_5_1.xaml.cs
        private void TxtDonationCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The code button stays disabled until at least three characters are entered, matching
            // the 3 to 7 digit donation code; MaxLength caps input at seven.
            if (txtDonationCode.Text.Length <= 2)
            {
                btnDonationCode.IsEnabled = false;
            }
            else
            {
                btnDonationCode.IsEnabled = true;
            }
        }

        private void BtnDonationCode_Clicked(object sender, EventArgs e)
        {
        }
        #endif
    }
}
