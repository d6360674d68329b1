// Stand-in for DLToolkit.Forms.Controls.ImageCropView: the image fills the view, centred, as the real
// control shows it before any pan or zoom, and the part under the crop frame is cut out with SkiaSharp.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SkiaSharp;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class ImageCropView : ContentView
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(ImageCropView), null,
                propertyChanged: (bindable, oldValue, newValue) =>
                    ((Image)((ImageCropView)bindable).Content).Source = (ImageSource)newValue);

        public ImageCropView()
        {
            Content = new Image { Aspect = Aspect.AspectFill };
        }

        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        // The frame is the view inset by framePadding; the result is scaled down to fit maxWidth by
        // maxHeight (0: no limit).
        public async Task<Stream> GetImageAsJpegAsync(int quality = 90, int maxWidth = 0, int maxHeight = 0, double framePadding = 0)
        {
            SKBitmap bitmap;
            using (var stream = await OpenSourceAsync())
                bitmap = SKBitmap.Decode(stream);
            if (bitmap == null)
                throw new InvalidOperationException("The image source could not be decoded.");

            using (bitmap)
            {
                var viewWidth = Width > 0 ? Width : bitmap.Width;
                var viewHeight = Height > 0 ? Height : bitmap.Height;
                var scale = Math.Max(viewWidth / bitmap.Width, viewHeight / bitmap.Height);
                var offsetX = (viewWidth - bitmap.Width * scale) / 2;
                var offsetY = (viewHeight - bitmap.Height * scale) / 2;
                var crop = SKRectI.Round(new SKRect(
                    (float)((framePadding - offsetX) / scale),
                    (float)((framePadding - offsetY) / scale),
                    (float)((viewWidth - framePadding - offsetX) / scale),
                    (float)((viewHeight - framePadding - offsetY) / scale)));
                crop.Intersect(new SKRectI(0, 0, bitmap.Width, bitmap.Height));

                var fit = 1d;
                if (maxWidth > 0)
                    fit = Math.Min(fit, (double)maxWidth / crop.Width);
                if (maxHeight > 0)
                    fit = Math.Min(fit, (double)maxHeight / crop.Height);
                var width = Math.Max(1, (int)Math.Round(crop.Width * fit));
                var height = Math.Max(1, (int)Math.Round(crop.Height * fit));

                using (var surface = SKSurface.Create(new SKImageInfo(width, height)))
                using (var paint = new SKPaint { FilterQuality = SKFilterQuality.High })
                {
                    surface.Canvas.DrawBitmap(bitmap, crop, new SKRect(0, 0, width, height), paint);
                    using (var image = surface.Snapshot())
                    using (var data = image.Encode(SKEncodedImageFormat.Jpeg, quality))
                        return new MemoryStream(data.ToArray());
                }
            }
        }

        async Task<Stream> OpenSourceAsync()
        {
            switch (Source)
            {
                case StreamImageSource streamSource:
                    return await streamSource.Stream(CancellationToken.None);
                case FileImageSource fileSource:
                    return File.OpenRead(fileSource.File);
                default:
                    throw new NotSupportedException("Only stream and file image sources can be cropped.");
            }
        }
    }
}
