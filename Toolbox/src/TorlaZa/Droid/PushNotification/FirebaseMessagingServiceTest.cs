using Android.App;
using Firebase.Messaging;
using TorlaZa.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TorlaZa.Droid.PushNotification
{
    /// <summary>
    /// FCM推播接收：保存Token，並把收到的推播轉給App
    /// </summary>
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseMessagingServiceTest : FirebaseMessagingService
    {
        private const string TokenKey = "FCMToken";

        /// <summary>
        /// 目前的FCM Token，尚未取得時為空字串
        /// </summary>
        public static string Token => Preferences.Get(TokenKey, "");

        /// <summary>
        /// Firebase發出新的Token (首次安裝或Token更新)
        /// </summary>
        public override void OnNewToken(string token)
        {
            Preferences.Set(TokenKey, token);
        }

        /// <summary>
        /// 收到推播，資料欄位為title、body、type、link
        /// </summary>
        public override void OnMessageReceived(RemoteMessage remoteMessage)
        {
            var data = remoteMessage.Data;
            data.TryGetValue("title", out var title);
            data.TryGetValue("body", out var body);
            data.TryGetValue("type", out var type);
            data.TryGetValue("link", out var link);
            var message = new FCMCloudMessage { title = title, body = body, type = type, link = link };
            // Device relays "FireBaseNotification" to IDevice.Notification; the handlers touch the
            // UI, so the message goes out on the main thread.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                MessagingCenter.Send(this, "FireBaseNotification", message));
        }
    }
}
