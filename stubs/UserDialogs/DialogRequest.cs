// Stand-in for the native dialog of Acr.UserDialogs: what the host shows (Kind, Title, Message,
// Buttons, the prompt's starting Text) and how it answers. Answer(null) is a dismissal.
using System;
using System.Collections.Generic;

namespace Acr.UserDialogs
{
    public class DialogRequest : IDisposable
    {
        readonly Func<string, Action> accept;

        internal DialogRequest(string kind, string title, string message, IReadOnlyList<string> buttons, string text, Func<string, Action> accept)
        {
            Kind = kind;
            Title = title;
            Message = message;
            Buttons = buttons;
            Text = text;
            this.accept = accept;
        }

        public string Kind { get; }

        public string Title { get; }

        public string Message { get; }

        public IReadOnlyList<string> Buttons { get; }

        public string Text { get; }

        public bool IsOpen { get; private set; } = true;

        // The answer is checked before the dialog closes, so a bad one leaves it open.
        public void Answer(string text)
        {
            if (!IsOpen)
                throw new InvalidOperationException("The dialog is closed");
            var action = accept(text);
            IsOpen = false;
            action?.Invoke();
        }

        public void Dispose()
        {
            IsOpen = false;
        }
    }
}
