/*
 * Lets the user edit a description field and an email field, each hidden behind a button. Tapping
 * a button slides the scroll view up by an offset scaled by DataCentre.Instance.BasicSpace,
 * focuses the field and hides the button. When the field loses focus, the scroll view slides back
 * and the button shows again.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PRISALIN.Support;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_5_7_6 : PageBase
    {
        #region [ Init ]
        public Page_5_7_6()
        {
            InitializeComponent();

            // Undoes BtnDescription_Clicked by moving back to Y 0 over 250 ms and showing the
            // button again.
            txtDescription.Unfocused += (s, e) => {
                Device.BeginInvokeOnMainThread(() => {
                    scrBase.TranslateTo(scrBase.X, 0, 250);
                    btnDescription.IsVisible = true;
                });
            };

            txtEmail.Unfocused += (s, e) => {
                Device.BeginInvokeOnMainThread(() => {
                    scrBase.TranslateTo(scrBase.X, 0, 250);
                    btnEmail.IsVisible = true;
                });
            };
        }
        #endregion

        #region [ InputFocus ]
        private void BtnDescription_Clicked(object sender, EventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () => {
                    // Scrolls first so the description field is at the top before the whole view
                    // is lifted.
                    await scrBase.ScrollToAsync(txtDescription, ScrollToPosition.Start, false);
                    // If BasicSpace is 2, the view moves up 320 units.
                    await scrBase.TranslateTo(scrBase.X, -160 * DataCentre.Instance.BasicSpace, 250);
                    txtDescription.Focus();
                    btnDescription.IsVisible = false;
                });
            }
            catch (Exception)
            {

            }
        }

        private void BtnEmail_Clicked(object sender, EventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () => {
                    // Unlike the description handler, this one lifts the view without scrolling
                    // first, and by a smaller offset.
                    await scrBase.TranslateTo(scrBase.X, -130 * DataCentre.Instance.BasicSpace, 250);
                    txtEmail.Focus();
                    btnEmail.IsVisible = false;
                });
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
