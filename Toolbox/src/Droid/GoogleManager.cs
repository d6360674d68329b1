/*
 * Handles Google sign-in on Android through a GoogleApiClient. Login starts the sign-in activity.
 * OnAuthCompleted then fetches an OAuth token on a background task and hands it to OnAccessToken,
 * which builds a GoogleUser on the main thread and passes it to the login callback. The client and
 * the latest instance live in static properties, so each new GoogleManager replaces them.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Auth;
using Android.Gms.Auth.Api;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.OS;
using Xamarin.Forms;
using TorlaZa.Droid;
using TorlaZa.Models;
using Toolbox.Droid;
using Toolbox.Interface;

using GoogleApiClient = Android.Gms.Common.Apis.GoogleApiClient;

[assembly: Dependency(typeof(GoogleManager))]

namespace Toolbox.Droid
{
    public class GoogleManager : Java.Lang.Object, IGoogleManager, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener
    {
        /// <summary>
        /// Static: one client shared by every instance, and each constructor call replaces it.
        /// </summary>
        public static GoogleApiClient _googleApiClient { get; set; }
        public Action<GoogleSignInResult, string> _onAccessToken;
        /// <summary>
        /// Set by Login; every success or failure path reports through it with either a user or an
        /// error text.
        /// </summary>
        public Action<GoogleUser, string> _onLoginComplete;

        public static GoogleManager Instance { get; set; }

        public GoogleManager()
        {
            // The most recently constructed manager becomes Instance.
            Instance = this;
            // The token step defaults to OnAccessToken, which turns the account and token into a
            // GoogleUser.
            _onAccessToken = OnAccessToken;

            GoogleSignInOptions gso = new GoogleSignInOptions.Builder(GoogleSignInOptions.DefaultSignIn)
                .RequestEmail()
                .Build();

            // Forms.Context must be MainActivity, or this cast throws.
            _googleApiClient = new GoogleApiClient.Builder(((MainActivity)Forms.Context).ApplicationContext)
                .AddConnectionCallbacks(this)
                .AddOnConnectionFailedListener(this)
                .AddApi(global::Android.Gms.Auth.Api.Auth.GOOGLE_SIGN_IN_API, gso)
                .AddScope(new Android.Gms.Common.Apis.Scope("profile"))
                .Build();
        }

        public void Login(Action<GoogleUser, string> onLoginComplete)
        {
            _onLoginComplete = onLoginComplete;
            Intent signInIntent = global::Android.Gms.Auth.Api.Auth.GoogleSignInApi.GetSignInIntent(_googleApiClient);

            ((MainActivity)Forms.Context).StartActivityForResult(signInIntent, 1);
            _googleApiClient.Connect();
        }

        public void Logout()
        {
            _googleApiClient.Disconnect();
        }

        // if result success
        public void OnAuthCompleted(GoogleSignInResult result)
        {
            // A failed result reports "An error occured!" to the login callback on the current
            // thread.
            if (result.IsSuccess)
            {
                // GoogleAuthUtil.GetToken blocks and must not run on the main thread, so it runs
                // on a pool thread.
                System.Threading.Tasks.Task.Run(() =>
                {
                    try
                    {
                        var accessToken = GoogleAuthUtil.GetToken(Android.App.Application.Context, result.SignInAccount.Account, "oauth2:email profile");
                        _onAccessToken?.Invoke(result, accessToken);
                    }
                    catch (Exception ex)
                    {
                        // Token errors are sent to the login callback on the main thread with the
                        // exception message.
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() => _onLoginComplete?.Invoke(null, ex.Message));
                    }
                });
            }
            else
            {
                _onLoginComplete?.Invoke(null, "An error occured!");
            }
        }

        public void OnAccessToken(GoogleSignInResult result, string accessToken)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                GoogleSignInAccount acct = result.SignInAccount;
                // When the account has no photo URL, a fixed placeholder image address is used
                // instead.
                GoogleUser user = new GoogleUser
                {
                    Name = (acct.DisplayName),
                    Email = (acct.Email),
                    Picture = new Uri(acct.PhotoUrl != null ? $"{acct.PhotoUrl}" : "https://autisticdating.net/imgs/profile-placeholder.jpg"),
                    IdToken = accessToken,
                    id = acct.Id
                };
                // An empty error string marks success.
                _onLoginComplete?.Invoke(user, string.Empty);
            });
        }

        public void OnConnected(Bundle connectionHint)
        {
        }

        public void OnConnectionSuspended(int cause)
        {
            // A suspended connection is reported to the login callback as cancelled.
            _onLoginComplete?.Invoke(null, "Canceled!");
        }

        public void OnConnectionFailed(ConnectionResult result)
        {
            // The connection error message is passed to the login callback with a null user.
            _onLoginComplete?.Invoke(null, result.ErrorMessage);
        }
    }
}
