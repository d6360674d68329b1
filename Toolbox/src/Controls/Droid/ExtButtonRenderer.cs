/*
 * Renders ExtButton on Android. It adds a long-press hook that forwards to the element, and
 * applies the element's Padding directly to the native button. After every draw, the native
 * background color is set back to transparent.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using System;
using System.ComponentModel;

using Toolbox.Controls.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Toolbox.Controls.ExtButton), typeof(ExtButtonRenderer))]

namespace Toolbox.Controls.Droid
{
    public class ExtButtonRenderer : ButtonRenderer
    {
        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            base.OnDraw(canvas);
            // Runs after the base draw each time, so any background color set elsewhere is
            // replaced with transparent on the next draw.
            this.SetBackgroundColor(Android.Graphics.Color.Transparent);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
            // The LongClick handler is attached only when there was no previous element, so it is
            // not added again on later element changes.
            if (e.OldElement == null) // 只執行first
            {
                Control.LongClick += (s, args) => (Element as ExtButton).OnLongPress(); // 判斷長按
            }
            // Runs on every element change, including the first one, so the native padding matches
            // the element from the start.
            UpdatePadding();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // Any exception from the base handler or from the padding update is swallowed
                // here.
                base.OnElementPropertyChanged(sender, e);
                if (e.PropertyName == "Padding")
                {
                    UpdatePadding();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 移除原生預設間距
        /// </summary>
        private void UpdatePadding()
        {
            if (Element is ExtButton ExtButton)
            {
                // The Forms padding values are cast straight to int, which cuts off any fraction
                // (8.7 becomes 8), and passed as native padding without any density scaling.
                Control.SetPadding((int)ExtButton.Padding.Left, (int)ExtButton.Padding.Top, (int)ExtButton.Padding.Right, (int)ExtButton.Padding.Bottom);
            }
        }
    }
}
