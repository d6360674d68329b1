/*
 * Declares the bindable drawing settings of a rounded, outlined box and holds no drawing logic
 * itself. Every setting defaults to zero or to Transparent, so an ExtBoxView that sets none of
 * them adds no corner, fill or outline.
 */
using Xamarin.Forms;

namespace Toolbox.Controls {
    /// <summary>
    /// Rounded box drawn by the renderer: filled with FillColor, then stroked with StrokeColor
    /// LineWidth wide. AbsoluteRadius 0 means Radius is a percentage of half the width.
    /// </summary>
    public class ExtBoxView : BoxView {
        /// <summary>
        /// The default is the float literal 0f because BindableProperty checks the default value
        /// against typeof(float), and a double 0 would be rejected when the property is created.
        /// </summary>
        public static readonly BindableProperty RadiusProperty =
            BindableProperty.Create(nameof(Radius), typeof(float), typeof(ExtBoxView), 0f);

        public float Radius {
            get => (float)GetValue(RadiusProperty);
            set => SetValue(RadiusProperty, value);
        }

        public static readonly BindableProperty AbsoluteRadiusProperty =
            BindableProperty.Create(nameof(AbsoluteRadius), typeof(float), typeof(ExtBoxView), 0f);

        public float AbsoluteRadius {
            get => (float)GetValue(AbsoluteRadiusProperty);
            set => SetValue(AbsoluteRadiusProperty, value);
        }

        public static readonly BindableProperty LineWidthProperty =
            BindableProperty.Create(nameof(LineWidth), typeof(float), typeof(ExtBoxView), 0f);

        public float LineWidth {
            get => (float)GetValue(LineWidthProperty);
            set => SetValue(LineWidthProperty, value);
        }

        /// <summary>
        /// With both colours Transparent by default, a fill or stroke that is left unset paints
        /// nothing visible.
        /// </summary>
        public static readonly BindableProperty FillColorProperty =
            BindableProperty.Create(nameof(FillColor), typeof(Color), typeof(ExtBoxView), Color.Transparent);

        public Color FillColor {
            get => (Color)GetValue(FillColorProperty);
            set => SetValue(FillColorProperty, value);
        }

        public static readonly BindableProperty StrokeColorProperty =
            BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(ExtBoxView), Color.Transparent);

        public Color StrokeColor {
            get => (Color)GetValue(StrokeColorProperty);
            set => SetValue(StrokeColorProperty, value);
        }
    }
}
