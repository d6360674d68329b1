using System;
using System.Linq;
using Prism.Navigation;
using Prism.Services;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Runs the Facebook login dialog in a web view. When the dialog redirects with an
    /// access_token, it goes back with the token under "FacebookToken".
    /// </summary>
    public class Page_Facebook_ViewModel : Page_Base_ViewModel
    {
        public string ClientId { get; set; } = "YOUR_FACEBOOK_APP_ID";
        public string RedirectUri { get; set; } = "https://www.facebook.com/connect/login_success.html";

        private string _source;
        public string Source
        {
            get { return _source; }
            set { SetProperty(ref _source, value); }
        }

        private bool _isTokenReceived;

        public Page_Facebook_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base()
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Source = $"https://www.facebook.com/dialog/oauth?client_id={ClientId}&display=touch&response_type=token&scope=email&redirect_uri={RedirectUri}";
        }

        /// <summary>
        /// Reads access_token from the fragment of the redirect URL, e.g.
        /// "...login_success.html#access_token=abc&amp;expires_in=5183". Other URLs are ignored.
        /// </summary>
        public async void OnUrlNavigated(string url)
        {
            try
            {
                int start = (url ?? "").IndexOf("access_token=", StringComparison.Ordinal);
                if (_isTokenReceived || start < 0)
                    return;

                string token = url.Substring(start + "access_token=".Length).Split('&', '#').First();
                if (string.IsNullOrEmpty(token))
                    return;

                _isTokenReceived = true;
                await NavigationService.GoBackAsync(new NavigationParameters { { "FacebookToken", token } });
            }
            catch (Exception ex)
            {
                ExcLogWriteLine(ex);
            }
        }
    }
}
