// Stand-in for Android.Views (Mono.Android): views hold what is set on them and raise their events
// when the host performs them; nothing is drawn on a screen here.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context) => Context = context;

        public Context Context { get; }

        public event EventHandler<LongClickEventArgs> LongClick;

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public Drawable Background { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public int Width { get; private set; }
        public int Height { get; private set; }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public void SetBackgroundDrawable(Drawable background) => Background = background;

        public virtual void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public void Layout(int l, int t, int r, int b)
        {
            Width = r - l;
            Height = b - t;
        }

        /// <summary>
        /// Does nothing here; on Android it makes the view draw again, which calls OnDraw.
        /// </summary>
        public void Invalidate() { }

        /// <summary>
        /// Only OnDraw runs here; Android's draw also paints the background and dispatches drawing
        /// to child views.
        /// </summary>
        public virtual void Draw(Canvas canvas) => OnDraw(canvas);

        protected virtual void OnDraw(Canvas canvas) { }

        public bool PerformLongClick()
        {
            var args = new LongClickEventArgs(true);
            LongClick?.Invoke(this, args);
            return LongClick != null && args.Handled;
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) => Handled = handled;

            public bool Handled { get; set; }
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }

        public class LayoutParams
        {
            public const int MatchParent = -1;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(LayoutParams source) : base(source.Width, source.Height) { }

            public int LeftMargin { get; private set; }
            public int TopMargin { get; private set; }
            public int RightMargin { get; private set; }
            public int BottomMargin { get; private set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }

    public enum WindowFeatures
    {
        NoTitle = 1
    }

    [Flags]
    public enum WindowManagerFlags
    {
        DimBehind = 0x2
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterVertical = 0x10,
        Center = 0x11
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }

        public WindowManagerFlags Flags { get; set; }

        // -1: no override, the user's brightness applies.
        public float ScreenBrightness { get; set; } = -1f;

        /// <summary>
        /// Copies only these four fields and always returns 0; Android's copyFrom copies all fields
        /// and returns a mask of the ones that changed.
        /// </summary>
        public int CopyFrom(WindowManagerLayoutParams o)
        {
            Width = o.Width;
            Height = o.Height;
            Flags = o.Flags;
            ScreenBrightness = o.ScreenBrightness;
            return 0;
        }
    }

    public class Window
    {
        internal Window() { }

        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();

        public Drawable Background { get; private set; }

        public void SetLayout(int width, int height)
        {
            Attributes.Width = width;
            Attributes.Height = height;
        }

        public void ClearFlags(WindowManagerFlags flags) => Attributes.Flags &= ~flags;

        public void SetBackgroundDrawable(Drawable drawable) => Background = drawable;
    }
}

namespace Android.Views.InputMethods
{
    // Android's names and values: the Ext entry maps its return key onto these by name.
    public enum ImeAction
    {
        ImeNull = 0,
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
        Previous = 7
    }
}
