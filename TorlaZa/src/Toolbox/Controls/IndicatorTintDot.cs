/*
 * A page-indicator dot made from a Button that ignores touches and has no padding. Its colour
 * comes from comparing Position with the dot's own index among its parent layout's children. The
 * colour is recomputed when Position or either colour changes and when the dot is attached to a
 * parent. The dot becomes round because CornerRadius is set to half its smaller side.
 */
using Xamarin.Forms;

namespace Toolbox.Controls {
    /// <summary>
    /// One dot of a page indicator, an item of its parent layout: it takes TintCurrentColor when
    /// Position equals its own index there, else TintDefaultColor.
    /// </summary>
    public class IndicatorTintDot : Button {
        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(int), typeof(IndicatorTintDot), 0,
                propertyChanged: (b, o, n) => ((IndicatorTintDot)b).UpdateTint());

        public int Position {
            get => (int)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public static readonly BindableProperty TintCurrentColorProperty =
            BindableProperty.Create(nameof(TintCurrentColor), typeof(Color), typeof(IndicatorTintDot), Color.White,
                propertyChanged: (b, o, n) => ((IndicatorTintDot)b).UpdateTint());

        public Color TintCurrentColor {
            get => (Color)GetValue(TintCurrentColorProperty);
            set => SetValue(TintCurrentColorProperty, value);
        }

        public static readonly BindableProperty TintDefaultColorProperty =
            BindableProperty.Create(nameof(TintDefaultColor), typeof(Color), typeof(IndicatorTintDot), Color.Transparent,
                propertyChanged: (b, o, n) => ((IndicatorTintDot)b).UpdateTint());

        public Color TintDefaultColor {
            get => (Color)GetValue(TintDefaultColorProperty);
            set => SetValue(TintDefaultColorProperty, value);
        }

        public IndicatorTintDot() {
            InputTransparent = true;
            Padding = 0;
        }

        protected override void OnParentSet() {
            base.OnParentSet();
            UpdateTint();
        }

        protected override void OnSizeAllocated(double width, double height) {
            base.OnSizeAllocated(width, height);
            // Example: a 10 by 8 dot gets a CornerRadius of 4. The int cast truncates, so a 9 by 9
            // dot also gets 4.
            CornerRadius = (int)(System.Math.Min(width, height) / 2);
        }

        private void UpdateTint() {
            // When the parent is not a Layout<View>, the index is taken as 0, so such a dot shows
            // TintCurrentColor only when Position is 0.
            var index = Parent is Layout<View> layout ? layout.Children.IndexOf(this) : 0;
            BackgroundColor = index == Position ? TintCurrentColor : TintDefaultColor;
        }
    }
}
