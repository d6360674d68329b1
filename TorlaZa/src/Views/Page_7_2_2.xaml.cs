/*
 * Shows a coupon's code as a CODE_128 barcode. Once a Page_7_2_2_ViewModel becomes the binding
 * context, the page listens to its property changes and rebuilds the barcode inside contentBarcode
 * each time CouponDetail is raised.
 */
using PRISALIN.Support;
using System;
using System.ComponentModel;
using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using ZXing.QrCode;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_7_2_2 : PageBase
    {
        public Page_7_2_2()
        {
            try
            {
                InitializeComponent();

                // The subscription waits for the binding context to be set, and any context that
                // is not a Page_7_2_2_ViewModel is ignored.
                BindingContextChanged += (s, e) =>
                {
                    Page_7_2_2_ViewModel viewModel = BindingContext as Page_7_2_2_ViewModel;

                    if (viewModel != null)
                    {
                        viewModel.PropertyChanged += ViewModel_PropertyChanged;
                    }
                };
            }
            catch (Exception ex)
            {


            }
        }

        #region ViewModel_PropertyChanged 實作ViewModel PropertyChanged 時處理動作
        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                Page_7_2_2_ViewModel viewModel = sender as Page_7_2_2_ViewModel;
                // Only the CouponDetail notification matters. Other property names leave the
                // barcode as it is.
                if (viewModel != null && e.PropertyName == "CouponDetail")
                {
                    // Each change puts a new view in place of the old one. The display size is the
                    // encoded 280 by 65 times BasicSpace, so a BasicSpace of 1.5 gives 420 by
                    // 97.5.
                    contentBarcode.Content = new ZXingBarcodeImageView
                    {
                        InputTransparent = true,
                        BarcodeFormat = ZXing.BarcodeFormat.CODE_128,
                        BarcodeOptions = new QrCodeEncodingOptions
                        {
                            Height = 65,
                            Width = 280,
                            Margin = 0,
                            PureBarcode = true
                        },
                        Margin = 0,
                        BarcodeValue = viewModel.CouponDetail.couponCode,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        HeightRequest = DataCentre.Instance.BasicSpace * 65,
                        WidthRequest = DataCentre.Instance.BasicSpace * 280
                    };
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion
    }
}
