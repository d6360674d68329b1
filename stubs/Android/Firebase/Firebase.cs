// Stand-in for Firebase (Xamarin.Firebase bindings): no Google backend here. Analytics events and
// topic subscriptions are kept where the host can read them; the messaging token of this installation
// is made on the first start and kept in the device's data folder, and messages come from the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase
{
    public class FirebaseApp
    {
        static FirebaseApp instance;

        public static FirebaseApp InitializeApp(Context context)
        {
            Messaging.FirebaseMessaging.Instance.Start(context);
            return instance ??= new FirebaseApp();
        }
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();

        readonly List<(string Name, Bundle Parameters)> logged = new List<(string, Bundle)>();

        public static FirebaseAnalytics GetInstance(Context context) => instance;

        public IReadOnlyList<(string Name, Bundle Parameters)> Logged
        {
            get
            {
                lock (logged)
                    return logged.ToArray();
            }
        }

        public void LogEvent(string name, Bundle parameters)
        {
            lock (logged)
                logged.Add((name, parameters));
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessaging
    {
        const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";

        Assembly app;

        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        public ISet<string> Topics { get; } = new HashSet<string>();

        public void SubscribeToTopic(string topic) => Topics.Add(topic);

        // On the first start the installation gets its token, and the app's service is told of it.
        internal void Start(Context context)
        {
            app = context.GetType().Assembly;
            var file = Path.Combine(Context.DataFolder, "fcm_token");
            if (File.Exists(file))
                return;
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant() + ":APA91b" + Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
            Directory.CreateDirectory(Context.DataFolder);
            File.WriteAllText(file, token);
            Service().OnNewToken(token);
        }

        // A message reaching the running app: Android makes the app's service for MESSAGING_EVENT, as
        // its [Service] and [IntentFilter] declare it, and hands it the message off the main thread.
        public void Deliver(IDictionary<string, string> data) => Service().OnMessageReceived(new RemoteMessage(data));

        FirebaseMessagingService Service()
        {
            var type = app?.GetTypes().FirstOrDefault(t => t.IsDefined(typeof(ServiceAttribute)) && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(MessagingEvent)))
                ?? throw new InvalidOperationException("no service of the app takes " + MessagingEvent);
            return (FirebaseMessagingService)Activator.CreateInstance(type);
        }
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnNewToken(string token) { }

        public virtual void OnMessageReceived(RemoteMessage message) { }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        internal RemoteMessage(IDictionary<string, string> data) => Data = data;

        public IDictionary<string, string> Data { get; }
    }
}
