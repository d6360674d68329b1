// Stand-in for Firebase (Xamarin.Firebase bindings): no Google backend here. Analytics events and
// topic subscriptions are kept where the host can read them.
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Firebase
{
    public class FirebaseApp
    {
        static FirebaseApp instance;

        public static FirebaseApp InitializeApp(Context context) => instance ??= new FirebaseApp();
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
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        public ISet<string> Topics { get; } = new HashSet<string>();

        public void SubscribeToTopic(string topic) => Topics.Add(topic);
    }
}
