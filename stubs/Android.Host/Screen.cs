// Stand-in for the phone's screen: what Android would draw for the app, printed as text. Every element
// shown is given its renderer through the Android stand-in's Platform, as on a device, so registered
// renderers run; what a finger can act on is numbered for the launcher's commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using PanCardView;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ZXing.Net.Mobile.Forms;
using CarouselView = Xamarin.Forms.CarouselView;

namespace Android.Host
{
    // What a number stands for when it is not an element itself.
    sealed record ListItem(ListView List, int Group, int Index, Cell Cell);

    sealed record CollectionItem(SelectableItemsView View, object Item);

    sealed record Tap(View Sender, TapGestureRecognizer Recognizer);

    sealed record Outside(PopupPage Popup);

    sealed record Tab(TabbedPage Pages, Page Page);

    sealed record Menu(MasterDetailPage Page);

    sealed class Screen
    {
        // The item views a CollectionView's adapter made, kept while their items stay.
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        static readonly ConditionalWeakTable<VisualElement, Exception> failed = new ConditionalWeakTable<VisualElement, Exception>();

        readonly StringBuilder text = new StringBuilder();
        readonly List<object> targets = new List<object>();
        readonly List<WebView> webViews = new List<WebView>();
        readonly List<Exception> errors = new List<Exception>();
        List<string> said;
        int depth, inert;

        public IReadOnlyList<object> Targets => targets;

        public IReadOnlyList<WebView> WebViews => webViews;

        // Renderers that threw while being made: the app would have crashed.
        public IReadOnlyList<Exception> Errors => errors;

        public ZXingScannerPage Scanner { get; private set; }

        public override string ToString() => text.ToString();

        // The page a container shows, or null.
        public static Page Inner(Page page) => page switch
        {
            NavigationPage navigation => navigation.CurrentPage,
            TabbedPage tabs => tabs.CurrentPage,
            MasterDetailPage master => master.IsPresented ? master.Master : master.Detail,
            CarouselPage carousel => carousel.CurrentPage,
            _ => null
        };

        // The page the user looks at inside containers.
        public static Page Current(Page page) => Inner(page) is Page inner ? Current(inner) : page;

        public static string Title(Page root)
        {
            var page = Current(root);
            var line = $"== {page?.GetType().Name ?? "(no page)"}";
            if (!string.IsNullOrEmpty(page?.Title))
                line += " " + Q(page.Title);
            if (root is NavigationPage navigation && navigation.Navigation.NavigationStack.Count > 1)
                line += "  (" + string.Join(" > ", navigation.Navigation.NavigationStack.Select(p => p.GetType().Name)) + ")";
            return line;
        }

        public void Draw(Page page)
        {
            if (page == null)
                return;
            Realize(page);
            switch (page)
            {
                case NavigationPage navigation:
                    var current = navigation.CurrentPage;
                    if (current != null && NavigationPage.GetHasNavigationBar(current))
                    {
                        if (NavigationPage.GetTitleView(current) is View titleView)
                            Visit(titleView);
                        foreach (var item in current.ToolbarItems)
                            Number(item, $"ToolbarItem {Q(string.IsNullOrEmpty(item.Text) ? Source(item.IconImageSource) : item.Text)}{(item.IsEnabled ? "" : " disabled")}");
                    }
                    Draw(current);
                    return;
                case TabbedPage tabs:
                    foreach (var child in tabs.Children)
                        Number(new Tab(tabs, child), $"Tab {Q(child.Title)}{(child == tabs.CurrentPage ? " selected" : "")}");
                    Draw(tabs.CurrentPage);
                    return;
                case MasterDetailPage master:
                    Number(new Menu(master), master.IsPresented ? "Menu open" : "Menu");
                    // Only the side now shown is drawn and given renderers, unlike Xamarin.Forms
                    // on Android, whose MasterDetailPage renderer builds both the master and the
                    // detail page.
                    Draw(master.IsPresented ? master.Master : master.Detail);
                    return;
                case CarouselPage carousel:
                    Draw(carousel.CurrentPage);
                    return;
                case ZXingScannerPage scanner:
                    Scanner = scanner;
                    Emit("Camera scanning (scan TEXT|PNG)");
                    break;
            }
            foreach (var child in ((IElementController)page).LogicalChildren.ToList())
                Visit(child);
            if (page is PopupPage popup)
                Number(new Outside(popup), "(outside the popup)");
        }

        void Visit(Element element)
        {
            if (element is VisualElement visual)
            {
                // Hidden elements get no renderer here, and their children are never visited,
                // unlike Xamarin.Forms on Android, which makes renderers for views whose IsVisible
                // is false and only hides them.
                if (!visual.IsVisible)
                    return;
                Realize(visual);
            }
            var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            var target = tap == null || Inert(element) ? null : new Tap((View)element, tap);
            switch (element)
            {
                case Label label:
                    var words = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    if (target != null)
                        Number(target, $"Label {Q(words)}{Off(label)}");
                    else if (!string.IsNullOrEmpty(words))
                        Emit(words.Replace("\n", "\\n"));
                    foreach (var span in label.FormattedText?.Spans ?? Enumerable.Empty<Span>())
                        foreach (var spanTap in span.GestureRecognizers.OfType<TapGestureRecognizer>())
                            Number(new Tap(label, spanTap), $"Span {Q(span.Text)}");
                    return;
                case Button button:
                    if (!Inert(button) || !string.IsNullOrEmpty(button.Text) || button.ImageSource != null)
                        Number(button, $"Button {Q(button.Text)}{(button.ImageSource != null ? " image " + Source(button.ImageSource) : "")}{Overlay(button)}{Off(button)}");
                    return;
                case ImageButton imageButton:
                    Number(imageButton, $"ImageButton {Source(imageButton.Source)}{Off(imageButton)}");
                    return;
                case Entry entry:
                    Number(entry, $"Entry {Q(entry.Text)}{Hint(entry.Placeholder)}{(entry.IsPassword ? " password" : "")}{(entry.IsReadOnly ? " readonly" : "")}{Off(entry)}");
                    return;
                case Editor editor:
                    Number(editor, $"Editor {Q(editor.Text)}{Hint(editor.Placeholder)}{(editor.IsReadOnly ? " readonly" : "")}{Off(editor)}");
                    return;
                case SearchBar search:
                    Number(search, $"SearchBar {Q(search.Text)}{Hint(search.Placeholder)}{Off(search)}");
                    return;
                case Picker picker:
                    var picked = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "";
                    var choices = picker.Items.Count == 0 ? "" : " (" + string.Join(" | ", picker.Items.Take(12)) + (picker.Items.Count > 12 ? " | ..." : "") + ")";
                    Number(picker, $"Picker {Q(picked)}{(string.IsNullOrEmpty(picker.Title) ? "" : " title " + Q(picker.Title))}{choices}{Off(picker)}");
                    return;
                case DatePicker date:
                    // The date is always printed as yyyy-MM-dd, whatever the picker's Format,
                    // which Xamarin.Forms uses for the shown text (default "d").
                    Number(date, $"DatePicker {date.Date:yyyy-MM-dd}{Off(date)}");
                    return;
                case TimePicker time:
                    // The time is always printed as hours and minutes, whatever the picker's
                    // Format, which Xamarin.Forms uses for the shown text (default "t").
                    Number(time, $"TimePicker {time.Time:hh\\:mm}{Off(time)}");
                    return;
                case Switch toggle:
                    Number(toggle, $"Switch {(toggle.IsToggled ? "on" : "off")}{Off(toggle)}");
                    return;
                case CheckBox box:
                    Number(box, $"CheckBox {(box.IsChecked ? "checked" : "unchecked")}{Off(box)}");
                    return;
                case RadioButton radio:
                    Number(radio, $"RadioButton {Q(radio.Content?.ToString())} {(radio.IsChecked ? "checked" : "unchecked")}{Off(radio)}");
                    return;
                case Slider slider:
                    Number(slider, $"Slider {slider.Value} ({slider.Minimum}..{slider.Maximum}){Off(slider)}");
                    return;
                case Stepper stepper:
                    Number(stepper, $"Stepper {stepper.Value} ({stepper.Minimum}..{stepper.Maximum}){Off(stepper)}");
                    return;
                case WebView web:
                    webViews.Add(web);
                    Line(target, "WebView " + WebSource(web.Source));
                    return;
                case ZXingBarcodeImageView barcode:
                    Line(target, $"Barcode {barcode.BarcodeFormat} {Q(barcode.BarcodeValue)}");
                    return;
                case Image image:
                    if (image.Source != null || target != null)
                        Line(target, "Image " + Source(image.Source));
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning)
                        Emit("ActivityIndicator running");
                    return;
                case ListView list:
                    DrawList(list);
                    return;
                case ItemsView items:
                    DrawItems(items);
                    return;
                case CardsView cards:
                    Number(cards, $"Cards index {cards.SelectedIndex} of {cards.ItemsSource?.Cast<object>().Count() ?? 0}");
                    break;
            }
            var children = ((IElementController)element).LogicalChildren.ToList();
            var cascade = (element as Layout)?.CascadeInputTransparent != false && (element as VisualElement)?.InputTransparent == true;
            inert += cascade ? 1 : 0;
            if (target != null)
                Item(target, element.GetType().Name + Off((VisualElement)element), children);
            else
                foreach (var child in children)
                    Visit(child);
            inert -= cascade ? 1 : 0;
        }

        void DrawList(ListView list)
        {
            if (list.HeaderElement != null)
                Visit(list.HeaderElement);
            var all = list.TemplatedItems;
            if (list.IsGroupingEnabled)
                for (var g = 0; g < all.Count; g++)
                {
                    var group = ((ITemplatedItemsList<Cell>)all).GetGroup(g);
                    if (group.HeaderContent != null)
                        DrawCell(null, group.HeaderContent, "Group");
                    for (var i = 0; i < group.Count; i++)
                        DrawCell(new ListItem(list, g, i, group[i]), group[i], "Item");
                }
            else
                for (var i = 0; i < all.Count; i++)
                    DrawCell(new ListItem(list, 0, i, all[i]), all[i], "Item");
            if (list.FooterElement != null)
                Visit(list.FooterElement);
        }

        void DrawCell(object target, Cell cell, string kind)
        {
            if (!cell.IsEnabled)
                target = null;
            switch (cell)
            {
                case ViewCell viewCell when viewCell.View != null:
                    if (target == null)
                        Visit(viewCell.View);
                    else if (viewCell.View.IsVisible)
                        Item(target, kind, new[] { viewCell.View });
                    break;
                case TextCell textCell:
                    Line(target, kind + " " + Q(string.IsNullOrEmpty(textCell.Detail) ? textCell.Text : textCell.Text + " | " + textCell.Detail));
                    break;
                case SwitchCell switchCell:
                    Line(target, $"{kind} {Q(switchCell.Text)} {(switchCell.On ? "on" : "off")}");
                    break;
                case EntryCell entryCell:
                    Line(target, $"{kind} {Q(entryCell.Label)} {Q(entryCell.Text)}");
                    break;
            }
        }

        void DrawItems(ItemsView items)
        {
            var source = items.ItemsSource?.Cast<object>().Where(item => item != null).ToList() ?? new List<object>();
            var views = itemViews.GetValue(items, _ => new Dictionary<object, View>(ReferenceEqualityComparer.Instance));
            foreach (var gone in views.Keys.Except(source, ReferenceEqualityComparer.Instance).ToList())
            {
                items.RemoveLogicalChild(views[gone]);
                views.Remove(gone);
            }
            if (items is CarouselView carousel)
            {
                Number(carousel, $"Carousel index {carousel.Position} of {source.Count}");
                source = carousel.Position >= 0 && carousel.Position < source.Count ? new List<object> { source[carousel.Position] } : new List<object>();
            }
            var structured = items as StructuredItemsView;
            Decoration(structured?.Header);
            if (source.Count == 0)
                Decoration(items.EmptyView);
            var selectable = items as SelectableItemsView;
            foreach (var item in source)
            {
                // Every item in ItemsSource gets a view here, made once and kept while the item
                // stays, unlike Android's RecyclerView behind CollectionView, which makes views
                // only for items near the screen and rebinds them to other items as it scrolls.
                if (!views.TryGetValue(item, out var view))
                {
                    var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
                    view = template?.CreateContent() as View ?? new Label { Text = item.ToString() };
                    view.BindingContext = item;
                    items.AddLogicalChild(view);
                    views[item] = view;
                }
                if (selectable == null || selectable.SelectionMode == SelectionMode.None)
                    Visit(view);
                else if (view.IsVisible)
                {
                    var selected = selectable.SelectedItem == item || selectable.SelectedItems?.Contains(item) == true;
                    Item(new CollectionItem(selectable, item), selected ? "Item selected" : "Item", new[] { view });
                }
            }
            Decoration(structured?.Footer);
        }

        void Decoration(object decoration)
        {
            if (decoration is View view)
                Visit(view);
            else if (decoration != null)
                Emit(decoration.ToString());
        }

        // A numbered line for something holding other elements: one line with their texts, or its
        // own line and theirs below it when some of them are numbered too.
        void Item(object target, string kind, IEnumerable<Element> content)
        {
            targets.Add(target);
            var number = targets.Count;
            var start = text.Length;
            var outer = said;
            said = new List<string>();
            depth++;
            foreach (var child in content)
                Visit(child);
            depth--;
            var texts = said;
            said = outer;
            if (targets.Count == number)
            {
                text.Length = start;
                Write($"[{number}] {kind} {Q(string.Join(" | ", texts))}");
            }
            else
                text.Insert(start, new string(' ', depth * 2) + $"[{number}] {kind}:\n");
        }

        void Line(object target, string line)
        {
            if (target != null)
                Number(target, line);
            else
                Emit(line);
        }

        // What takes no touch (InputTransparent, itself or by its layout) is shown without a number.
        void Number(object target, string line)
        {
            if (target is Element element && Inert(element))
            {
                Emit(line);
                return;
            }
            targets.Add(target);
            Write($"[{targets.Count}] {line}");
        }

        bool Inert(Element element) => inert > 0 || (element as VisualElement)?.InputTransparent == true;

        void Emit(string line)
        {
            Write(line);
            said?.Add(line);
        }

        void Write(string line) => text.Append(' ', depth * 2).Append(line).Append('\n');

        void Realize(VisualElement element)
        {
            if (failed.TryGetValue(element, out _))
                return;
            try
            {
                Platform.GetOrCreateRenderer(element);
            }
            catch (Exception e)
            {
                // The exception is kept rather than thrown, so the rest of the screen is still
                // drawn, and the element is skipped on every later draw; on a device nothing
                // catches it here.
                failed.AddOrUpdate(element, e);
                errors.Add(e);
            }
        }

        // A blank button reads as what shares its grid cell and takes no touch: labels, and layouts
        // laid over it InputTransparent.
        static string Overlay(Button button)
        {
            if (!string.IsNullOrEmpty(button.Text) || !(button.Parent is Grid grid))
                return "";
            var texts = grid.Children.Where(view => view != button && view.IsVisible && (view is Label || view.InputTransparent)
                && Grid.GetRow(view) == Grid.GetRow(button) && Grid.GetColumn(view) == Grid.GetColumn(button)).SelectMany(Texts).Select(Q).ToList();
            return texts.Count == 0 ? "" : " with " + string.Join(" ", texts);
        }

        static IEnumerable<string> Texts(Element element) => element is VisualElement { IsVisible: false } ? Enumerable.Empty<string>()
            : element is Label label ? new[] { label.Text }.Where(text => !string.IsNullOrEmpty(text))
            : ((IElementController)element).LogicalChildren.SelectMany(Texts);

        static string Off(VisualElement element) => element.IsEnabled ? "" : " disabled";

        static string Hint(string placeholder) => string.IsNullOrEmpty(placeholder) ? "" : " placeholder " + Q(placeholder);

        public static string Q(string text) => "\"" + (text ?? "").Replace("\n", "\\n") + "\"";

        static string Source(ImageSource source) => source switch
        {
            FileImageSource file => file.File,
            UriImageSource uri => uri.Uri?.ToString(),
            FontImageSource font => "glyph " + font.Glyph,
            null => "(none)",
            _ => "(" + source.GetType().Name + ")"
        };

        static string WebSource(WebViewSource source) => source switch
        {
            UrlWebViewSource url => url.Url,
            HtmlWebViewSource html => "html " + Q(new string((html.Html ?? "").Take(60).ToArray())),
            _ => "(blank)"
        };
    }
}
