/*
 * Watches an attached Entry and, whenever an edit leaves text that fails RegexPattern, writes the
 * previous text back; an empty pattern accepts every edit.
 */
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Behaviors
{
    /// <summary>
    /// Keeps an Entry's text matching RegexPattern: a change that breaks the pattern is undone.
    /// </summary>
    public class EntryRegulation : Behavior<Entry>
    {
        public string RegexPattern { get; set; } = "";

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += Entry_TextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            // Unhooked before the base detach so no handler stays on an entry the behavior has
            // left.
            bindable.TextChanged -= Entry_TextChanged;
            base.OnDetachingFrom(bindable);
        }

        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Null text is checked as empty; an unanchored pattern matches anywhere, so "\d"
            // accepts "a1".
            if (string.IsNullOrEmpty(RegexPattern) || Regex.IsMatch(e.NewTextValue ?? "", RegexPattern))
                return;
            ((Entry)sender).Text = e.OldTextValue;
        }
    }
}
