using Newtonsoft.Json;
using System;

using Utility;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PRISALIN.Support;
#if false // namespaces this app does not have
using TorlaZa.Resx;
using TorlaZa.Modes;
#endif
using TorlaZa.ViewModels;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_2_5_2 : ContentView
    {
        public View_2_5_2()
        {
            try
            {
                InitializeComponent();

                BindingContextChanged += (sb, eb) =>
                {
                    if (BindingContext is Page_2_5_1_ViewModel vm)
                    {
                        vm.PropertyChanged += (s, e) => {

                            // Unfocusing raises each Unfocused handler, which slides the form back
                            // to 0 and restores its button.
                            if (e.PropertyName == nameof(Page_2_5_1_ViewModel.InvoiceType))
                            {
                                txtCertificateText.Unfocus();
                                txtPhoneCodeText.Unfocus();
                                txtStreetName.Unfocus();
                            }
                        };
                    }
                };

                txtCertificateText.Unfocused += (s, e) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Not awaited, so the button becomes tappable again while the slide is
                        // still running.
                        scrBase.TranslateTo(scrBase.X, 0D, 250);
                        btnCertificateText.InputTransparent = false;
                    });
                };

                txtPhoneCodeText.Unfocused += (s, e) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        scrBase.TranslateTo(scrBase.X, 0D, 250);
                        btnPhoneCodeText.InputTransparent = false;
                    });
                };

                txtStreetName.Unfocused += (s, e) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        scrBase.TranslateTo(scrBase.X, 0D, 250);
                        btnStreetName.InputTransparent = false;
                    });
                };
            }
            catch (Exception ex)
            {
            }
        }

        private void BtnStreetName_Clicked(object sender, EventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The slide is awaited before Focus so the form has already moved up when the
                    // keyboard opens. The offset scales with BasicSpace: at 2 it is -260.
                    await scrBase.TranslateTo(scrBase.X, -130 * DataCentre.Instance.BasicSpace, 250);
                    txtStreetName.Focus();
                    // Stays transparent while the entry is being edited. The Unfocused handler
                    // sets it back to false.
                    btnStreetName.InputTransparent = true;
                });
            }
            catch (Exception ex)
            {
            }
        }

        private void BtnPhoneCodeText_Clicked(object sender, EventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await scrBase.TranslateTo(scrBase.X, -130 * DataCentre.Instance.BasicSpace, 250);
                    txtPhoneCodeText.Focus();
                    btnPhoneCodeText.InputTransparent = true;
                });
            }
            catch (Exception ex)
            {
            }
        }

        private void BtnCertificateText_Clicked(object sender, EventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await scrBase.TranslateTo(scrBase.X, -130 * DataCentre.Instance.BasicSpace, 250);
                    txtCertificateText.Focus();
                    btnCertificateText.InputTransparent = true;
                });
            }
            catch (Exception ex)
            {
            }
        }

        private void TxtPhoneCodeText_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Assigning Text raises TextChanged again. The second pass produces the same
                // string, so no further change is raised. Full-width slash and plus are mapped to
                // their ASCII forms. A null NewTextValue throws, and the catch swallows it.
                if (sender is Entry txt)
                    txt.Text = e.NewTextValue
                            .ToUpperInvariant()
                            .Replace("／", "/")
                            .Replace("＋", "+");
            }
            catch (Exception ex)
            {
            }
        }

        private void TxtCertificateText_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Same re-entry as the phone code handler: the uppercased text raises TextChanged
                // once more with no further change.
                if (sender is Entry txt)
                    txt.Text = e.NewTextValue.ToUpperInvariant();
            }
            catch (Exception ex)
            {
            }
        }
    }
}
