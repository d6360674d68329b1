/*
 * Draws an ExtBoxView on Android as a rounded rectangle: the fill first, then an outline on top of
 * it, both sharing one inset rectangle and corner radius worked out from the element's properties.
 * Property changes to the colors, radius or line width request a redraw, which runs Draw again.
 */
using Android.Graphics;
using Android.Util;
using System;

using Toolbox.Controls.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Toolbox.Controls.ExtBoxView), typeof(ExtBoxViewRenderer))]

namespace Toolbox.Controls.Droid
{
    internal class ExtBoxViewRenderer : BoxRenderer
    {
        public override void Draw(Canvas canvas)
        {
            ExtBoxView box = (ExtBoxView)Element;

            using (var paint = new Paint())
            {
                // Insets the rectangle by LineWidth on every side so the outline stays inside the
                // view; Android draws a stroke centered on the shape's edge.
                RectF rect = new RectF(box.LineWidth, box.LineWidth, Width - box.LineWidth, Height - box.LineWidth);


                float rad = 0f;
                // An AbsoluteRadius of 0 means the relative Radius is used, scaled against half
                // the width. For example, Width 200 and Radius 50 give 100 × (50 / 50) = 100.
                if (box.AbsoluteRadius == 0)
                {
                    rad = (Width / 2) * (box.Radius / 50);
                }
                else
                {
                    rad = box.AbsoluteRadius;
                }

                // 填色
                paint.Color = box.FillColor.ToAndroid();
                // The paint still has its default fill style here, so this pass paints the
                // interior. The outline pass below draws over its edge.
                canvas.DrawRoundRect(rect, rad, rad, paint);

                // 框線
                paint.SetStyle(Paint.Style.Stroke);
                paint.StrokeWidth = box.LineWidth;
                paint.Color = box.StrokeColor.ToAndroid();
                paint.AntiAlias = true;
                canvas.DrawRoundRect(rect, rad, rad, paint);
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // When the bindable propert - Radius changes retriggger the draw on Canvas
            if (e.PropertyName == "FillColor" || e.PropertyName == "StrokeColor" || e.PropertyName == "Radius" || e.PropertyName == "LineWidth")
            {
                try
                {
                    // Invalidate only marks the view dirty, so Draw runs later. A failure is
                    // logged under the renderer's type name instead of being thrown.
                    Invalidate();
                }
                catch (Exception ex)
                {
                    Log.Error(GetType().Name, ex.ToString());
                }
            }
        }
    }
}
