// Stand-in for Google Play services (Xamarin.GooglePlayServices bindings): Google sign-in without
// Google. The account chooser answers with the account the host gave (GoogleSignIn.NextAccount),
// else the user backs out and the sign-in is cancelled.
using System;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using Android.App;
using Android.Content;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.OS;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public string ErrorMessage { get; internal set; }
    }
}

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object
    {
    }

    public class Scope : Java.Lang.Object
    {
        public Scope(string scopeUri) { }
    }

    public class GoogleApiClient : Java.Lang.Object
    {
        IConnectionCallbacks callbacks;

        GoogleApiClient() { }

        public void Connect() => Looper.MainLooper.Post(() => callbacks?.OnConnected(null));

        public void Disconnect() { }

        public interface IConnectionCallbacks
        {
            void OnConnected(Bundle connectionHint);

            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener
        {
            void OnConnectionFailed(ConnectionResult result);
        }

        public class Builder
        {
            readonly GoogleApiClient client = new GoogleApiClient();

            public Builder(Context context) { }

            public Builder AddConnectionCallbacks(IConnectionCallbacks listener)
            {
                client.callbacks = listener;
                return this;
            }

            /// <summary>
            /// The listener is dropped here, so a failed connection is never reported. Play
            /// services calls this listener when the connection cannot be made.
            /// </summary>
            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener) => this;

            public Builder AddApi(Api api, Java.Lang.Object options) => this;

            public Builder AddScope(Scope scope) => this;

            public GoogleApiClient Build() => client;
        }
    }
}

namespace Android.Gms.Auth
{
    public static class GoogleAuthUtil
    {
        // An access token of the account's own, for the scope asked.
        public static string GetToken(Context context, Accounts.Account account, string scope) =>
            "ya29." + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(account.Name + " " + scope))).ToLowerInvariant();
    }
}

namespace Android.Gms.Auth.Api
{
    public static class Auth
    {
        public static readonly Common.Apis.Api GOOGLE_SIGN_IN_API = new Common.Apis.Api();

        public static readonly IGoogleSignInApi GoogleSignInApi = new GoogleSignInApiImpl();
    }
}

namespace Android.Gms.Auth.Api.SignIn
{
    public static class GoogleSignIn
    {
        // The account the user picks the next time the chooser opens; taken by that sign-in.
        public static string NextAccount { get; set; }
    }

    public class GoogleSignInOptions : Java.Lang.Object
    {
        public static readonly GoogleSignInOptions DefaultSignIn = new GoogleSignInOptions();

        public class Builder
        {
            public Builder(GoogleSignInOptions options) { }

            public Builder RequestEmail() => this;

            public GoogleSignInOptions Build() => new GoogleSignInOptions();
        }
    }

    public class GoogleSignInAccount : Java.Lang.Object
    {
        internal GoogleSignInAccount(string email)
        {
            Email = email;
            DisplayName = email.Split('@')[0];
            Account = new Accounts.Account(email, "com.google");
            // A Google account id: 21 digits, fixed for the address.
            var number = new BigInteger(MD5.HashData(Encoding.UTF8.GetBytes(email)), isUnsigned: true);
            Id = "1" + (number % BigInteger.Pow(10, 20)).ToString("D20");
        }

        public string DisplayName { get; }

        public string Email { get; }

        public Net.Uri PhotoUrl => null;

        public string Id { get; }

        public Accounts.Account Account { get; }
    }

    public class GoogleSignInResult : Java.Lang.Object
    {
        internal GoogleSignInResult(GoogleSignInAccount account) => SignInAccount = account;

        public bool IsSuccess => SignInAccount != null;

        public GoogleSignInAccount SignInAccount { get; }
    }

    public interface IGoogleSignInApi
    {
        Intent GetSignInIntent(GoogleApiClient client);

        GoogleSignInResult GetSignInResultFromIntent(Intent data);
    }

    sealed class GoogleSignInApiImpl : IGoogleSignInApi
    {
        const string AccountExtra = "googleSignInAccount";

        public Intent GetSignInIntent(GoogleApiClient client) => new Intent("com.google.android.gms.auth.GOOGLE_SIGN_IN")
        {
            Answer = () =>
            {
                var email = GoogleSignIn.NextAccount;
                GoogleSignIn.NextAccount = null;
                return email == null ? (Result.Canceled, null) : (Result.Ok, new Intent().Put(AccountExtra, new GoogleSignInAccount(email)));
            }
        };

        public GoogleSignInResult GetSignInResultFromIntent(Intent data) =>
            new GoogleSignInResult(data?.Extras?.Get(AccountExtra) as GoogleSignInAccount);
    }
}
