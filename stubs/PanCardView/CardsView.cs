// Stand-in for PanCardView.CardsView: shows the card at SelectedIndex as its Content. A card is the
// item itself when the item is a View, else ItemTemplate's view bound to the item. Swiping is the
// host setting SelectedIndex.
using System.Collections;
using System.Collections.Specialized;
using PanCardView.Extensions;
using Xamarin.Forms;

namespace PanCardView
{
    public class CardsView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CardsView),
                propertyChanged: (bindable, oldValue, newValue) => ((CardsView)bindable).OnItemsSourceChanged((IEnumerable)oldValue, (IEnumerable)newValue));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CardsView),
                propertyChanged: (bindable, oldValue, newValue) => ((CardsView)bindable).ShowSelectedCard());

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CardsView), -1, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((CardsView)bindable).ShowSelectedCard());

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnItemsChanged;
            if (newItems is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnItemsChanged;
            OnItemsChanged(null, null);
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var count = ItemsSource.Count();
            if (count == 0)
                SelectedIndex = -1;
            else if (SelectedIndex < 0)
                SelectedIndex = 0;
            else if (SelectedIndex >= count)
                SelectedIndex = count - 1;
            ShowSelectedCard();
        }

        void ShowSelectedCard()
        {
            var index = SelectedIndex;
            if (index < 0 || index >= ItemsSource.Count())
            {
                Content = null;
                return;
            }

            var item = ItemsSource.ElementAt(index);
            if (item is View view)
            {
                Content = view;
                return;
            }
            if (ItemTemplate == null)
            {
                Content = null;
                return;
            }

            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var content = template.CreateContent();
            var card = content as View ?? (content as ViewCell)?.View;
            card.BindingContext = item;
            Content = card;
        }
    }

    /// <summary>
    /// Cards are shown exactly as in CardsView; in PanCardView the carousel slides its cards side
    /// by side instead of stacking them.
    /// </summary>
    public class CarouselView : CardsView
    {
    }
}
