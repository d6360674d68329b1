/*
 * Code-behind for a page that draws a QR code from its view model's QrCode text and passes taps on
 * to the view model's RefundCommand. When a Page_6_4_4_ViewModel becomes the binding context, the
 * page listens for its property changes and builds a new QR image each time QrCode changes to
 * non-empty text.
 */
using PRISALIN.Support;
using System;
using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Common;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;
using ZXing.QrCode;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_6_4_4 : PageBase
    {
        public Page_6_4_4()
        {
            InitializeComponent();
            // The view model is only known once BindingContext is assigned, so the property-change
            // subscription is made here and not directly in the constructor.
            BindingContextChanged += (sb, eb) =>
            {
                if (BindingContext is Page_6_4_4_ViewModel viewModel)
                {
                    viewModel.PropertyChanged += (s, e) =>
                    {
                        try
                        {
                            if (e.PropertyName == "QrCode" && !string.IsNullOrEmpty(viewModel.QrCode))
                            {
                                // The encoded image and the requested view size are both
                                // BasicSpace times 180, converted to an int; for example, a
                                // BasicSpace of 1.5 gives 270 by 270.
                                ZXingBarcodeImageView view = new ZXingBarcodeImageView
                                {
                                    BarcodeFormat = ZXing.BarcodeFormat.QR_CODE,
                                    BarcodeOptions = new QrCodeEncodingOptions
                                    {
                                        Height = Convert.ToInt32(DataCentre.Instance.BasicSpace * 180),
                                        Width = Convert.ToInt32(DataCentre.Instance.BasicSpace * 180),
                                        Margin = 0,
                                        CharacterSet = "UTF-8"
                                    },
                                    BarcodeValue = viewModel.QrCode,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                    WidthRequest = Convert.ToInt32(DataCentre.Instance.BasicSpace * 180),
                                    HeightRequest = Convert.ToInt32(DataCentre.Instance.BasicSpace * 180)
                                };
                                // Setting Content swaps out any earlier QR image, so only the
                                // latest code is shown.
                                contentQrcode.Content = view;
                            }
                        }
                        catch (Exception) { }
                    };
                }
            };
        }
        private void Refund_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (sender is View view)
                {
                    // The tapped view's own BindingContext is the command parameter, and
                    // CanExecute is checked with it before Execute runs.
                    if (BindingContext is Page_6_4_4_ViewModel viewModel && viewModel.RefundCommand.CanExecute(view.BindingContext))
                    {
                        viewModel.RefundCommand.Execute(view.BindingContext);
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
