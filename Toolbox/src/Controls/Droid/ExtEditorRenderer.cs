/*
 * Registers a renderer for every Xamarin.Forms Editor that strips the native Android edit-box
 * styling. When an element is attached and the native control exists, it swaps in a transparent
 * drawable and disables text suggestions. Nothing is redone on later property changes.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Widget;

using Toolbox.Controls.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Android.Content.Res.Resources;

[assembly: ExportRenderer(typeof(Editor), typeof(ExtEditorRenderer))]

namespace Toolbox.Controls.Droid
{
    internal class ExtEditorRenderer : EditorRenderer
    {
        public ExtEditorRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            // This runs on every element change that has a control, including element swaps,
            // because there is no OldElement check.
            if (Control != null)
            {
                GradientDrawable gradientDrawable = new GradientDrawable();
                // A transparent background removes the native underline.
                gradientDrawable.SetColor((int)Android.Graphics.Color.Transparent);
                Control.SetBackgroundDrawable(gradientDrawable);

                // Turns off suggestions; SetRawInputType changes the input type without replacing
                // the key listener.
                Control.SetRawInputType(InputTypes.TextFlagNoSuggestions);
            }
        }
    }
}
