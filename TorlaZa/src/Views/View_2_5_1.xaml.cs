/*
 * A Xamarin.Forms view for entering a donation code. Tapping the button slides the scroll
 * container up and focuses the entry, and losing focus slides it back and shows the button again.
 * The entry keeps at most seven digits by undoing any other edit. A change of the view model's
 * invoice type makes the entry lose focus, which runs the same slide-back, and every handler
 * swallows its exceptions.
 */
using PRISALIN.Support;
using System;
using System.Text.RegularExpressions;
using TorlaZa.ViewModels;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_2_5_1 : ContentView
    {
        public View_2_5_1()
        {
            try
            {
                InitializeComponent();

                // Hooks invoice-type changes each time a Page_2_5_1_ViewModel becomes the binding
                // context; other context types are ignored.
                BindingContextChanged += (sb, eb) =>
                {
                    var m = BindingContext as Page_2_5_1_ViewModel;
                    if (m != null)
                    {
                        m.PropertyChanged += (s, e) =>
                        {
                            if (e.PropertyName == nameof(Page_2_5_1_ViewModel.InvoiceType))
                            {
                                txtDonationCode.Unfocus();
                            }
                        };
                    }
                };

                txtDonationCode.Unfocused += (s, e) =>
                {
                    // Runs on the main thread because it moves the scroll container and changes
                    // the button's visibility.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        scrBase.TranslateTo(scrBase.X, 0);
                        btnDonationCode.IsVisible = true;
                    });
                };
            }
            catch (Exception)
            {

            }
        }

        void BtnDonationCode_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The offset scales with BasicSpace, so a BasicSpace of 2 moves it up 260
                    // units; focus and hiding wait until the slide finishes.
                    await scrBase.TranslateTo(scrBase.X, -130 * DataCentre.Instance.BasicSpace);

                    txtDonationCode.Focus();

                    btnDonationCode.IsVisible = false;
                });
            }
            catch (Exception)
            {

            }
        }

        void TxtDonationCode_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                var entry = sender as Entry;

                if (entry != null)
                {
                    if (!entry.Text.IsEmpty())
                    {
                        // Allows zero to seven digits only; for example "12a" fails and reverts to
                        // "12", and an eighth digit is rejected the same way.
                        if (!Regex.IsMatch(entry.Text, "^[0-9]{0,7}$"))
                        {
                            // Setting Text raises TextChanged again, but the restored value
                            // already passes the pattern; a null or empty old value becomes an
                            // empty string.
                            entry.Text = string.IsNullOrEmpty(e.OldTextValue) ? "" : e.OldTextValue;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
