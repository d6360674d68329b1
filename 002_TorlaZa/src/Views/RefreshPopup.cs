using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace TorlaZa.Views
{
    /// <summary>
    /// Tells the user the data could not be loaded. closeOnBackground lets a tap outside the box
    /// close it; otherwise only the button does.
    /// </summary>
    public class RefreshPopup : PopupPage
    {
        public RefreshPopup(bool closeOnBackground)
        {
            CloseWhenBackgroundIsClicked = closeOnBackground;

            var button = new Button { Text = "確認", TextColor = Color.White, BackgroundColor = Color.FromHex("#3c95f0") };
            button.Clicked += async (s, e) => await PopupNavigation.Instance.RemovePageAsync(this);

            Content = new Frame
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                CornerRadius = 8,
                Content = new StackLayout
                {
                    Children =
                    {
                        new Label { Text = "資料載入失敗，請確認網路連線後重新整理", TextColor = Color.Black, HorizontalTextAlignment = TextAlignment.Center },
                        button
                    }
                }
            };
        }
    }
}
