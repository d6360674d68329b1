/*
 * Registers a renderer for every Xamarin.Forms TimePicker that restyles its native text field. On
 * each element change with a live control, it writes the element's text and background colors onto
 * the new element. It also sets white hint text and single-line input, and replaces the native
 * underline with a zero-width stroke drawable.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Widget;

using Toolbox.Controls;
using Toolbox.Controls.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.TimePicker), typeof(ExtTimePickerRenderer))]

namespace Toolbox.Controls.Droid
{
    public class ExtTimePickerRenderer : TimePickerRenderer
    {
        public ExtTimePickerRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.TimePicker> e)
        {
            base.OnElementChanged(e);

            Xamarin.Forms.TimePicker view = e.NewElement;
            var element = Element;
            if (element != null && Control != null)
            {
                view.TextColor = element.TextColor;
                view.BackgroundColor = element.BackgroundColor;
                // Hint text is white and input stays on one line.
                Control.SetHintTextColor(Android.Graphics.Color.White);
                Control.SetSingleLine(true);

                // A zero-width stroke replaces the native underline.
                GradientDrawable gd = new GradientDrawable();
                // A stroke width of 0 draws no visible border, so the LightGray color does not
                // show.
                gd.SetStroke(0, Android.Graphics.Color.LightGray);
                Control.SetBackgroundDrawable(gd);
            }
        }
    }
}
