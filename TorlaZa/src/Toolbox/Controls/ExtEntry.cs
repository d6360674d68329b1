/*
 * Adds two bindable properties to Entry for its renderer: a Thickness padding, zero by default,
 * and a ReturnKeyTypes value.
 */
using Xamarin.Forms;

namespace Toolbox.Controls {
    /// <summary>
    /// Entry without the native underline, with padding and a return-key label the renderer
    /// applies.
    /// </summary>
    public class ExtEntry : Entry {
        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(ExtEntry), default(Thickness));

        public Thickness Padding {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        public static readonly BindableProperty ReturnKeyTypeProperty =
            BindableProperty.Create(nameof(ReturnKeyType), typeof(ReturnKeyTypes), typeof(ExtEntry), ReturnKeyTypes.Done);

        /// <summary>
        /// Reads as Done when nothing sets it.
        /// </summary>
        public ReturnKeyTypes ReturnKeyType {
            get => (ReturnKeyTypes)GetValue(ReturnKeyTypeProperty);
            set => SetValue(ReturnKeyTypeProperty, value);
        }
    }
}
