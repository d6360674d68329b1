/*
 * Popup page that shows a slogan and raises Confirmed when its confirm handler runs, after sizing
 * a round check button at construction.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Popup_0_2_4 : PopupPage
    {
        public event EventHandler Confirmed;

        public string Slogan { set => sloganLabel.Text = value; }

        public Popup_0_2_4 ()
        {
            try
            {
                InitializeComponent ();

                Device.BeginInvokeOnMainThread(() =>
                {
                    // The resource size is rounded to a whole radius and the button is made twice
                    // that wide and high, so it draws as a circle: 12.4 gives radius 12 and a 24
                    // by 24 button.
                    var cornerRadius = Convert.ToInt32(Math.Round(PRISALIN.Support.DataCentre.Instance.GetStaticResourceSize("spaceSizeMediumX2")));
                    btnCheckBackGround.CornerRadius = cornerRadius;
                    btnCheckBackGround.WidthRequest = cornerRadius * 2;
                    btnCheckBackGround.HeightRequest = cornerRadius * 2;
                });
            }
            catch (Exception) { }
        }

        private void OnConfirmClick(object sender, EventArgs e)
        {
            // Passes the original sender and arguments through unchanged, and does nothing when no
            // handler is subscribed.
            Confirmed?.Invoke(sender, e);
        }
    }
}
