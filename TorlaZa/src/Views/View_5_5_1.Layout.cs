using System;
using System.Collections.Generic;
using System.Globalization;
using Toolbox.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_5_5_1 : ContentView
    {
        private ScrollView scrBase;
        private StackLayout stkBase;
        private ExtEntry addressEntry;
        private Button btnAddress;
        private Label lblInputPadding;

#if false // the constructor is View_5_5_1.xaml.cs's
        public View_5_5_1()
        {
            InitializeComponent();
            
        }
#endif

        private void InitializeComponent()
        {
            scrBase = new ScrollView { Orientation = ScrollOrientation.Vertical };
            stkBase = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = ThicknessResource("spaceSizeMicro"),
                Spacing = DoubleResource("spaceSizeMicro")
            };

            var frame = new ExtFrame
            {
                CornerRadius = 10f,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                BorderColor = Color.FromHex("#EEEEEE")
            };

            var grid = new Grid { Padding = ThicknessResource("spaceSizeMicro") };
            for (int row = 0; row < 10; row++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLengthResource("spaceSizeLargeX1Point5") });
            }

            // Row 0: name
            AddCaption(grid, "姓名", 0);
            var nameEntry = new ExtEntry
            {
                FontSize = DoubleResource("fontSizeMedium"),
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center
            };
            nameEntry.SetBinding(Entry.TextProperty, "Name");
            Grid.SetRow(nameEntry, 0);
            grid.Children.Add(nameEntry);
            AddSeparator(grid, 0);

            // Row 1: account
            AddCaption(grid, "帳號", 1);
            var accountLabel = new Label
            {
                FontSize = DoubleResource("fontSizeMedium"),
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            accountLabel.SetBinding(Label.TextProperty, "Account");
            Grid.SetRow(accountLabel, 1);
            grid.Children.Add(accountLabel);
            AddSeparator(grid, 1);

            // Row 2: email
            AddCaption(grid, "信箱", 2);
            var emailEntry = new ExtEntry
            {
                MaxLength = 50,
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center
            };
            emailEntry.SetBinding(Entry.FontSizeProperty, "EmailFontSize");
            emailEntry.SetBinding(Entry.TextProperty, "Email");
            emailEntry.SetBinding(MarginProperty, new Binding("BasicSpace", converter: (IValueConverter)Resource("ConvertPadding"), converterParameter: "60 0 0 0"));
            Grid.SetRow(emailEntry, 2);
            grid.Children.Add(emailEntry);
            AddSeparator(grid, 2);

            // Row 3: ID type
            AddCaption(grid, "身分證類別", 3);
            var idNumTypeLabel = new Label
            {
                FontSize = DoubleResource("fontSizeMedium"),
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Fill,
                VerticalTextAlignment = TextAlignment.Center
            };
            idNumTypeLabel.SetBinding(Label.TextProperty, "IDNumType");
            idNumTypeLabel.SetBinding(MarginProperty, new Binding("BasicSpace", converter: (IValueConverter)Resource("ConvertPadding"), converterParameter: "120 0 10 0"));
            AddTapCommand(idNumTypeLabel, "IDNumTypeCommand");
            Grid.SetRow(idNumTypeLabel, 3);
            grid.Children.Add(idNumTypeLabel);
            AddSeparator(grid, 3);

            // Row 4: ID number
            AddCaption(grid, "身分證字號", 4);
            var idNumEntry = new ExtEntry
            {
                MaxLength = 50,
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center
            };
            idNumEntry.SetBinding(Entry.FontSizeProperty, "EmailFontSize");
            idNumEntry.SetBinding(Entry.TextProperty, "IDNum");
            idNumEntry.SetBinding(MarginProperty, new Binding("BasicSpace", converter: (IValueConverter)Resource("ConvertPadding"), converterParameter: "120 0 0 0"));
            Grid.SetRow(idNumEntry, 4);
            grid.Children.Add(idNumEntry);
            AddSeparator(grid, 4);

            // Row 5: birthday
            AddCaption(grid, "生日", 5);
            var birthdayPicker = new DatePicker
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = DoubleResource("spaceSizeSmallX7"),
                TextColor = Color.Gray,
                FontSize = DoubleResource("fontSizeMedium"),
                Format = "yyyy/MM/dd"
            };
            birthdayPicker.SetBinding(DatePicker.DateProperty, "Birthday");
            Grid.SetRow(birthdayPicker, 5);
            grid.Children.Add(birthdayPicker);
            AddSeparator(grid, 5);

            // Row 6: gender
            AddCaption(grid, "性別", 6);
            var genderLabel = new Label
            {
                FontSize = DoubleResource("fontSizeMedium"),
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Fill,
                VerticalTextAlignment = TextAlignment.Center
            };
            genderLabel.SetBinding(Label.TextProperty, "Gender");
            AddTapCommand(genderLabel, "GenderCommand");
            Grid.SetRow(genderLabel, 6);
            grid.Children.Add(genderLabel);
            AddSeparator(grid, 6);

            // Row 7: city
            var addressCaption = AddCaption(grid, "通訊地址", 7);
            Grid.SetColumn(addressCaption, 0);
            var cityLabel = new Label
            {
                FontSize = DoubleResource("fontSizeMedium"),
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            cityLabel.SetBinding(Label.TextProperty, "City");
            AddTapCommand(cityLabel, "CityCommand");
            Grid.SetRow(cityLabel, 7);
            grid.Children.Add(cityLabel);
            AddSeparator(grid, 7);

            // Row 8: zone
            var zoneLabel = new Label
            {
                FontSize = DoubleResource("fontSizeMedium"),
                TextColor = Color.Gray,
                MinimumWidthRequest = DoubleResource("spaceSizeMediumX2"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            zoneLabel.SetBinding(Label.TextProperty, "Zone");
            AddTapCommand(zoneLabel, "ZoneCommand");
            Grid.SetRow(zoneLabel, 8);
            grid.Children.Add(zoneLabel);
            AddSeparator(grid, 8);

            // Row 9: address
            addressEntry = new ExtEntry
            {
                FontSize = DoubleResource("fontSizeMedium"),
                MaxLength = 50,
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center
            };
            addressEntry.SetBinding(Entry.TextProperty, "Address");
            Grid.SetRow(addressEntry, 9);
            grid.Children.Add(addressEntry);

            btnAddress = new Button
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                IsVisible = true,
                BackgroundColor = Color.Transparent
            };
            btnAddress.Clicked += btnAddress_Clicked;
            Grid.SetRow(btnAddress, 9);
            grid.Children.Add(btnAddress);
            AddSeparator(grid, 9);

            frame.Content = grid;
            stkBase.Children.Add(frame);

            stkBase.Children.Add(new Label
            {
                FontSize = DoubleResource("fontSizeSmall"),
                Text = "為維護您的會員權益及搭車實名制安全\n會員資料請確實填寫",
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            });

            stkBase.Children.Add(CreateActionButton("確認修改", "UpdateUserCommand"));
            stkBase.Children.Add(CreateActionButton("修改密碼", "ModifyPasswordCommand"));

            lblInputPadding = new Label
            {
                HeightRequest = DoubleResource("spaceSizeLargeX8"),
                Text = "申請刪除會員",
                TextDecorations = TextDecorations.Underline,
                FontSize = DoubleResource("fontSizeSmall"),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                IsVisible = true
            };
            AddTapCommand(lblInputPadding, "DeleteMemberCommand");
            stkBase.Children.Add(lblInputPadding);

            scrBase.Content = stkBase;
            Content = scrBase;
        }

        private Label AddCaption(Grid grid, string text, int row)
        {
            var caption = new Label
            {
                FontSize = DoubleResource("fontSizeMedium"),
                Text = text,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(caption, row);
            grid.Children.Add(caption);
            return caption;
        }

        private static void AddSeparator(Grid grid, int row)
        {
            // The separator is placed in the row it underlines, aligned to the bottom of that row.
            var separator = new Label
            {
                BackgroundColor = Color.Silver,
                HeightRequest = 1d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(separator, row);
            grid.Children.Add(separator);
        }

        private static void AddTapCommand(View view, string commandPath)
        {
            var tap = new TapGestureRecognizer();
            // The binding has no source of its own, so the command resolves against the
            // BindingContext, which the recognizer takes from its view.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            view.GestureRecognizers.Add(tap);
        }

        private ExtButton CreateActionButton(string text, string commandPath)
        {
            var button = new ExtButton
            {
                BackgroundColor = (Color)Resource("colorMain"),
                HorizontalOptions = LayoutOptions.Center,
                FontSize = DoubleResource("fontSizeMedium"),
                Text = text,
                TextColor = Color.White
            };
            // Sets the corner radius to square corners.
            button.SetValue(Button.BorderRadiusProperty, 0);
            button.SetBinding(Button.CommandProperty, commandPath);
            button.SetBinding(WidthRequestProperty, new Binding("BasicSpace", converter: (IValueConverter)Resource("ConvertSize"), converterParameter: "280"));
            button.SetBinding(HeightRequestProperty, new Binding("BasicSpace", converter: (IValueConverter)Resource("ConvertSize"), converterParameter: "45"));
            return button;
        }

        /// <summary>
        /// Looks up the key in this view's own resources first, then in the application's, so a
        /// local entry overrides the app-wide one. A key in neither throws KeyNotFoundException
        /// while the view is being built.
        /// </summary>
        private object Resource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        private double DoubleResource(string key)
        {
            // Parsed with the invariant culture, so a string resource such as "1.5" reads the same
            // on devices with a comma decimal separator.
            return Convert.ToDouble(Resource(key), CultureInfo.InvariantCulture);
        }

        private Thickness ThicknessResource(string key)
        {
            object value = Resource(key);
            return value is Thickness thickness ? thickness : new Thickness(Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }

        private GridLength GridLengthResource(string key)
        {
            object value = Resource(key);
            // A number becomes an absolute GridLength, so every grid row gets the same fixed
            // height from one resource.
            return value is GridLength length ? length : new GridLength(Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }
    }
}
