/*
 * Paints a two-colour gradient over the whole canvas surface whenever SkiaSharp raises the paint
 * event. Three bindable properties choose the colours and the gradient shape, and changing any of
 * them invalidates the surface so it is repainted. Each repaint reads the current property values,
 * builds one shader, and fills the full pixel rectangle with it.
 */
using System;
using System.Runtime.CompilerServices;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;


namespace TorlaZa.Views.Controls
{
    public class AdvancedGradientBoxView : SKCanvasView
    {
        public enum GradientTypeEnum { Horizontal, Vertical, CornerToCorner, Radial }

        /// <summary>
        /// With no bindings set, the view draws a horizontal gradient from transparent to gray.
        /// </summary>
        public static readonly BindableProperty GradientTypeProperty = BindableProperty.Create(nameof(GradientType), typeof(GradientTypeEnum), typeof(AdvancedGradientBoxView), GradientTypeEnum.Horizontal, BindingMode.OneWay);
        public static readonly BindableProperty ColorStartProperty = BindableProperty.Create(nameof(ColorStart), typeof(Color), typeof(AdvancedGradientBoxView), Color.Transparent, BindingMode.OneWay);
        public static readonly BindableProperty ColorEndProperty = BindableProperty.Create(nameof(ColorEnd), typeof(Color), typeof(AdvancedGradientBoxView), Color.Gray, BindingMode.OneWay);

        public GradientTypeEnum GradientType
        {
            get { return (GradientTypeEnum)GetValue(GradientTypeProperty); }
            set { SetValue(GradientTypeProperty, value); }
        }

        public Color ColorStart
        {
            get { return (Color)GetValue(ColorStartProperty); }
            set { SetValue(ColorStartProperty, value); }
        }

        public Color ColorEnd
        {
            get { return (Color)GetValue(ColorEndProperty); }
            set { SetValue(ColorEndProperty, value); }
        }


        public AdvancedGradientBoxView()
        {
            try
            {
                BackgroundColor = Color.Transparent;
                HorizontalOptions = LayoutOptions.Fill;
                VerticalOptions = LayoutOptions.Fill;
                // Painting happens only through this handler, which the canvas view calls after
                // each invalidation.
                PaintSurface += OnPaintSurface;
            }
            catch (Exception)
            {
            }
        }

        void OnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKCanvas canvas = args.Surface.Canvas;
            // Clearing first means partly transparent colours never blend with the previous frame.
            canvas.Clear();

            using (SKPaint paint = new SKPaint())
            {
                // The rectangle is in surface pixels from args.Info, not device-independent units,
                // so every gradient below scales with the actual surface size.
                SKRect rect = new SKRect(0, 0, info.Width, info.Height);
                switch (GradientType)
                {
                    // Because Left is 0, the gradient runs from x 0 to half the width and Mirror
                    // reflects it back. For a width of 200, ColorStart is at x 0, ColorEnd at x
                    // 100, and ColorStart again at x 200. The shared y value only makes the line
                    // horizontal.
                    case GradientTypeEnum.Horizontal:
                        paint.Shader = SKShader.CreateLinearGradient(
                            new SKPoint(rect.Left / 2, info.Height),
                            new SKPoint(rect.Right / 2, info.Height),
                            new SKColor[] { ColorStart.ToSKColor(), ColorEnd.ToSKColor() },
                            new float[] { 0, 1 },
                            SKShaderTileMode.Mirror); break;
                    // This is the vertical counterpart of the horizontal case: ColorEnd lands at
                    // mid-height and the mirror brings ColorStart back at the bottom edge.
                    case GradientTypeEnum.Vertical:
                        paint.Shader = SKShader.CreateLinearGradient(
                            new SKPoint(info.Width, rect.Top / 2),
                            new SKPoint(info.Width, rect.Bottom / 2),
                            new SKColor[] { ColorStart.ToSKColor(), ColorEnd.ToSKColor() },
                            new float[] { 0, 1 },
                            SKShaderTileMode.Mirror); break;
                    // The gradient spans the full diagonal, from ColorStart at the top-left corner
                    // to ColorEnd at the bottom-right, with no mirrored repeat inside the surface.
                    case GradientTypeEnum.CornerToCorner:
                        paint.Shader = SKShader.CreateLinearGradient(
                            new SKPoint(rect.Left, rect.Top),
                            new SKPoint(rect.Right, rect.Bottom),
                            new SKColor[] { ColorStart.ToSKColor(), ColorEnd.ToSKColor() },
                            new float[] { 0, 1 },
                            SKShaderTileMode.Mirror);
                        break;
                    // The colours are reversed here, so ColorEnd sits at the centre and ColorStart
                    // at the radius. With a 200 by 100 surface the radius is 100, so the corners,
                    // about 112 away from the centre, fall in the mirrored band. A null position
                    // array spaces the two colours evenly.
                    case GradientTypeEnum.Radial:
                        paint.Shader = SKShader.CreateRadialGradient(
                            new SKPoint(info.Rect.MidX, info.Rect.MidY),
                            Math.Max(info.Rect.Height, info.Rect.Width) / 2, //radius
                            new SKColor[] { ColorEnd.ToSKColor(), ColorStart.ToSKColor() },
                            null, //colorPos
                            SKShaderTileMode.Mirror
                       );
                        break;
                    default:
                        break;
                }

                // If GradientType is not one of the four cases, the paint has no shader and the
                // rectangle is filled with the paint's default colour.
                canvas.DrawRect(rect, paint);
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1030:Use events where appropriate")]
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Only these three properties trigger a redraw; the base call runs first so normal
            // property-change notification still happens for every property.
            if ((propertyName == ColorStartProperty.PropertyName) ||
                (propertyName == ColorEndProperty.PropertyName) ||
                (propertyName == GradientTypeProperty.PropertyName))
            {
                InvalidateSurface();
            }
        }
    }

}
