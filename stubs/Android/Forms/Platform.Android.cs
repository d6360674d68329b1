// Stand-in for Xamarin.Forms.Platform.Android: the activity that hosts the Forms application and
// drives its lifecycle, and the renderers. As on Android, every element shown gets a renderer from
// Xamarin's Registrar (the registered one, else a plain one), children included as they come and go,
// so registered renderers run and elements count as realised by the platform. Native views here only
// hold what is set on them.
using System;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using Xamarin.Forms.Internals;
using AButton = global::Android.Widget.Button;
using AColor = global::Android.Graphics.Color;
using AView = global::Android.Views.View;
using EditText = global::Android.Widget.EditText;
using ViewGroup = global::Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        enum State { Uninitialized, OnCreate, OnStart, OnResume, OnPause, OnStop, OnRestart }

        Application application;
        State previousState, currentState;
        bool activityCreated, needMainPageAssign;
        IVisualElementRenderer pageRenderer;

        /// <summary>
        /// Both values are only stored in this stub; Xamarin.Forms reads them as layout resource
        /// ids and inflates the tab bar and the toolbar from them.
        /// </summary>
        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            if (!activityCreated)
                throw new InvalidOperationException("Activity OnCreate was not called prior to loading the application. Did you forget a base.OnCreate call?");
            if (this.application != null)
            {
                this.application.PropertyChanged -= AppOnPropertyChanged;
                this.application.ModalPushed -= OnModalPushed;
                this.application.ModalPopped -= OnModalPopped;
            }
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            CheckForAppLink(Intent);
            application.PropertyChanged += AppOnPropertyChanged;
            application.ModalPushed += OnModalPushed;
            application.ModalPopped += OnModalPopped;
            SetMainPage();
        }

        protected internal override void OnCreate(Bundle savedInstanceState)
        {
            activityCreated = true;
            base.OnCreate(savedInstanceState);
            Application.ClearCurrent();
            SetState(State.OnCreate);
        }

        protected internal override void OnStart()
        {
            base.OnStart();
            SetState(State.OnStart);
        }

        protected internal override void OnRestart()
        {
            base.OnRestart();
            SetState(State.OnRestart);
        }

        protected internal override void OnResume()
        {
            base.OnResume();
            if (needMainPageAssign)
            {
                needMainPageAssign = false;
                SetMainPage();
            }
            SetState(State.OnResume);
        }

        protected internal override void OnPause()
        {
            base.OnPause();
            SetState(State.OnPause);
        }

        protected internal override void OnStop()
        {
            base.OnStop();
            SetState(State.OnStop);
        }

        protected internal override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            CheckForAppLink(intent);
        }

        // The top page (a modal one, else the main page) handles back first; when it does not, the
        // activity finishes.
        public override void OnBackPressed()
        {
            var page = application?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? application?.MainPage;
            if (page?.SendBackButtonPressed() != true)
                base.OnBackPressed();
        }

        // Start after create, resume after restart, sleep once stopped.
        void SetState(State state)
        {
            previousState = currentState;
            currentState = state;
            if (application == null)
                return;
            if (previousState == State.OnCreate && currentState == State.OnStart)
                application.SendStart();
            else if (previousState == State.OnRestart && currentState == State.OnStart)
                application.SendResume();
            else if (previousState == State.OnPause && currentState == State.OnStop)
                application.SendSleep();
        }

        void CheckForAppLink(Intent intent)
        {
            var data = intent?.Data?.ToString();
            if (intent?.Action == Intent.ActionView && !string.IsNullOrWhiteSpace(data))
                application?.SendOnAppLinkRequestReceived(new Uri(data));
        }

        void AppOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(Application.MainPage))
                return;
            if (currentState >= State.OnPause)
                needMainPageAssign = true;
            else
                SetMainPage();
        }

        void SetMainPage()
        {
            pageRenderer?.Dispose();
            pageRenderer = application.MainPage == null ? null : Show(application.MainPage);
        }

        void OnModalPushed(object sender, ModalPushedEventArgs e) => Show(e.Modal);

        void OnModalPopped(object sender, ModalPoppedEventArgs e) => Platform.GetRenderer(e.Modal)?.Dispose();

        // A root page fills the window below the status bar.
        IVisualElementRenderer Show(Page page)
        {
            var renderer = Platform.GetOrCreateRenderer(page);
            var metrics = Resources.DisplayMetrics;
            var statusBar = Resources.GetDimensionPixelSize(Resources.GetIdentifier("status_bar_height", "dimen", "android"));
            // Here the root page is sized from the display metrics alone, and no view is ever set
            // as the activity's content. Xamarin.Forms sets its platform view as the content and
            // lays the page out in that view's layout pass.
            page.Layout(new Rectangle(0, 0, metrics.WidthPixels / metrics.Density, (metrics.HeightPixels - statusBar) / metrics.Density));
            return renderer;
        }
    }

    public class Platform
    {
        static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                if (bindable is VisualElement element)
                    element.IsPlatformEnabled = newValue != null;
            });

        Platform() { }

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable?.GetValue(RendererProperty);

        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);

        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context)
                ?? (element is ScrollView ? new ScrollViewRenderer(context) : new DefaultRenderer(context));
            renderer.SetElement(element);
            return renderer;
        }

        // The element's renderer, made and set on it (with its children's) when it has none: how an
        // element that is on no page (a popup, a cover) is shown.
        public static IVisualElementRenderer GetOrCreateRenderer(VisualElement element)
        {
            var renderer = GetRenderer(element);
            if (renderer == null)
                SetRenderer(element, renderer = CreateRendererWithContext(element, Forms.Context));
            return renderer;
        }
    }

    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }

        AView View { get; }

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public abstract class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }

        protected VisualElementRenderer() : this(Forms.Context) { }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        AView IVisualElementRenderer.View => this;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var oldElement = Element;
            Element = element ?? throw new ArgumentNullException(nameof(element));
            if (oldElement != null)
                Unhook(oldElement);
            element.PropertyChanged += OnElementPropertyChanged;
            element.SizeChanged += OnElementSizeChanged;
            element.ChildAdded += OnElementChildAdded;
            element.ChildRemoved += OnElementChildRemoved;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Package(child);
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                var element = Element;
                Element = null;
                Unhook(element);
                foreach (var child in ((IElementController)element).LogicalChildren.OfType<VisualElement>().ToList())
                    Platform.GetRenderer(child)?.Dispose();
                if (Platform.GetRenderer(element) == this)
                    Platform.SetRenderer(element, null);
            }
            base.Dispose(disposing);
        }

        void Unhook(TElement element)
        {
            element.PropertyChanged -= OnElementPropertyChanged;
            element.SizeChanged -= OnElementSizeChanged;
            element.ChildAdded -= OnElementChildAdded;
            element.ChildRemoved -= OnElementChildRemoved;
        }

        void Package(Element child)
        {
            if (child is VisualElement visual && Platform.GetRenderer(visual) == null)
                Platform.SetRenderer(visual, Platform.CreateRendererWithContext(visual, Context));
        }

        void OnElementChildAdded(object sender, ElementEventArgs e) => Package(e.Element);

        void OnElementChildRemoved(object sender, ElementEventArgs e)
        {
            if (e.Element is VisualElement visual)
                Platform.GetRenderer(visual)?.Dispose();
        }

        // The native view follows the element's bounds, in pixels.
        void OnElementSizeChanged(object sender, EventArgs e)
        {
            var density = Context.Resources.DisplayMetrics.Density;
            var bounds = Element.Bounds;
            Layout((int)(bounds.Left * density), (int)(bounds.Top * density), (int)(bounds.Right * density), (int)(bounds.Bottom * density));
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }

        protected ViewRenderer() { }

        public TNativeView Control { get; private set; }

        /// <summary>
        /// The native control is only stored here and is never added to the renderer's view group.
        /// Xamarin.Forms adds it as a child view of the renderer.
        /// </summary>
        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            control.LayoutParameters ??= new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        }
    }

    sealed class DefaultRenderer : VisualElementRenderer<VisualElement>
    {
        public DefaultRenderer(Context context) : base(context) { }
    }

    // A scroll request lands at once: the position is set and the scroll reported finished.
    sealed class ScrollViewRenderer : VisualElementRenderer<ScrollView>
    {
        public ScrollViewRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<ScrollView> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
                e.OldElement.ScrollToRequested -= OnScrollToRequested;
            e.NewElement.ScrollToRequested += OnScrollToRequested;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
                Element.ScrollToRequested -= OnScrollToRequested;
            base.Dispose(disposing);
        }

        void OnScrollToRequested(object sender, ScrollToRequestedEventArgs e)
        {
            var controller = (IScrollViewController)Element;
            var point = e.Mode == ScrollToMode.Element ? controller.GetScrollPositionForElement((VisualElement)e.Element, e.Position) : new Point(e.ScrollX, e.ScrollY);
            var content = Element.ContentSize;
            controller.SetScrolledPosition(Math.Max(0, Math.Min(point.X, content.Width - Element.Width)), Math.Max(0, Math.Min(point.Y, content.Height - Element.Height)));
            controller.SendScrollFinished();
        }
    }

    public class ButtonRenderer : ViewRenderer<Button, AButton>
    {
        public ButtonRenderer() { }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (Control == null && e.NewElement != null)
                SetNativeControl(new AButton(Context));
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, EditText>
    {
        public EntryRenderer() { }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (Control == null && e.NewElement != null)
                SetNativeControl(new EditText(Context));
        }
    }

    public class EditorRenderer : ViewRenderer<Editor, EditText>
    {
        public EditorRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            if (Control == null && e.NewElement != null)
                SetNativeControl(new EditText(Context));
        }
    }

    public class DatePickerRenderer : ViewRenderer<DatePicker, EditText>
    {
        public DatePickerRenderer() { }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);
            if (Control == null && e.NewElement != null)
                SetNativeControl(new EditText(Context));
        }
    }

    public class TimePickerRenderer : ViewRenderer<TimePicker, EditText>
    {
        public TimePickerRenderer() { }

        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            base.OnElementChanged(e);
            if (Control == null && e.NewElement != null)
                SetNativeControl(new EditText(Context));
        }
    }

    public class BoxRenderer : VisualElementRenderer<BoxView>
    {
        public BoxRenderer() { }
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) =>
            new AColor((byte)(byte.MaxValue * self.R), (byte)(byte.MaxValue * self.G), (byte)(byte.MaxValue * self.B), (byte)(byte.MaxValue * self.A));
    }
}
