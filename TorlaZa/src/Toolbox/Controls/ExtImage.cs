/*
 * Keeps an image's height in step with its width, using the width-to-height ratio the server gives
 * for the image. The height is recomputed when either ratio side changes and whenever layout hands
 * the view a size, by writing HeightRequest. Nothing happens until the width and both ratio sides
 * are positive.
 */
using Xamarin.Forms;

namespace Toolbox.Controls {
    /// <summary>
    /// Image whose height follows its width at the ImageWidth:ImageHeight ratio the server gives.
    /// </summary>
    public class ExtImage : Image {
        public static readonly BindableProperty ImageWidthProperty =
            BindableProperty.Create(nameof(ImageWidth), typeof(double), typeof(ExtImage), 0d,
                propertyChanged: (b, o, n) => ((ExtImage)b).UpdateHeight(((ExtImage)b).Width));

        public double ImageWidth {
            get => (double)GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }

        public static readonly BindableProperty ImageHeightProperty =
            BindableProperty.Create(nameof(ImageHeight), typeof(double), typeof(ExtImage), 0d,
                propertyChanged: (b, o, n) => ((ExtImage)b).UpdateHeight(((ExtImage)b).Width));

        public double ImageHeight {
            get => (double)GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }

        protected override void OnSizeAllocated(double width, double height) {
            base.OnSizeAllocated(width, height);
            UpdateHeight(width);
        }

        private void UpdateHeight(double width) {
            if (width > 0 && ImageWidth > 0 && ImageHeight > 0) {
                // Example: a view 300 wide showing a 1200:600 image gets 300 * 600 / 1200 = 150.
                var height = width * ImageHeight / ImageWidth;
                // HeightRequest is written only when it changes, so layout is not invalidated
                // again with the same value.
                if (HeightRequest != height)
                    HeightRequest = height;
            }
        }
    }
}
