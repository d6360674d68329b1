/*
 * Builds a Xamarin.Forms page where the email and password-confirmation entries each have a
 * button. Tapping a button scrolls the page down 130 units, focuses its entry and hides the
 * button. When the entry loses focus, the page scrolls back to the top and the button shows again.
 * Exceptions during construction are swallowed.
 */
using System;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_0_3_1 : PageBase
    {
        public Page_0_3_1()
        {
            try
            {
                this.InitializeComponent();

                this.Appearing += (s, e) =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Task.Delay(1000);
                    });
                };
                txtEmail.Unfocused += (s, e) =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Scrolls to the top without animation, undoing the 130-unit offset from
                        // btnEmail_Clicked, then restores the button.
                        await scrBase.ScrollToAsync(0, 0, false);
                        btnEmail.IsVisible = true;
                    });
                };
                txtPasswordConfirm.Unfocused += (s, e) =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await scrBase.ScrollToAsync(0, 0, false);
                        btnPasswordConfirm.IsVisible = true;
                    });
                };
            }
            catch (Exception e)
            {

            }
        }
        void btnEmail_Clicked(System.Object sender, System.EventArgs e)
        {
            // This try only covers scheduling the work, because the lambda runs later on the main
            // thread, outside this block.
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Scrolls before focusing, so the entry is already in position when it takes
                    // focus.
                    await scrBase.ScrollToAsync(0, 130, false);
                    txtEmail.Focus();
                    btnEmail.IsVisible = false;
                });
            }
            catch (Exception e2)
            {

            }
        }
        /// <summary>
        /// Same as btnEmail_Clicked, for the password-confirmation entry and button.
        /// </summary>
        void btnPasswordConfirm_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await scrBase.ScrollToAsync(0, 130, false);
                    txtPasswordConfirm.Focus();
                    btnPasswordConfirm.IsVisible = false;
                });
            }
            catch (Exception e2)
            {

            }
        }
    }
}
