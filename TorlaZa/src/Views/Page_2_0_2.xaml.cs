/*
 * Moves the page's contact address entry into view while the user types it. Tapping the address
 * button centres it in the scroll view, shifts the scroll view up, focuses the entry and hides the
 * button. When the entry loses focus, the shift is undone and the button shows again. The two
 * handlers share the scroll view's offset and the button's visibility, and both swallow any
 * exception.
 */
using System;
using PRISALIN.Support;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    /// <summary>
    /// 聯絡人資料頁面
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_2_0_2 : PageBase
    {
        /// <summary>
        ///初始化 
        /// </summary>
        public Page_2_0_2()
        {
            try
            {
                InitializeComponent();

                addressEntry.Unfocused += (s, e) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Undoes the upward shift from btnAddress_Clicked by returning the
                        // vertical translation to 0.
                        scrBase.TranslateTo(scrBase.X, 0);
                        btnAddress.IsVisible = true;
                        
                    });
                };
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 叫車頁面地址按鈕點擊
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddress_Clicked(object sender, EventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The scroll is awaited first so the shift starts from the centred position.
                    await scrBase.ScrollToAsync(btnAddress, ScrollToPosition.Center, false);
                    // The shift scales with the shared spacing: a BasicSpace of 1.5 gives -195.
                    await this.scrBase.TranslateTo(this.scrBase.X, -130d * (DataCentre.Instance.BasicSpace));

                    addressEntry.Focus();   //定位至地址欄
                    btnAddress.IsVisible = false;
                });
            }
            catch (Exception)
            {
            }
        }
    }
}
