/*
 * Replaces the renderer for every Xamarin.Forms DatePicker, not only a subclass. When a native
 * control is first created, it strips the default underline background, margins and padding and
 * centers the text.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Toolbox.Controls;
using Toolbox.Controls.Droid;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(DatePicker), typeof(ExtDatePickerRenderer))]

namespace Toolbox.Controls.Droid
{
    public class ExtDatePickerRenderer : DatePickerRenderer
    {
        public ExtDatePickerRenderer()
        {

        }

        /// <summary>
        /// 創建的時候移除下方的滑線
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);
            // Only runs when no element was attached before, so this styling is applied once per
            // native control.
            if (e.OldElement == null)
            {
                Control.Background = null;
                // Copies the control's current layout parameters, then zeroes the margins. The
                // same object is given to both the renderer and the control.
                global::Android.Views.ViewGroup.MarginLayoutParams param = new Android.Views.ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                param.SetMargins(0, 0, 0, 0);
                LayoutParameters = param;

                GradientDrawable gd = new GradientDrawable();
                // A stroke width of 0 draws no border, so this drawable acts as a plain background
                // that replaces the default underline.
                gd.SetStroke(0, Android.Graphics.Color.LightGray);
                Control.SetBackgroundDrawable(gd);
                Control.LayoutParameters = param;

                Control.SetPadding(0, 0, 0, 0);
                // Padding is cleared on both the native control and the renderer view wrapped
                // around it.
                this.SetPadding(0, 0, 0, 0);

                Control.Gravity = global::Android.Views.GravityFlags.Center;
            }
        }
    }
}
