// Stand-in for Xamarin.Forms.Forms (Xamarin.Forms.Platform.Android): Forms.Init installs a headless
// Android platform: the main Looper as the UI thread, timers on it, the device's screen, named font
// sizes of the Material theme, and text measured from its length, since no native view measures here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Util;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        static string[] flags = new string[0];
        static bool flagsSet, initialized;

        public static Context Context { get; private set; }

        public static void SetFlags(params string[] flags)
        {
            if (flagsSet)
                return;
            if (initialized)
                throw new InvalidOperationException("SetFlags must be called before Init");
            Forms.flags = (string[])flags.Clone();
            flagsSet = true;
        }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices(activity);
            Device.info?.Dispose();
            var metrics = activity.Resources.DisplayMetrics;
            Device.Info = new AndroidDeviceInfo(metrics);
            Device.SetFlags(flags);
            Ticker.SetDefault(null);
            if (!initialized)
            {
                DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
                Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute), typeof(ExportFontAttribute) });
            }
            Device.SetIdiom(Math.Min(metrics.WidthPixels, metrics.HeightPixels) / metrics.Density < 600 ? TargetIdiom.Phone : TargetIdiom.Tablet);
            // Always left to right here; on Android, Xamarin.Forms takes it from the
            // configuration's layout direction, so a right-to-left locale gives RightToLeft.
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            initialized = true;
        }

        sealed class AndroidDeviceInfo : DeviceInfo
        {
            public AndroidDeviceInfo(DisplayMetrics metrics)
            {
                ScalingFactor = metrics.Density;
                PixelScreenSize = new Size(metrics.WidthPixels, metrics.HeightPixels);
                ScaledScreenSize = new Size(metrics.WidthPixels / ScalingFactor, metrics.HeightPixels / ScalingFactor);
                CurrentOrientation = metrics.HeightPixels >= metrics.WidthPixels ? DeviceOrientation.Portrait : DeviceOrientation.Landscape;
            }

            public override Size PixelScreenSize { get; }

            public override Size ScaledScreenSize { get; }

            public override double ScalingFactor { get; }
        }

        sealed class ResourcesProvider : ISystemResourcesProvider
        {
            /// <summary>
            /// Empty here; on Android the system resources hold the device styles such as the
            /// title, body and caption styles.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        // Animations are off on this device (animator duration scale 0): whatever is timed ends at once.
        sealed class AndroidTicker : Ticker
        {
            public override bool SystemEnabled => false;

            protected override void EnableTimer() => Looper.MainLooper.Post(SendFinish);

            protected override void DisableTimer() { }
        }

        sealed class AndroidPlatformServices : IPlatformServices
        {
            readonly Context context;

            public AndroidPlatformServices(Context context) => this.context = context;

            public bool IsInvokeRequired => Looper.MyLooper() != Looper.MainLooper;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Always Light here; on Android it follows the night mode of the configuration.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);

            public Ticker CreateTicker() => new AndroidTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            // TextAppearance Small 14, Medium 18, Large 22 sp; buttons 14, text fields 18.
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Default:
                        if (typeof(Button).IsAssignableFrom(targetElementType) || typeof(Label).IsAssignableFrom(targetElementType))
                            return 14;
                        if (typeof(Editor).IsAssignableFrom(targetElementType) || typeof(Entry).IsAssignableFrom(targetElementType)
                            || useOldSizes && typeof(SearchBar).IsAssignableFrom(targetElementType))
                            return 18;
                        return useOldSizes ? 14 : 18;
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return useOldSizes ? 12 : 14;
                    case NamedSize.Medium: return useOldSizes ? 14 : 18;
                    case NamedSize.Large: return useOldSizes ? 18 : 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 14;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Title: return 24;
                    default: throw new ArgumentOutOfRangeException(nameof(size));
                }
            }

            // The device names no system colours.
            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using var client = new HttpClient();
                using var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                return response.IsSuccessStatusCode ? new MemoryStream(await response.Content.ReadAsByteArrayAsync(cancellationToken).ConfigureAwait(false)) : null;
            }

            public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore(Path.Combine(global::Android.Content.Context.DataFolder, "IsolatedStorage"));

            public void OpenUriAction(Uri uri) =>
                context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())).SetFlags(ActivityFlags.NewTask));

            public void StartTimer(TimeSpan interval, Func<bool> callback) =>
                Task.Delay(interval).ContinueWith(_ => Looper.MainLooper.Post(() =>
                {
                    if (callback())
                        StartTimer(interval, callback);
                }));

            // Android has no way for an app to quit itself.
            public void QuitApplication() => global::Android.Util.Log.Error("AndroidPlatformServices", "Platform doesn't implement QuitApp");

            // Text is as wide as its characters (CJK a full em, others 0.55 em) and a label wraps at
            // the width it is given; text controls add their padding and touch height. Anything else
            // asks for 40 x 40.
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                var text = view switch
                {
                    Label l => l.FormattedText?.ToString() ?? l.Text ?? "",
                    Button b => b.Text ?? "",
                    Entry e => string.IsNullOrEmpty(e.Text) ? e.Placeholder ?? "" : e.Text,
                    Editor e => string.IsNullOrEmpty(e.Text) ? e.Placeholder ?? "" : e.Text,
                    SearchBar s => string.IsNullOrEmpty(s.Text) ? s.Placeholder ?? "" : s.Text,
                    Picker p => p.SelectedItem?.ToString() ?? p.Title ?? "",
                    DatePicker d => d.Date.ToString(d.Format),
                    TimePicker t => DateTime.Today.Add(t.Time).ToString(t.Format),
                    _ => null
                };
                if (text == null)
                    return new SizeRequest(new Size(40, 40));
                var em = (double)view.GetValue(Label.FontSizeProperty);
                var wraps = view is Label && widthConstraint > 0 && !double.IsInfinity(widthConstraint);
                double width = 0, height = 0;
                foreach (var line in text.Split('\n'))
                {
                    var w = line.Sum(c => c >= '\u2E80' ? em : em * 0.55);
                    var rows = wraps ? Math.Max(1, Math.Ceiling(w / widthConstraint)) : 1;
                    width = Math.Max(width, wraps ? Math.Min(w, widthConstraint) : w);
                    height += rows * em * 1.2;
                }
                if (!(view is Label))
                {
                    width += 32;
                    height = Math.Max(48, height + 24);
                }
                return new SizeRequest(new Size(width, height));
            }
        }

        // Files of a folder in the device's data folder.
        sealed class FolderStore : IIsolatedStorageFile
        {
            readonly string root;

            public FolderStore(string root) => Directory.CreateDirectory(this.root = root);

            string Full(string path) => Path.Combine(root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
                Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }
}
