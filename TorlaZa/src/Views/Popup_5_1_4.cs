/*
 * Shows a popup that compares two membership tiers side by side. The constructor loads the XAML
 * layout and then fills two labels with rich text. Each label's text is built from spans whose
 * sizes and colours come from shared resources looked up through DataCentre. The close handler
 * removes the popup through the main navigation page.
 */
using System;

using PRISALIN.Support;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Extensions;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Popup_5_1_4 : Rg.Plugins.Popup.Pages.PopupPage
    {
        public Popup_5_1_4()
        {
            try
            {
                // Any exception thrown while loading the XAML is discarded, and construction
                // carries on to InitContent.
                InitializeComponent();
            }
            catch (Exception)
            {
            }

            // This must run after InitializeComponent, because it writes to normalLabel and
            // vipLabel, which the XAML loading creates.
            InitContent();
        }

        void InitContent()
        {
            // The spans are added in display order: tier title, spending threshold, a blank line,
            // then the rewards heading and one line per reward.
            FormattedString normalString = new FormattedString();
            normalString.Spans.Add(new Span { Text = "一般會員", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeLarge"), TextColor = DataCentre.Instance.GetStaticResourceColor("colorMain") });
            // Newline spans set no font or colour, so they use the label's own defaults.
            normalString.Spans.Add(new Span { Text = Environment.NewLine });
            normalString.Spans.Add(new Span { Text = "凡累積達", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), TextColor = Color.Gray });
            // The threshold amount gets its own span so it can be coloured with colorRed while the
            // text around it stays gray.
            normalString.Spans.Add(new Span { Text = "6,000", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), TextColor = DataCentre.Instance.GetStaticResourceColor("colorRed") });
            normalString.Spans.Add(new Span { Text = "消費金額", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), TextColor = Color.Gray });
            // Two newlines in a row leave an empty line between the threshold sentence and the
            // rewards section.
            normalString.Spans.Add(new Span { Text = Environment.NewLine });
            normalString.Spans.Add(new Span { Text = Environment.NewLine });
            normalString.Spans.Add(new Span { Text = "轉運幣與贈品", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), TextColor = DataCentre.Instance.GetStaticResourceColor("colorMain") });
            normalString.Spans.Add(new Span { Text = Environment.NewLine });
            normalString.Spans.Add(new Span { Text = "贈轉運幣200點", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), TextColor = Color.Gray });
            normalString.Spans.Add(new Span { Text = Environment.NewLine });
            normalString.Spans.Add(new Span { Text = "客運優惠券85折x3張", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), TextColor = Color.Gray });
            normalString.Spans.Add(new Span { Text = Environment.NewLine });
            normalString.Spans.Add(new Span { Text = "加值優惠券9折x2張", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), TextColor = Color.Gray });
            // Setting FormattedText replaces any text the label had from the XAML.
            normalLabel.FormattedText = normalString;

            // Same span layout as the normal tier. Only the texts differ: a 12,000 threshold
            // instead of 6,000, 300 points instead of 200, and different coupons.
            FormattedString vipString = new FormattedString();
            vipString.Spans.Add(new Span { Text = "VIP會員", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeLarge"), TextColor = DataCentre.Instance.GetStaticResourceColor("colorMain") });
            vipString.Spans.Add(new Span { Text = Environment.NewLine });
            vipString.Spans.Add(new Span { Text = "凡累積達", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), TextColor = Color.Gray });
            vipString.Spans.Add(new Span { Text = "12,000", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), TextColor = DataCentre.Instance.GetStaticResourceColor("colorRed") });
            vipString.Spans.Add(new Span { Text = "消費金額", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), TextColor = Color.Gray });
            vipString.Spans.Add(new Span { Text = Environment.NewLine });
            vipString.Spans.Add(new Span { Text = Environment.NewLine });
            vipString.Spans.Add(new Span { Text = "轉運幣與贈品", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), TextColor = DataCentre.Instance.GetStaticResourceColor("colorMain") });
            vipString.Spans.Add(new Span { Text = Environment.NewLine });
            vipString.Spans.Add(new Span { Text = "贈轉運幣300點", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), TextColor = Color.Gray });
            vipString.Spans.Add(new Span { Text = Environment.NewLine });
            vipString.Spans.Add(new Span { Text = "業者優惠券8折x3張", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), TextColor = Color.Gray });
            vipString.Spans.Add(new Span { Text = Environment.NewLine });
            vipString.Spans.Add(new Span { Text = "加值優惠券85折x2張", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), TextColor = Color.Gray });
            vipLabel.FormattedText = vipString;
        }

        //==============================
        //事件

        //關閉彈窗
        async void CloseClick(object sender, EventArgs e)
        {
            // The popup is closed only when the app's main page is a NavigationPage. Otherwise the
            // cast gives null and the click does nothing. PopPopupAsync comes from the
            // Rg.Plugins.Popup extensions imported above.
            NavigationPage navigationPage = Application.Current.MainPage as NavigationPage;
            if (navigationPage != null)
                await navigationPage.Navigation.PopPopupAsync();
        }
    }
}
