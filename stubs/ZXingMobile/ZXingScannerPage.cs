// Stand-in for ZXing.Net.Mobile.Forms.ZXingScannerPage: there is no camera here, so the host hands the
// page what the camera would see through Scan: an image file, decoded by ZXing.Net, or the text of a
// code.
using System.IO;
using System.Linq;
using SkiaSharp;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerPage : ContentPage
    {
        readonly MobileBarcodeScanningOptions options;

        public ZXingScannerPage(MobileBarcodeScanningOptions options = null, View customOverlay = null)
        {
            this.options = options ?? new MobileBarcodeScanningOptions();
            if (customOverlay != null)
                Content = customOverlay;
        }

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            IsScanning = true;
        }

        protected override void OnDisappearing()
        {
            IsScanning = false;
            base.OnDisappearing();
        }

        // Returns whether a code was read and reported.
        public bool Scan(string input)
        {
            if (!IsScanning || string.IsNullOrEmpty(input))
                return false;

            // A path to an existing file is decoded as an image; any other text is taken as the
            // code itself, tagged with the first allowed format or QR_CODE.
            var result = File.Exists(input)
                ? Decode(input)
                : new Result(input, null, null, options.PossibleFormats?.FirstOrDefault() ?? BarcodeFormat.QR_CODE);
            if (result == null)
                return false;

            OnScanResult?.Invoke(result);
            return true;
        }

        Result Decode(string path)
        {
            using (var decoded = SKBitmap.Decode(path))
            {
                if (decoded == null)
                    return null;

                using (var bitmap = decoded.Copy(SKColorType.Bgra8888))
                {
                    var source = new RGBLuminanceSource(bitmap.Bytes, bitmap.Width, bitmap.Height,
                        RGBLuminanceSource.BitmapFormat.BGRA32);
                    var reader = new BarcodeReaderGeneric();
                    reader.Options.PossibleFormats = options.PossibleFormats;
                    reader.Options.TryHarder = true;
                    return reader.Decode(source);
                }
            }
        }
    }
}
