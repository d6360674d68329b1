/*
 * Renders ExtEntry on Android. It maps the element's ReturnKeyType to a keyboard action and turns
 * the keyboard action into the Completed event, unfocusing the entry unless the key means Next.
 * Padding and the return key are applied when the element is attached and again when those
 * properties change. EnumExtensions does the ReturnKeyTypes-to-ImeAction mapping by name or
 * Description attribute.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;

using System.ComponentModel;
using Toolbox.Controls.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Toolbox.Controls.ExtEntry), typeof(ExtEntryRenderer))]

namespace Toolbox.Controls.Droid
{
    public class ExtEntryRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (Control != null && e.NewElement != null) //initial
            {
                var ExtEntry = e.NewElement as ExtEntry;
                // GetValueFromDescription throws NotSupportedException when no ImeAction field
                // matches, so an unsupported ReturnKeyType fails here.
                Control.ImeOptions = ExtEntry.ReturnKeyType.GetValueFromDescription();
                // The action label is the enum member's name, for example "Done".
                Control.SetImeActionLabel(ExtEntry.ReturnKeyType.ToString(), Control.ImeOptions);
                Control.EditorAction += (s, args) =>
                {
                    // With Next, focus is left alone so focus can move to the next field. Any
                    // other key removes focus, which hides the keyboard.
                    if (ExtEntry.ReturnKeyType != ReturnKeyTypes.Next) // 按下下一個不做反應，其他LostFocus
                    {
                        ExtEntry.Unfocus();
                    }
                    // Completed fires for every editor action, including Next.
                    Element?.SendCompleted();
                };
                UpdatePadding();
                // The bitwise OR keeps the existing horizontal gravity and adds vertical
                // centering.
                this.Control.Gravity |= GravityFlags.CenterVertical; // 文字置中
            }
            if (e.OldElement == null) //只執行一次
            {
                this.Control.Background = null; // Android-底線拿掉
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == "ReturnKeyType")
            {
                var ExtEntry = sender as ExtEntry;
                Control.ImeOptions = ExtEntry.ReturnKeyType.GetValueFromDescription();
                Control.SetImeActionLabel(ExtEntry.ReturnKeyType.ToString(), Control.ImeOptions);
                // Returning here skips the padding check, which cannot match the same event
                // anyway.
                return;
            }

            if (e.PropertyName == "Padding")
            {
                UpdatePadding();
            }
        }

        /// <summary>
        /// 移除原生預設間距
        /// </summary>
        private void UpdatePadding()
        {
            if (Element is ExtEntry ExtEntry)
            {
                // Fractions are cut off by the int cast, and the values are passed as native
                // padding without density scaling.
                Control.SetPadding((int)ExtEntry.Padding.Left, (int)ExtEntry.Padding.Top, (int)ExtEntry.Padding.Right, (int)ExtEntry.Padding.Bottom);
            }
        }
    }

    /// <summary>
    /// Looks up an ImeAction member by matching a ReturnKeyTypes value against each ImeAction
    /// field.
    /// </summary>
    public static class EnumExtensions
    {
        public static Android.Views.InputMethods.ImeAction GetValueFromDescription(this ReturnKeyTypes value)
        {
            var type = typeof(Android.Views.InputMethods.ImeAction);
            if (!type.IsEnum)
                throw new System.InvalidOperationException();
            // A field that has a DescriptionAttribute is matched only by its description. Other
            // fields are matched by name, so ReturnKeyTypes.Done picks ImeAction.Done when Done
            // has no description. The first match in field order wins.
            foreach (var field in type.GetFields())
                if (System.Attribute.GetCustomAttribute(field,
                    typeof(System.ComponentModel.DescriptionAttribute)) is System.ComponentModel.DescriptionAttribute attribute)
                {
                    if (attribute.Description == value.ToString())
                        return (Android.Views.InputMethods.ImeAction)field.GetValue(null);
                }
                else if (field.Name == value.ToString())
                    return (Android.Views.InputMethods.ImeAction)field.GetValue(null);
            // Reached when no field matches.
            throw new System.NotSupportedException(string.Format("Not supported on Android: {0}", value));
        }
    }
}
