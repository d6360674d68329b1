// Stand-in for Android.Widget (Mono.Android): widgets hold what is set on them; a shown toast is
// handed to the host, which puts it on its screen.
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        public static event Action<Toast> Shown;

        public string Text { get; }

        public ToastLength Duration { get; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);

        public void Show() => Shown?.Invoke(this);
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public event EventHandler<EditorActionEventArgs> EditorAction;

        public GravityFlags Gravity { get; set; }

        public ImeAction ImeOptions { get; set; }

        public string ImeActionLabel { get; private set; }

        public ImeAction ImeActionId { get; private set; }

        public Color? HintTextColor { get; private set; }

        public bool SingleLine { get; private set; }

        public InputTypes InputType { get; private set; }

        public void SetImeActionLabel(string label, ImeAction actionId)
        {
            ImeActionLabel = label;
            ImeActionId = actionId;
        }

        public void SetHintTextColor(Color color) => HintTextColor = color;

        /// <summary>
        /// Only the flag is kept here; Android's setSingleLine also clears the multi-line bit of
        /// the input type and limits the view to one line.
        /// </summary>
        public void SetSingleLine(bool singleLine) => SingleLine = singleLine;

        public void SetRawInputType(InputTypes type) => InputType = type;

        // What the keyboard's action key does.
        public void OnEditorAction(ImeAction actionCode) => EditorAction?.Invoke(this, new EditorActionEventArgs(false, actionCode));

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId)
            {
                Handled = handled;
                ActionId = actionId;
            }

            public bool Handled { get; set; }

            public ImeAction ActionId { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }
}
