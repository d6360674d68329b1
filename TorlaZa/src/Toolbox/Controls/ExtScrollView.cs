/*
 * A scrollable item list. The scroll view's content is a private ExtStackLayout with zero spacing.
 * The ItemsSource and ItemTemplate bindables only pass their new values on to that stack, which
 * builds the views. The stack's orientation follows the scroll orientation: it is set in the
 * constructor and again whenever Orientation changes.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Toolbox.Controls {
    /// <summary>
    /// ScrollView holding an ExtStackLayout of its items, laid out along the scroll direction.
    /// </summary>
    public class ExtScrollView : ScrollView {
        /// <summary>
        /// Spacing is 0, so any gap between items has to come from the item template.
        /// </summary>
        private readonly ExtStackLayout _stack = new ExtStackLayout { Spacing = 0 };

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ExtScrollView), null,
                propertyChanged: (b, o, n) => ((ExtScrollView)b)._stack.ItemsSource = (IEnumerable)n);

        public IEnumerable ItemsSource {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ExtScrollView), null,
                propertyChanged: (b, o, n) => ((ExtScrollView)b)._stack.ItemTemplate = (DataTemplate)n);

        public DataTemplate ItemTemplate {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public ExtScrollView() {
            Content = _stack;
            UpdateOrientation();
        }

        /// <summary>
        /// This override catches Orientation set from XAML or code after construction. The call in
        /// the constructor covers the default, Vertical.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            base.OnPropertyChanged(propertyName);
            if (propertyName == OrientationProperty.PropertyName)
                UpdateOrientation();
        }

        private void UpdateOrientation() {
            _stack.Orientation = Orientation == ScrollOrientation.Horizontal ? StackOrientation.Horizontal : StackOrientation.Vertical;
        }
    }
}
