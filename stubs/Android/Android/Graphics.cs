// Stand-in for Android.Graphics (Mono.Android): bitmaps are decoded, scaled and encoded with
// SkiaSharp; nothing is drawn on a screen here, so a canvas takes its drawing and shows none of it.
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb) => this.argb = argb;

        public Color(byte r, byte g, byte b, byte a) => argb = a << 24 | r << 16 | g << 8 | b;

        public static Color Transparent => new Color(0);
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color LightGray => new Color(unchecked((int)0xFFD3D3D3));

        public static implicit operator int(Color color) => color.argb;
    }

    public class RectF
    {
        public float Left, Top, Right, Bottom;

        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    public class Paint : Java.Lang.Object
    {
        Style style;

        public enum Style
        {
            Fill,
            Stroke,
            FillAndStroke
        }

        public Color Color { get; set; }

        public float StrokeWidth { get; set; }

        public bool AntiAlias { get; set; }

        public void SetStyle(Style style) => this.style = style;

        public Style GetStyle() => style;
    }

    public class Canvas : Java.Lang.Object
    {
        /// <summary>
        /// Every argument is ignored and no pixel changes, whereas Android paints the rectangle
        /// into the canvas's bitmap with the paint's color, style and stroke width.
        /// </summary>
        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(SKBitmap bitmap) => Pixels = bitmap;

        internal SKBitmap Pixels { get; }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(src.Pixels.Resize(new SKImageInfo(dstWidth, dstHeight), filter ? SKFilterQuality.Medium : SKFilterQuality.None));

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using var image = SKImage.FromBitmap(Pixels);
            using var data = image.Encode(SKEncodedImageFormat.Jpeg, quality);
            if (data == null)
                return false;
            data.SaveTo(stream);
            return true;
        }

        public enum CompressFormat
        {
            Jpeg
        }
    }

    public static class BitmapFactory
    {
        // Null when the bytes are no image, as on Android.
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            var bitmap = SKBitmap.Decode(new System.ReadOnlySpan<byte>(data, offset, length));
            return bitmap == null ? null : new Bitmap(bitmap);
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) => Color = color;

        public Color Color { get; }
    }

    public class GradientDrawable : Drawable
    {
        public int StrokeWidth { get; private set; }

        public Color StrokeColor { get; private set; }

        public int FillColor { get; private set; }

        public void SetStroke(int width, Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }

        public void SetColor(int argb) => FillColor = argb;
    }
}
