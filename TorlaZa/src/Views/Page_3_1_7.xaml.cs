/*
 * Pairs each Entry with a Button in the same Grid. Tapping the button hides it, scrolls that Grid
 * to the centre of scrBase and focuses the Entry; when the Entry loses focus, the button comes
 * back. Each handler finds its partner only through the sender's parent Grid, taking the first
 * Button or Entry among its children, so each Grid should hold one of each.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_3_1_7 : PageBase
    {
        public Page_3_1_7()
        {
            InitializeComponent();
        }

        private void Entrys_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (sender is View v_sender)
                {
                    if (v_sender.Parent is Grid parent)
                    {
                        var temp = parent.Children.FirstOrDefault(f => f is Button);
                        if (temp is Button btnControler)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // This undoes BtnEntry_Clicked, which disabled and hid this
                                // button.
                                btnControler.IsVisible = true;
                                btnControler.IsEnabled = true;
                            });
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void BtnEntry_Clicked(object sender, EventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (sender is Button btnControler)
                    {
                        if (btnControler.Parent is Grid parent)
                        {
                            var temp = parent.Children.FirstOrDefault(f => f is Entry);
                            if (temp is Entry txtInput)
                            {
                                // The button is disabled before the await so that further taps
                                // cannot start another scroll while this one runs.
                                btnControler.IsEnabled = false;
                                await scrBase.ScrollToAsync(parent, ScrollToPosition.Center, false);
                                txtInput.Focus();
                                // The button is hidden only after focus is requested.
                                btnControler.IsVisible = false;
                            }
                        }
                    }
                });
            }
            catch (Exception)
            {
            }
        }
    }
}
