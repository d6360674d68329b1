// Stand-in for Xamarin.Auth: a sign-in service; Android does not run here. Only the completed-result
// types and the Android presenter setup are used.
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;

namespace Xamarin.Auth
{
    public class Account
    {
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public AuthenticatorCompletedEventArgs(Account account) => Account = account;

        public Account Account { get; }

        public bool IsAuthenticated => Account != null;
    }
}

namespace Xamarin.Auth.Presenters.XamarinAndroid
{
    public static class AuthenticationConfiguration
    {
        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }
}
