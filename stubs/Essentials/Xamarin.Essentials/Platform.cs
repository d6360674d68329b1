// Stand-in for Xamarin.Essentials Platform, Browser and Share: Android does not run here, so what the
// app asks the system to show is handed to the host through Platform.Requested.
using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        // (kind, title, value): ("browser", null, url), ("share", title, text), ("settings", null, null).
        public static event Action<string, string, string> Requested;

        public static void Init(Activity activity, Bundle bundle)
        {
        }

        public static void Request(string kind, string title, string value) => Requested?.Invoke(kind, title, value);
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            Platform.Request("browser", null, uri);
            return Task.CompletedTask;
        }
    }

    public class ShareTextRequest
    {
        public string Text { get; set; }

        public string Title { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Platform.Request("share", request.Title, request.Text);
            return Task.CompletedTask;
        }
    }
}
