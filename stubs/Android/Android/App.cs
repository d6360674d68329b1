// Stand-in for Android.App (Mono.Android): Android does not run here. The host plays the system's
// part: it drives an activity's lifecycle through Instrumentation, as Android's test runner does.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public bool Exported { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public bool AutoVerify { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    public class Service : Context
    {
    }

    public class Application : Context
    {
        static readonly Application context = new Application();

        public static Context Context => context;
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }

        public Window Window { get; } = new Window();

        public bool IsFinishing { get; private set; }

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }

        protected internal virtual void OnStart() { }

        protected internal virtual void OnRestart() { }

        protected internal virtual void OnResume() { }

        protected internal virtual void OnPause() { }

        protected internal virtual void OnStop() { }

        protected internal virtual void OnNewIntent(Intent intent) { }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public virtual void OnBackPressed() => Finish();

        /// <summary>
        /// Only marks the activity as finishing: no OnPause or OnStop follows and nothing is torn
        /// down, unlike Android, which goes on to pause, stop and destroy it.
        /// </summary>
        public void Finish() => IsFinishing = true;

        // The started activity answers on the main thread when it has an answer (the Google account
        // chooser does); other activities never come back.
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            StartActivity(intent);
            if (intent.Answer != null)
                Looper.MainLooper.Post(() =>
                {
                    var (result, data) = intent.Answer();
                    OnActivityResult(requestCode, result, data);
                });
        }
    }

    // What the system calls on an activity; the host calls these on the main thread.
    public class Instrumentation
    {
        public void CallActivityOnCreate(Activity activity, Bundle icicle) => activity.OnCreate(icicle);

        public void CallActivityOnStart(Activity activity) => activity.OnStart();

        public void CallActivityOnRestart(Activity activity) => activity.OnRestart();

        public void CallActivityOnResume(Activity activity) => activity.OnResume();

        public void CallActivityOnPause(Activity activity) => activity.OnPause();

        public void CallActivityOnStop(Activity activity) => activity.OnStop();

        public void CallActivityOnNewIntent(Activity activity, Intent intent) => activity.OnNewIntent(intent);
    }

    public class Dialog : Java.Lang.Object
    {
        static readonly List<Dialog> showing = new List<Dialog>();

        public Dialog(Context context) => Context = context;

        // Dialogs on screen, oldest first.
        public static IReadOnlyList<Dialog> Showing => showing;

        public Context Context { get; }

        // A dialog dims what is behind it unless told otherwise.
        public Window Window { get; } = new Window { Attributes = { Flags = WindowManagerFlags.DimBehind } };

        public View ContentView { get; private set; }

        public bool Cancelable { get; private set; } = true;

        public bool IsShowing { get; private set; }

        /// <summary>
        /// Always answers true and never throws, even after SetContentView, whereas Android throws
        /// when a window feature is requested once content has been added.
        /// </summary>
        public bool RequestWindowFeature(int featureId) => true;

        public void SetCancelable(bool flag) => Cancelable = flag;

        public void SetContentView(View view) => ContentView = view;

        public void Show()
        {
            IsShowing = true;
            if (!showing.Contains(this))
                showing.Add(this);
        }

        public void Hide() => IsShowing = false;

        public void Dismiss()
        {
            IsShowing = false;
            showing.Remove(this);
        }
    }
}
