/*
 * Builds a StackLayout's children from data. Generate clears the children and creates one view for
 * each item from ItemTemplate, with a SplitterTemplate view placed before every item except the
 * first. It runs when ItemsSource, ItemTemplate or SplitterTemplate changes. While IsDynamicData
 * is true, it also runs on the main thread after each change of an observable source. During a
 * rebuild, TemplateGenerate reports each element whose StyleId is set, so code-behind can reach
 * named controls inside templates, and TemplateCreated marks the end. CreateView is shared with
 * AutoNewLineStackLayout.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Toolbox.Controls {
    /// <summary>
    /// StackLayout that builds a child from ItemTemplate for each item of ItemsSource, with
    /// SplitterTemplate between items. With IsDynamicData it rebuilds when the collection changes.
    /// </summary>
    public class ExtStackLayout : StackLayout {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ExtStackLayout), null,
                propertyChanged: (b, o, n) => ((ExtStackLayout)b).OnItemsSourceChanged(o as IEnumerable, n as IEnumerable));

        public IEnumerable ItemsSource {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ExtStackLayout), null,
                propertyChanged: (b, o, n) => ((ExtStackLayout)b).Generate());

        public DataTemplate ItemTemplate {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public static readonly BindableProperty SplitterTemplateProperty =
            BindableProperty.Create(nameof(SplitterTemplate), typeof(DataTemplate), typeof(ExtStackLayout), null,
                propertyChanged: (b, o, n) => ((ExtStackLayout)b).Generate());

        public DataTemplate SplitterTemplate {
            get => (DataTemplate)GetValue(SplitterTemplateProperty);
            set => SetValue(SplitterTemplateProperty, value);
        }

        public static readonly BindableProperty IsDynamicDataProperty =
            BindableProperty.Create(nameof(IsDynamicData), typeof(bool), typeof(ExtStackLayout), true);

        public bool IsDynamicData {
            get => (bool)GetValue(IsDynamicDataProperty);
            set => SetValue(IsDynamicDataProperty, value);
        }

        /// <summary>
        /// Raised as a rebuild starts (element null), then once for each named element of the
        /// new children, given in TemplateGenerateElement and TemplateGenerateElementName.
        /// </summary>
        public event EventHandler TemplateGenerate;

        /// <summary>
        /// Raised when every child has been built.
        /// </summary>
        public event EventHandler TemplateCreated;

        public object TemplateGenerateElement { get; private set; }
        public string TemplateGenerateElementName { get; private set; }

        /// <summary>
        /// Moves the change handler from the old observable source to the new one before
        /// rebuilding, so a replaced collection stops causing rebuilds.
        /// </summary>
        private void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue) {
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= ItemsSource_CollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += ItemsSource_CollectionChanged;
            Generate();
        }

        /// <summary>
        /// While IsDynamicData is false, collection changes are ignored and the layout rebuilds
        /// only when one of its bindables changes.
        /// </summary>
        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (IsDynamicData)
                Device.BeginInvokeOnMainThread(Generate);
        }

        private void Generate() {
            // Nulling both values first lets handlers tell the start-of-rebuild call apart from
            // the named-element calls that follow.
            TemplateGenerateElement = null;
            TemplateGenerateElementName = null;
            TemplateGenerate?.Invoke(this, EventArgs.Empty);

            Children.Clear();
            if (ItemsSource != null && ItemTemplate != null) {
                foreach (var item in ItemsSource.Cast<object>().ToList()) {
                    // A count above zero means an item view is already in place, so the first item
                    // gets no splitter. Three items give item, splitter, item, splitter, item.
                    // Each splitter is bound to the item that follows it.
                    if (Children.Count > 0 && SplitterTemplate != null)
                        Children.Add(CreateView(SplitterTemplate, item, this));
                    var view = CreateView(ItemTemplate, item, this);
                    Children.Add(view);
                    // Only the item view is searched for names, not its splitter.
                    RaiseNamedElements(view);
                }
            }
            TemplateCreated?.Invoke(this, EventArgs.Empty);
        }

        private void RaiseNamedElements(Element element) {
            if (!string.IsNullOrEmpty(element.StyleId)) {
                TemplateGenerateElement = element;
                TemplateGenerateElementName = element.StyleId;
                TemplateGenerate?.Invoke(this, EventArgs.Empty);
            }
            // Walks LogicalChildren depth first, reporting a parent before its children, and
            // iterates a copy of each child list.
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                RaiseNamedElements(child);
        }

        /// <summary>
        /// The view of one item: a ViewCell template gives its View.
        /// </summary>
        internal static View CreateView(DataTemplate template, object item, BindableObject container) {
            // A DataTemplateSelector is resolved for each item, so different items can get
            // different templates.
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, container);
            var content = template.CreateContent();
            // A ViewCell template yields its View. Any other content is cast to View, and the cast
            // throws if the template makes something else.
            var view = content is ViewCell cell ? cell.View : (View)content;
            // The binding context is set after creation, so the template's bindings resolve
            // against the item.
            view.BindingContext = item;
            return view;
        }
    }
}
