// Stand-in for the Acr.UserDialogs configs and results that TorlaZa fills in and reads.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Acr.UserDialogs
{
    /// <summary>
    /// Ignored by this stub; on Android the library uses it as the picker dialog's style.
    /// </summary>
    public class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action = null, string itemIcon = null)
        {
            Text = text;
            Action = action;
            ItemIcon = itemIcon;
        }

        public string Text { get; set; }

        public Action Action { get; set; }

        public string ItemIcon { get; set; }
    }

    public class ActionSheetConfig
    {
        public IList<ActionSheetOption> Options { get; set; } = new List<ActionSheetOption>();

        public ActionSheetOption Cancel { get; set; }
    }

    public class DatePromptConfig
    {
        public string Title { get; set; }

        public string OkText { get; set; } = "Ok";

        public string CancelText { get; set; } = "Cancel";

        public bool IsCancellable { get; set; } = true;

        public DateTime? MinimumDate { get; set; }

        public DateTime? MaximumDate { get; set; }

        public int? AndroidStyleId { get; set; }

        public Action<DatePromptResult> OnAction { get; set; }
    }

    public class DatePromptResult
    {
        public DatePromptResult(bool ok, DateTime selectedDate)
        {
            Ok = ok;
            SelectedDate = selectedDate;
        }

        public bool Ok { get; }

        public DateTime SelectedDate { get; }
    }

    public class TimePromptConfig
    {
        public string Title { get; set; }

        public string OkText { get; set; } = "Ok";

        public string CancelText { get; set; } = "Cancel";

        public bool IsCancellable { get; set; } = true;

        public int MinuteInterval { get; set; } = 1;

        /// <summary>
        /// Ignored by this stub, which reads any typed time; the library uses it for the clock's
        /// format.
        /// </summary>
        public bool? Use24HourClock { get; set; }

        public TimeSpan? SelectedTime { get; set; }

        public int? MinimumMinutesTimeOfDay { get; set; }

        public int? AndroidStyleId { get; set; }

        public Action<TimePromptResult> OnAction { get; set; }
    }

    public class TimePromptResult
    {
        public TimePromptResult(bool ok, TimeSpan selectedTime)
        {
            Ok = ok;
            SelectedTime = selectedTime;
        }

        public bool Ok { get; }

        public TimeSpan SelectedTime { get; }
    }

    public enum ToastPosition
    {
        Top,
        Bottom
    }

    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; set; }

        /// <summary>
        /// Neither colour nor Position is read by this stub, which keeps a toast as text for the
        /// host.
        /// </summary>
        public Color? BackgroundColor { get; set; }

        public Color? MessageTextColor { get; set; }

        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(2.5);

        public ToastPosition Position { get; set; } = ToastPosition.Bottom;

        public ToastAction Action { get; set; }

        public ToastConfig SetBackgroundColor(Color color)
        {
            BackgroundColor = color;
            return this;
        }

        public ToastConfig SetMessageTextColor(Color color)
        {
            MessageTextColor = color;
            return this;
        }

        public ToastConfig SetDuration(TimeSpan duration)
        {
            Duration = duration;
            return this;
        }

        public ToastConfig SetPosition(ToastPosition position)
        {
            Position = position;
            return this;
        }

        public ToastConfig SetAction(Action<ToastAction> builder)
        {
            Action = new ToastAction();
            builder(Action);
            return this;
        }
    }

    public class ToastAction
    {
        public string Text { get; set; }

        public Color? TextColor { get; set; }

        public Action Action { get; set; }

        public ToastAction SetText(string text)
        {
            Text = text;
            return this;
        }

        public ToastAction SetTextColor(Color color)
        {
            TextColor = color;
            return this;
        }

        public ToastAction SetAction(Action action)
        {
            Action = action;
            return this;
        }
    }
}
