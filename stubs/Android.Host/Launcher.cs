// Stand-in for Android's launcher and system: starts the API stand-in, builds the Intent, creates the
// activity and drives its lifecycle through Instrumentation on the main Looper, carries the user's
// commands (taps, typing, links, pushes, the camera...) to the app, and after each one waits for the
// app to settle and prints the screen.
using System;
using System.Collections.Generic;
using System.Diagnostics.Metrics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Gms.Auth.Api.SignIn;
using Android.OS;
using Android.Widget;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using TorlaZaApi;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Application = Xamarin.Forms.Application;
using Button = Xamarin.Forms.Button;
using Uri = Android.Net.Uri;

namespace Android.Host
{
    public sealed class Launcher : IDisposable
    {
        const string CategoryLauncher = "android.intent.category.LAUNCHER";
        const string HomeScreen = "the home screen";
        static readonly BindablePropertyKey IsFocusedPropertyKey =
            (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).GetValue(null);

        readonly Func<Activity> createActivity;
        readonly Instrumentation instrumentation = new Instrumentation();
        readonly Looper main = Looper.MainLooper;
        readonly MeterListener requests = new MeterListener();
        readonly List<string> notices = new List<string>();
        readonly List<object> dialogs = new List<object>();
        readonly List<string> crashes = new List<string>();
        readonly ConditionalWeakTable<WebView, string> loaded = new ConditionalWeakTable<WebView, string>();
        readonly List<Page> appeared = new List<Page>();
        TextWriter log = TextWriter.Null;
        ApiServer api;
        Activity activity;
        Screen screen;
        string inFront;
        bool stopped, finished;
        long inFlight;
        int framePending;

        public Launcher(Func<Activity> createActivity)
        {
            this.createActivity = createActivity;
            requests.InstrumentPublished = (instrument, listener) =>
            {
                if (instrument.Meter.Name == "System.Net.Http" && instrument.Name == "http.client.active_requests")
                    listener.EnableMeasurementEvents(instrument);
            };
            requests.SetMeasurementEventCallback<long>((instrument, change, tags, state) => Interlocked.Add(ref inFlight, change));
            SignInPages.Install();
        }

        public Activity Activity => activity;

        // The API stand-in's base URL when this launcher started one.
        public string ApiUrl => api?.BaseUrl;

        // args: [tbswdt://host/seg...] [--push JSON]. Returns the first screen.
        public string Start(string[] args, TextWriter log = null)
        {
            this.log = log ?? TextWriter.Null;
            string link = null, push = null;
            for (var i = 0; i < args.Length; i++)
                if (args[i] == "--push" && i + 1 < args.Length)
                    push = args[++i];
                else
                    link = args[i];

            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TORLAZA_API")))
            {
                api = new ApiServer();
                Environment.SetEnvironmentVariable("TORLAZA_API", api.Start());
            }
            requests.Start();
            main.UncaughtException += OnUncaught;
            Context.ActivityStarted += OnActivityStarted;
            Toast.Shown += OnToast;
            UserDialogs.Requested += OnDialogRequested;
            Xamarin.Essentials.Platform.Requested += OnEssentialsRequested;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => Add(alert));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, sheet) => Add(sheet));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, prompt) => Add(prompt));

            var intent = link == null ? new Intent(Intent.ActionMain).AddCategory(CategoryLauncher) : new Intent(Intent.ActionView, Uri.Parse(link));
            Extras(intent, push);
            string error = null;
            try
            {
                OnMain(() =>
                {
                    activity = createActivity();
                    activity.Intent = intent;
                    Lifecycle(a => instrumentation.CallActivityOnCreate(a, null), instrumentation.CallActivityOnStart, instrumentation.CallActivityOnResume);
                });
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            return Settled(error);
        }

        // One command line; returns the screen after it.
        public string Run(string command)
        {
            var line = command.Trim();
            var space = line.IndexOf(' ');
            var verb = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            string error = null;
            try
            {
                Execute(verb, rest);
            }
            catch (Exception e)
            {
                error = (e is AggregateException a ? a.InnerException : e).Message;
            }
            return Settled(error);
        }

        void Execute(string verb, string rest)
        {
            switch (verb)
            {
                case "":
                case "screen":
                case "quit":
                    return;
                case "wait":
                    Thread.Sleep(int.Parse(rest, CultureInfo.InvariantCulture));
                    return;
                case "photo":
                    CrossMedia.NextPhoto = Path.GetFullPath(rest);
                    return;
                case "signin":
                    // A sign-in page in the shown WebView signs the account in; else the next Google chooser gives it.
                    var page = screen?.WebViews.FirstOrDefault(web => web.Source is UrlWebViewSource url && SignInPages.Redirect(url.Url, rest) != null);
                    if (page != null)
                        OnMain(() => Navigate(page, SignInPages.Redirect(((UrlWebViewSource)page.Source).Url, rest)));
                    else
                        GoogleSignIn.NextAccount = rest;
                    return;
                case "pause":
                    OnMain(() =>
                    {
                        inFront = HomeScreen;
                        Pause();
                    });
                    return;
                case "resume":
                    OnMain(Resume);
                    return;
                case "back":
                    OnMain(Back);
                    return;
                case "link":
                    Deliver(new Intent(Intent.ActionView, Uri.Parse(rest)));
                    return;
                case "push":
                    Deliver(Extras(new Intent(), rest));
                    return;
                case "message":
                    Firebase.Messaging.FirebaseMessaging.Instance.Deliver(Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(rest));
                    return;
            }
            if (inFront != null)
                throw new InvalidOperationException($"the app is in the background, behind {inFront}: resume returns to it");
            switch (verb)
            {
                case "tap":
                    OnMain(() => Tap(Target(rest)));
                    return;
                case "type":
                    var split = rest.IndexOf(' ');
                    var typed = split < 0 ? "" : rest.Substring(split + 1);
                    OnMain(() => Type(Target(split < 0 ? rest : rest.Substring(0, split)), typed));
                    return;
                case "pick":
                    var gap = rest.IndexOf(' ');
                    if (gap < 0)
                        throw new ArgumentException("pick N VALUE");
                    OnMain(() => Pick(Target(rest.Substring(0, gap)), rest.Substring(gap + 1)));
                    return;
                case "answer":
                    OnMain(() => Answer(rest));
                    return;
                case "web":
                    var view = screen?.WebViews.FirstOrDefault() ?? throw new InvalidOperationException("no WebView is shown");
                    // A page on the API stand-in loads as the WebView loads it, a GET, so its forms reach the stand-in.
                    var server = Environment.GetEnvironmentVariable("TORLAZA_API");
                    if (!string.IsNullOrEmpty(server) && rest.StartsWith(server, StringComparison.Ordinal))
                        using (var http = new System.Net.Http.HttpClient())
                            http.GetAsync(rest).Wait();
                    OnMain(() => Navigate(view, rest));
                    return;
                case "scan":
                    OnMain(() =>
                    {
                        var scanner = screen?.Scanner ?? throw new InvalidOperationException("no scanner is shown");
                        if (!scanner.Scan(File.Exists(rest) ? Path.GetFullPath(rest) : rest))
                            throw new InvalidOperationException("nothing was read");
                    });
                    return;
                default:
                    throw new ArgumentException($"unknown command \"{verb}\" (tap, type, pick, answer, back, link, push, message, pause, resume, web, scan, photo, signin, wait, screen, quit)");
            }
        }

        // ---- the system's part

        void OnMain(Action action) => main.Invoke(() =>
        {
            action();
            return Task.CompletedTask;
        }).GetAwaiter().GetResult();

        // Each lifecycle call is the system's: one that throws is a crash, reported, and the next runs.
        void Lifecycle(params Action<Activity>[] calls)
        {
            foreach (var call in calls)
                try
                {
                    call(activity);
                }
                catch (Exception e)
                {
                    OnUncaught(e);
                }
        }

        void Pause()
        {
            if (stopped)
                return;
            Lifecycle(instrumentation.CallActivityOnPause, instrumentation.CallActivityOnStop);
            stopped = true;
        }

        void Resume()
        {
            inFront = null;
            if (!stopped)
                return;
            stopped = false;
            Lifecycle(instrumentation.CallActivityOnRestart, instrumentation.CallActivityOnStart, instrumentation.CallActivityOnResume);
        }

        // A single-task activity gets the new intent: paused first when in front, restarted after.
        void Deliver(Intent intent) => OnMain(() =>
        {
            inFront = null;
            if (stopped)
            {
                stopped = false;
                Lifecycle(a => instrumentation.CallActivityOnNewIntent(a, intent), instrumentation.CallActivityOnRestart,
                    instrumentation.CallActivityOnStart, instrumentation.CallActivityOnResume);
            }
            else
                Lifecycle(instrumentation.CallActivityOnPause, a => instrumentation.CallActivityOnNewIntent(a, intent), instrumentation.CallActivityOnResume);
        });

        static Intent Extras(Intent intent, string push)
        {
            if (push == null)
                return intent;
            intent.PutExtra("push_data", push);
            try
            {
                var type = Newtonsoft.Json.Linq.JObject.Parse(push)["type"];
                if (type != null)
                    intent.PutExtra("push_type", type.ToString());
            }
            catch (Newtonsoft.Json.JsonException)
            {
            }
            return intent;
        }

        // Back goes to what is on top: another app, a dialog, else the activity.
        void Back()
        {
            if (inFront == HomeScreen)
                throw new InvalidOperationException("the home screen is in front: resume returns to the app");
            if (inFront != null)
            {
                Resume();
                return;
            }
            switch (dialogs.LastOrDefault())
            {
                case AlertArguments alert:
                    dialogs.Remove(alert);
                    alert.SetResult(false);
                    return;
                case ActionSheetArguments sheet:
                    dialogs.Remove(sheet);
                    sheet.SetResult(null);
                    return;
                case PromptArguments prompt:
                    dialogs.Remove(prompt);
                    prompt.SetResult(null);
                    return;
                case DialogRequest request:
                    dialogs.Remove(request);
                    request.Answer(null);
                    return;
            }
            if (UserDialogs.CurrentLoading?.IsShowing == true)
                return;
            var cancelable = Dialog.Showing.LastOrDefault(d => d.IsShowing && d.Cancelable);
            if (cancelable != null)
            {
                cancelable.Dismiss();
                return;
            }
            activity.OnBackPressed();
        }

        void OnActivityStarted(Intent intent)
        {
            var line = "Activity " + (intent.Action ?? "") + (intent.Data != null ? " " + intent.Data : "") + (intent.Categories.Count > 0 ? " [" + string.Join(", ", intent.Categories) + "]" : "")
                + (intent.Package != null ? " package " + intent.Package : "");
            foreach (var key in intent.Extras?.KeySet() ?? new string[0])
                line += $" {key}={intent.Extras.Get(key)}";
            Notice(line);
            // Answering activities (the account chooser) are dialogs over the app; others take the screen.
            if (intent.Categories.Contains(Intent.CategoryHome))
                ToBackground(HomeScreen);
            else if (intent.Action?.StartsWith("com.google.android.gms") != true)
                ToBackground(line);
        }

        void OnEssentialsRequested(string kind, string title, string value)
        {
            var line = $"{char.ToUpperInvariant(kind[0])}{kind.Substring(1)}{(title != null ? " " + Screen.Q(title) : "")}{(value != null ? " " + (kind == "share" ? Screen.Q(value) : value) : "")}";
            Notice(line);
            if (kind != "share")
                ToBackground(line);
        }

        void ToBackground(string what)
        {
            lock (notices)
                inFront = what;
            main.Post(Pause);
        }

        void OnToast(Toast toast) => Notice("Toast " + Screen.Q(toast.Text));

        void OnDialogRequested(DialogRequest request) => Add(request);

        void Add(object dialog)
        {
            lock (dialogs)
                dialogs.Add(dialog);
        }

        void Notice(string line)
        {
            lock (notices)
                notices.Add(line);
        }

        void OnUncaught(Exception e)
        {
            // On a device, an uncaught exception on the main thread ends the process after this
            // report. Here the run goes on, and the message waits in crashes until the next Draw
            // prints it.
            log.WriteLine("FATAL EXCEPTION: main" + Environment.NewLine + e);
            lock (crashes)
                crashes.Add($"{e.GetType().Name}: {e.Message}");
        }

        // ---- the user's part

        object Target(string number)
        {
            if (dialogs.Count > 0)
                throw new InvalidOperationException("a dialog is showing: answer it (or back)");
            if (!int.TryParse(number, out var n) || screen == null || n < 1 || n > screen.Targets.Count)
                throw new ArgumentException($"no element [{number}] on the screen");
            return screen.Targets[n - 1];
        }

        static void Enabled(VisualElement element)
        {
            if (!element.IsEnabled)
                throw new InvalidOperationException("it is disabled");
        }

        void Tap(object target)
        {
            switch (target)
            {
                case Button button:
                    Enabled(button);
                    ((IButtonController)button).SendPressed();
                    ((IButtonController)button).SendReleased();
                    ((IButtonController)button).SendClicked();
                    break;
                case ImageButton button:
                    Enabled(button);
                    ((IButtonController)button).SendPressed();
                    ((IButtonController)button).SendReleased();
                    ((IButtonController)button).SendClicked();
                    break;
                case Tap tap:
                    Enabled(tap.Sender);
                    tap.Recognizer.SendTapped(tap.Sender);
                    break;
                case Switch toggle:
                    Enabled(toggle);
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                case CheckBox box:
                    Enabled(box);
                    box.IsChecked = !box.IsChecked;
                    break;
                case RadioButton radio:
                    Enabled(radio);
                    radio.IsChecked = true;
                    break;
                case ListItem item:
                    item.List.NotifyRowTapped(item.Group, item.Index, item.Cell);
                    break;
                case CollectionItem item:
                    if (item.View.SelectionMode == SelectionMode.Single)
                        item.View.SelectedItem = item.Item;
                    else if (!item.View.SelectedItems.Remove(item.Item))
                        item.View.SelectedItems.Add(item.Item);
                    break;
                case ToolbarItem toolbarItem:
                    if (!toolbarItem.IsEnabled)
                        throw new InvalidOperationException("it is disabled");
                    ((IMenuItemController)toolbarItem).Activate();
                    break;
                case Tab tab:
                    tab.Pages.CurrentPage = tab.Page;
                    break;
                case Menu menu:
                    menu.Page.IsPresented = !menu.Page.IsPresented;
                    break;
                case Outside outside:
                    outside.Popup.SendBackgroundClick();
                    break;
                case Entry _:
                case Editor _:
                case SearchBar _:
                    throw new InvalidOperationException("a text field: type N TEXT");
                default:
                    throw new InvalidOperationException("nothing to tap there: pick N VALUE");
            }
        }

        // Focus, the text, the keyboard's action key.
        void Type(object target, string text)
        {
            if (!(target is InputView input))
                throw new InvalidOperationException("not a text field");
            Enabled(input);
            if (input.IsReadOnly)
                throw new InvalidOperationException("it is read-only");
            var controller = (IElementController)input;
            controller.SetValueFromRenderer(IsFocusedPropertyKey, true);
            // A keyboard on a device delivers text step by step, firing TextChanged for each
            // change. Here the whole text replaces the old value in one change.
            controller.SetValueFromRenderer(InputView.TextProperty, text);
            controller.SetValueFromRenderer(IsFocusedPropertyKey, false);
            switch (input)
            {
                case Entry entry:
                    ((IEntryController)entry).SendCompleted();
                    break;
                case Editor editor:
                    ((IEditorController)editor).SendCompleted();
                    break;
                case SearchBar search:
                    ((ISearchBarController)search).OnSearchButtonPressed();
                    break;
            }
        }

        static void Pick(object target, string value)
        {
            var invariant = CultureInfo.InvariantCulture;
            if (target is VisualElement element)
                Enabled(element);
            switch (target)
            {
                case Picker picker:
                    var index = picker.Items.IndexOf(value);
                    if (index < 0 && (!int.TryParse(value, out index) || index < 0 || index >= picker.Items.Count))
                        throw new ArgumentException($"no item \"{value}\" ({string.Join(" | ", picker.Items)})");
                    picker.SelectedIndex = index;
                    break;
                case DatePicker date:
                    var day = DateTime.ParseExact(value, "yyyy-MM-dd", invariant);
                    if (day < date.MinimumDate.Date || day > date.MaximumDate.Date)
                        throw new ArgumentException($"out of {date.MinimumDate:yyyy-MM-dd} ~ {date.MaximumDate:yyyy-MM-dd}");
                    date.Date = day;
                    ((IElementController)date).SetValueFromRenderer(IsFocusedPropertyKey, false);
                    break;
                case TimePicker time:
                    time.Time = DateTime.ParseExact(value, "HH:mm", invariant).TimeOfDay;
                    ((IElementController)time).SetValueFromRenderer(IsFocusedPropertyKey, false);
                    break;
                case PanCardView.CardsView cards:
                    cards.SelectedIndex = int.Parse(value, invariant);
                    break;
                case CarouselView carousel:
                    carousel.Position = int.Parse(value, invariant);
                    break;
                case Slider slider:
                    slider.Value = double.Parse(value, invariant);
                    break;
                case Stepper stepper:
                    stepper.Value = double.Parse(value, invariant);
                    break;
                default:
                    throw new InvalidOperationException("nothing to pick there");
            }
        }

        void Answer(string text)
        {
            switch (dialogs.LastOrDefault())
            {
                case AlertArguments alert:
                    if (text != alert.Accept && text != alert.Cancel)
                        throw new ArgumentException($"the alert's buttons are {Buttons(alert.Accept, alert.Cancel)}");
                    dialogs.Remove(alert);
                    alert.SetResult(text == alert.Accept);
                    return;
                case ActionSheetArguments sheet:
                    if (text != sheet.Cancel && text != sheet.Destruction && sheet.Buttons?.Contains(text) != true)
                        throw new ArgumentException($"the sheet's buttons are {Buttons(sheet.Buttons?.Concat(new[] { sheet.Destruction, sheet.Cancel }).ToArray())}");
                    dialogs.Remove(sheet);
                    sheet.SetResult(text);
                    return;
                case PromptArguments prompt:
                    dialogs.Remove(prompt);
                    prompt.SetResult(text == prompt.Cancel ? null : text == prompt.Accept ? prompt.InitialValue ?? "" : text);
                    return;
                case DialogRequest request:
                    var pickers = request.Kind == "DatePrompt" || request.Kind == "TimePrompt";
                    if (pickers && request.Buttons.Count > 1 && text == request.Buttons[1])
                        text = null;
                    else if (pickers && text == request.Buttons[0])
                        text = request.Text;
                    request.Answer(text);
                    dialogs.Remove(request);
                    return;
            }
            var toast = UserDialogs.CurrentToast;
            if (toast != null && toast.Buttons.Contains(text))
            {
                toast.Answer(text);
                return;
            }
            throw new InvalidOperationException("nothing to answer");
        }

        // The shown WebView goes to the URL, as when a link in it is followed.
        void Navigate(WebView web, string url)
        {
            // Unlike a device's WebView, nothing is fetched or rendered here. Only Navigating and
            // Navigated are raised, and Navigated always reports Success.
            var source = new UrlWebViewSource { Url = url };
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
            ((IWebViewController)web).SendNavigating(navigating);
            if (navigating.Cancel)
                return;
            loaded.AddOrUpdate(web, url);
            ((IElementController)web).SetValueFromRenderer(WebView.SourceProperty, source);
            ((IWebViewController)web).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success));
        }

        // ---- the screen

        // Waits until the main thread has nothing to do and no request is out, for 300 ms on end
        // (at most 10 s), then draws the screen there; WebViews newly shown load first.
        string Settled(string error, int round = 0)
        {
            if (activity?.IsFinishing == true && !finished)
            {
                finished = true;
                Notice("the activity finished");
                ToBackground(HomeScreen);
            }
            var deadline = Environment.TickCount64 + 10000;
            long quietSince = -1;
            while (Environment.TickCount64 < deadline)
            {
                if (Interlocked.Exchange(ref framePending, 1) == 0)
                    main.Post(Frame);
                var idle = main.WaitIdle(50) && Interlocked.Read(ref inFlight) <= 0;
                if (!idle)
                    quietSince = -1;
                else if (quietSince < 0)
                    quietSince = Environment.TickCount64;
                else if (Environment.TickCount64 - quietSince >= 300)
                    break;
                Thread.Sleep(20);
            }
            string text = null;
            var loading = new List<WebView>();
            OnMain(() =>
            {
                text = Draw(error);
                loading = screen.WebViews.Where(web => web.Source is UrlWebViewSource url && (!loaded.TryGetValue(web, out var shown) || shown != url.Url)).ToList();
                foreach (var web in loading)
                    Load(web);
            });
            return loading.Count == 0 || round == 3 ? text : Settled(error, round + 1);
        }

        // A WebView shown with a URL loads it, as its renderer does: Navigating, then Navigated.
        void Load(WebView web)
        {
            var source = (UrlWebViewSource)web.Source;
            loaded.AddOrUpdate(web, source.Url);
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, source.Url);
            ((IWebViewController)web).SendNavigating(navigating);
            if (!navigating.Cancel)
                ((IWebViewController)web).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, source.Url, WebNavigationResult.Success));
        }

        // A frame, as Android's Choreographer runs one: the pages whose views came onto the window
        // appear and those that left it disappear, as their renderers tell Forms on a device.
        void Frame()
        {
            // A device's Choreographer runs a frame on every display refresh. Here a frame runs
            // only when Settled posts one, and framePending keeps at most one queued at a time.
            Interlocked.Exchange(ref framePending, 0);
            var app = Application.Current;
            var shown = new List<Page>();
            for (var page = app?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app?.MainPage; page != null; page = Screen.Inner(page))
                shown.Add(page);
            try
            {
                foreach (var page in appeared.Except(shown).Reverse().ToList())
                {
                    appeared.Remove(page);
                    page.SendDisappearing();
                }
                foreach (var page in shown.Where(page => !appeared.Contains(page)))
                {
                    appeared.Add(page);
                    page.SendAppearing();
                }
            }
            catch (Exception e)
            {
                OnUncaught(e);
            }
        }

        string Draw(string error)
        {
            var app = Application.Current;
            screen = new Screen();
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            var root = app?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app?.MainPage;
            screen.Draw((Page)popup ?? root);
            // A dialog holding a page of the app (the loading page) shows that page over the screen.
            foreach (var dialog in Dialog.Showing.Where(d => d.IsShowing))
                if (dialog.ContentView is Xamarin.Forms.Platform.Android.IVisualElementRenderer { Element: Page shown } && !(shown is ContentPage { Content: Image }))
                    screen.Draw(shown);

            var text = new StringBuilder();
            text.AppendLine(root == null ? "== (no page)" : Screen.Title(root));
            if (error != null)
                text.AppendLine("error: " + error);
            lock (crashes)
            {
                foreach (var e in screen.Errors)
                    OnUncaught(e);
                foreach (var crash in crashes)
                    text.AppendLine("!! FATAL EXCEPTION: " + crash);
                crashes.Clear();
            }
            lock (notices)
            {
                if (inFront != null)
                    text.AppendLine("-- in the background, behind: " + inFront);
                foreach (var notice in notices.Where(n => n != inFront))
                    text.AppendLine("-- " + notice);
                notices.Clear();
            }
            foreach (var dialog in Dialog.Showing.Where(d => d.IsShowing))
                text.AppendLine("-- Dialog " + ((dialog.ContentView as Xamarin.Forms.Platform.Android.IVisualElementRenderer)?.Element?.GetType().Name ?? "")
                    + (dialog.ContentView is Xamarin.Forms.Platform.Android.IVisualElementRenderer { Element: ContentPage { Content: Image { Source: FileImageSource cover } } } ? " Image " + cover.File : ""));
            if (UserDialogs.CurrentLoading?.IsShowing == true)
                text.AppendLine("-- Loading " + Screen.Q(UserDialogs.CurrentLoading.Title));
            var toast = UserDialogs.CurrentToast;
            if (toast != null)
                text.AppendLine("-- Toast " + Screen.Q(toast.Message) + Buttons(toast.Buttons.ToArray()));
            if (popup != null)
                text.AppendLine("-- Popup " + popup.GetType().Name);
            lock (dialogs)
                foreach (var dialog in dialogs)
                    text.AppendLine("-- " + dialog switch
                    {
                        AlertArguments alert => $"Alert {Screen.Q(alert.Title)} {Screen.Q(alert.Message)}{Buttons(alert.Accept, alert.Cancel)}",
                        ActionSheetArguments sheet => $"ActionSheet {Screen.Q(sheet.Title)}{Buttons(sheet.Buttons?.Concat(new[] { sheet.Destruction, sheet.Cancel }).ToArray())}",
                        PromptArguments prompt => $"Prompt {Screen.Q(prompt.Title)} {Screen.Q(prompt.Message)} text {Screen.Q(prompt.InitialValue)}{Buttons(prompt.Accept, prompt.Cancel)}",
                        DialogRequest request => $"{request.Kind}{(request.Title != null ? " " + Screen.Q(request.Title) : "")}{(request.Message != null ? " " + Screen.Q(request.Message) : "")}{(request.Text != null ? " " + request.Text : "")}{Buttons(request.Buttons.ToArray())}",
                        _ => dialog.ToString()
                    });
            text.Append(screen);
            return text.ToString();
        }

        static string Buttons(params string[] buttons) =>
            string.Concat((buttons ?? new string[0]).Where(b => !string.IsNullOrEmpty(b)).Select(b => " [" + b + "]"));

        // What this run left on the device's static screen goes with it.
        public void Dispose()
        {
            OnMain(() =>
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    PopupNavigation.Instance.PopAllAsync(false);
                foreach (var dialog in Dialog.Showing.ToList())
                    dialog.Dismiss();
            });
            main.WaitIdle(1000);
            requests.Dispose();
            main.UncaughtException -= OnUncaught;
            Context.ActivityStarted -= OnActivityStarted;
            Toast.Shown -= OnToast;
            UserDialogs.Requested -= OnDialogRequested;
            Xamarin.Essentials.Platform.Requested -= OnEssentialsRequested;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
            if (api != null)
            {
                Environment.SetEnvironmentVariable("TORLAZA_API", null);
                api.Dispose();
            }
        }
    }
}
