/*
 * Builds one child view per item of ItemsSource from ItemTemplate and fills a grid row by row,
 * left to right. A change to the list, the template or the column count rebuilds the whole grid
 * through Generate. A change to IsSquare or to the size only resets row heights through
 * UpdateRowHeight, which Generate also calls at its end.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Toolbox.Controls {
    /// <summary>
    /// Grid that lays its items out in rows of ColumnCount equal columns. With IsSquare each row
    /// is as high as a column is wide.
    /// </summary>
    public class WarpStackLayout : Grid {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(WarpStackLayout), null,
                propertyChanged: (b, o, n) => ((WarpStackLayout)b).OnItemsSourceChanged(o as IEnumerable, n as IEnumerable));

        public IEnumerable ItemsSource {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(WarpStackLayout), null,
                propertyChanged: (b, o, n) => ((WarpStackLayout)b).Generate());

        public DataTemplate ItemTemplate {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public static readonly BindableProperty ColumnCountProperty =
            BindableProperty.Create(nameof(ColumnCount), typeof(int), typeof(WarpStackLayout), 1,
                propertyChanged: (b, o, n) => ((WarpStackLayout)b).Generate());

        public int ColumnCount {
            get => (int)GetValue(ColumnCountProperty);
            set => SetValue(ColumnCountProperty, value);
        }

        public static readonly BindableProperty IsSquareProperty =
            BindableProperty.Create(nameof(IsSquare), typeof(bool), typeof(WarpStackLayout), false,
                propertyChanged: (b, o, n) => ((WarpStackLayout)b).UpdateRowHeight(((WarpStackLayout)b).Width));

        public bool IsSquare {
            get => (bool)GetValue(IsSquareProperty);
            set => SetValue(IsSquareProperty, value);
        }

        /// <summary>
        /// Moves the change subscription from the old source to the new one, so only the current
        /// list triggers rebuilds. A source that raises no change events is read only here.
        /// </summary>
        private void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue) {
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= ItemsSource_CollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += ItemsSource_CollectionChanged;
            Generate();
        }

        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // Every kind of change leads to a full rebuild, queued onto the main thread.
            Device.BeginInvokeOnMainThread(Generate);
        }

        private void Generate() {
            Children.Clear();
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();
            // A ColumnCount of zero or below still gives one column, which keeps the modulo and
            // division below from dividing by zero.
            int columns = System.Math.Max(1, ColumnCount);
            for (int i = 0; i < columns; i++)
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Without a source or a template the grid keeps its columns but has no rows or
            // children.
            if (ItemsSource == null || ItemTemplate == null)
                return;
            var items = ItemsSource.Cast<object>().ToList();
            for (int i = 0; i < items.Count; i++) {
                // A new Auto row starts at each multiple of columns. With 5 items and 2 columns,
                // rows start at items 0, 2 and 4, and item 4 lands in column 0, row 2.
                if (i % columns == 0)
                    RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                Children.Add(ExtStackLayout.CreateView(ItemTemplate, items[i], this), i % columns, i / columns);
            }
            UpdateRowHeight(Width);
        }

        protected override void OnSizeAllocated(double width, double height) {
            base.OnSizeAllocated(width, height);
            UpdateRowHeight(width);
        }

        private void UpdateRowHeight(double width) {
            // Until a width is allocated there is nothing to size; OnSizeAllocated calls again
            // once there is.
            if (width <= 0)
                return;
            int columns = System.Math.Max(1, ColumnCount);
            // Width of one column after padding and gaps. A width of 320, padding of 10 on each
            // side and spacing of 6 over 3 columns give (320 - 20 - 12) / 3 = 96.
            var cell = (width - Padding.HorizontalThickness - ColumnSpacing * (columns - 1)) / columns;
            var height = IsSquare && cell > 0 ? new GridLength(cell) : GridLength.Auto;
            // Heights are written only where they differ, so a repeat call during layout leaves
            // unchanged rows alone.
            foreach (var row in RowDefinitions)
                if (!row.Height.Equals(height))
                    row.Height = height;
        }
    }
}
