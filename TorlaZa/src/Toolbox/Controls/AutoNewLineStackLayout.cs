/*
 * A wrapping item list built on FlexLayout. Row direction with wrapping turned on lets the items
 * flow along a row and start a new line when the row is full. Setting ItemsSource or ItemTemplate
 * rebuilds every child from scratch. An observable source is subscribed so that its changes also
 * cause a rebuild, and the handler is taken off a source that gets replaced. Child views come from
 * ExtStackLayout.CreateView, so template selectors and ViewCell templates work as they do there.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Toolbox.Controls {
    /// <summary>
    /// Lays its items out in a row and moves to a new line when the row is full.
    /// </summary>
    public class AutoNewLineStackLayout : FlexLayout {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(AutoNewLineStackLayout), null,
                propertyChanged: (b, o, n) => ((AutoNewLineStackLayout)b).OnItemsSourceChanged(o as IEnumerable, n as IEnumerable));

        public IEnumerable ItemsSource {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(AutoNewLineStackLayout), null,
                propertyChanged: (b, o, n) => ((AutoNewLineStackLayout)b).Generate());

        public DataTemplate ItemTemplate {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public AutoNewLineStackLayout() {
            Direction = FlexDirection.Row;
            Wrap = FlexWrap.Wrap;
            AlignItems = FlexAlignItems.Start;
            AlignContent = FlexAlignContent.Start;
        }

        private void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue) {
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= ItemsSource_CollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += ItemsSource_CollectionChanged;
            Generate();
        }

        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // Collection events can be raised on any thread, and the rebuild changes Children, so
            // it is posted to the main thread.
            Device.BeginInvokeOnMainThread(Generate);
        }

        private void Generate() {
            // The children are cleared before the null checks, so removing the source or the
            // template leaves the layout empty.
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;
            // ToList takes a snapshot of the items before any child is added.
            foreach (var item in ItemsSource.Cast<object>().ToList())
                Children.Add(ExtStackLayout.CreateView(ItemTemplate, item, this));
        }
    }
}
