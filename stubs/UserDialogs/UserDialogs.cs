// Stand-in for Acr.UserDialogs.UserDialogs: the dialogs are raised to the host through Requested
// and answered there; with no host listening they are dismissed. The toast and the loading dialog
// showing are kept for the host to print.
using System;
using Android.App;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        static IUserDialogs instance;
        static DialogRequest toast;
        static DateTime toastUntil;

        public static IUserDialogs Instance
        {
            get
            {
                if (instance == null)
                    throw new ArgumentException("[Acr.UserDialogs] In android, you must call UserDialogs.Init(Activity) from your first activity");
                return instance;
            }
        }

        public static void Init(Activity activity)
        {
            instance = new UserDialogsImpl();
        }

        // The host shows the request and later calls its Answer.
        public static event Action<DialogRequest> Requested;

        // The toast still on screen, if any; Answer with its action text taps the action.
        public static DialogRequest CurrentToast =>
            toast != null && toast.IsOpen && DateTime.Now < toastUntil ? toast : null;

        public static IProgressDialog CurrentLoading { get; internal set; }

        internal static void Raise(DialogRequest request)
        {
            var requested = Requested;
            if (requested == null)
                request.Answer(null);
            else
                requested(request);
        }

        internal static void ShowToast(DialogRequest request, TimeSpan duration)
        {
            toast?.Dispose();
            toast = request;
            toastUntil = DateTime.Now + duration;
        }
    }
}
