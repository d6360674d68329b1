// Stand-in for Acr.UserDialogs.IUserDialogs and its Android implementation: the members TorlaZa
// calls, each turned into a DialogRequest.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        IDisposable ActionSheet(ActionSheetConfig config);

        IDisposable DatePrompt(DatePromptConfig config);

        IDisposable TimePrompt(TimePromptConfig config);

        IDisposable Toast(ToastConfig cfg);

        IProgressDialog Loading(string title = null);
    }

    class UserDialogsImpl : IUserDialogs
    {
        public IDisposable ActionSheet(ActionSheetConfig config)
        {
            var buttons = config.Options.Select(o => o.Text).ToList();
            if (config.Cancel != null)
                buttons.Add(config.Cancel.Text);

            // Where the library shows a native sheet, here the host answers by button text: null
            // or the cancel text runs Cancel's action, and unknown text throws, leaving the dialog
            // open.
            var request = new DialogRequest("ActionSheet", null, null, buttons, null, text =>
            {
                if (text == null || text == config.Cancel?.Text)
                    return config.Cancel?.Action;
                var option = config.Options.FirstOrDefault(o => o.Text == text)
                    ?? throw new ArgumentException($"No option \"{text}\"");
                return option.Action;
            });
            UserDialogs.Raise(request);
            return request;
        }

        public IDisposable DatePrompt(DatePromptConfig config)
        {
            var start = Clamp(DateTime.Today, config.MinimumDate, config.MaximumDate);
            var range = config.MinimumDate == null && config.MaximumDate == null ? null
                : $"{config.MinimumDate:yyyy-MM-dd} ~ {config.MaximumDate:yyyy-MM-dd}";

            var request = new DialogRequest("DatePrompt", config.Title, range, Buttons(config.OkText, config.CancelText, config.IsCancellable),
                start.ToString("yyyy-MM-dd"), text =>
                {
                    if (text == null)
                        return () => config.OnAction?.Invoke(new DatePromptResult(false, start));
                    // A typed date outside the range is clamped to its nearest end instead of
                    // being refused.
                    var date = Clamp(DateTime.Parse(text, CultureInfo.InvariantCulture).Date, config.MinimumDate, config.MaximumDate);
                    return () => config.OnAction?.Invoke(new DatePromptResult(true, date));
                });
            UserDialogs.Raise(request);
            return request;
        }

        public IDisposable TimePrompt(TimePromptConfig config)
        {
            var now = DateTime.Now.TimeOfDay;
            var start = config.SelectedTime ?? new TimeSpan(now.Hours, now.Minutes, 0);
            var minimum = config.MinimumMinutesTimeOfDay == null ? (TimeSpan?)null : TimeSpan.FromMinutes(config.MinimumMinutesTimeOfDay.Value);
            var limits = $"every {config.MinuteInterval} min" + (minimum == null ? "" : $", from {minimum:hh\\:mm}");

            var request = new DialogRequest("TimePrompt", config.Title, limits, Buttons(config.OkText, config.CancelText, config.IsCancellable),
                start.ToString("hh\\:mm"), text =>
                {
                    if (text == null)
                        return () => config.OnAction?.Invoke(new TimePromptResult(false, start));
                    var time = TimeSpan.Parse(text, CultureInfo.InvariantCulture);
                    // Seconds are dropped and a time before the minimum is raised to it, e.g. a
                    // minimum of 420 minutes turns 06:30 into 07:00.
                    time = new TimeSpan(time.Hours, time.Minutes, 0);
                    if (minimum != null && time < minimum)
                        time = minimum.Value;
                    return () => config.OnAction?.Invoke(new TimePromptResult(true, time));
                });
            UserDialogs.Raise(request);
            return request;
        }

        public IDisposable Toast(ToastConfig cfg)
        {
            var buttons = cfg.Action == null ? new string[0] : new[] { cfg.Action.Text };
            var request = new DialogRequest("Toast", null, cfg.Message, buttons, null,
                text => text == null ? null : cfg.Action?.Action);
            // Toasts skip Requested; the host reads them from CurrentToast.
            UserDialogs.ShowToast(request, cfg.Duration);
            return request;
        }

        public IProgressDialog Loading(string title = null)
        {
            var dialog = new ProgressDialog(title);
            UserDialogs.CurrentLoading = dialog;
            return dialog;
        }

        static IReadOnlyList<string> Buttons(string okText, string cancelText, bool isCancellable)
        {
            return isCancellable ? new[] { okText, cancelText } : new[] { okText };
        }

        static DateTime Clamp(DateTime date, DateTime? minimum, DateTime? maximum)
        {
            if (minimum != null && date < minimum.Value.Date)
                return minimum.Value.Date;
            if (maximum != null && date > maximum.Value.Date)
                return maximum.Value.Date;
            return date;
        }
    }
}
