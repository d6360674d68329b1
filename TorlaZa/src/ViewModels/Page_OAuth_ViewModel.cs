/*
 * Runs a LINE Login authorization-code flow inside a web page. Navigating here with LoginType set
 * to Line builds the authorize URL with a fresh random state, and stores the endpoints and client
 * credentials in properties. Each URL passed to OnRedirected is parsed as the callback: the state
 * is checked against the stored key, the code is exchanged for tokens, and the id token is decoded
 * into a User. The user then goes back to the previous page under the Line key. Errors at any step
 * are swallowed, so a failed login stays on this page.
 */
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Utility.Toolbox.Extensions;

namespace TorlaZa.ViewModels
{
    public class Page_OAuth_ViewModel : Page_Base_ViewModel, INavigatingAware
    {
        public enum AuthorizationType
        {
            Line = 0
        }

        /// <summary>
        /// Starts at the redirect address; OAuth_Line replaces it with the full authorize URL.
        /// </summary>
        private string _WebUrl = "https://oauth.example/callbackApi/lineOauthCallback.do";
        public string WebUrl
        {
            get { return _WebUrl; }
            set { SetProperty(ref _WebUrl, value); }
        }

        /// <summary>
        /// The property names match the snake_case JSON of the token endpoint response, so Json.NET
        /// maps them without attributes.
        /// </summary>
        public class LineResponseObj
        {
            public string access_token { get; set; }
            public string token_type { get; set; }
            public string refresh_token { get; set; }
            public string expires_in { get; set; }
            public string scope { get; set; }

            public string id_token { get; set; }
        }

        /// <summary>
        /// Holds the claims read from the decoded id token payload; sub becomes the user Id.
        /// </summary>
        public class LineJsonObj
        {
            public string iss { get; set; }
            public string sub { get; set; }
            public string aud { get; set; }
            public string exp { get; set; }
            public string iat { get; set; }
            public string name { get; set; }
            public string picture { get; set; }
        }

        /// <summary>
        /// The result handed back to the previous page; only Id, Token, Name and PictureUrl are
        /// filled here.
        /// </summary>
        public class User
        {
            public string Id { get; set; }
            public string Token { get; set; }
            public string RefreshToken { get; set; }
            public DateTime ExpiresIn { get; set; }
            public string Name { get; set; }
            public string LastName { get; set; }
            public string Email { get; set; }
            public string PictureUrl { get; set; }
            public bool LoggedInWithSNSAccount { get; set; }
        }

        /// <summary>
        /// Empty until OAuth_Line runs, so a redirect parsed before then fails the state check and
        /// is ignored.
        /// </summary>
        public string RandKey { get; set; } = string.Empty;
        public string ClientId { get; set; } = string.Empty;
        public string ClientSecret { get; set; } = string.Empty;
        public string RedirectUri { get; set; } = string.Empty;
        public string AuthorizationUri { get; set; } = string.Empty;
        public string RequestTokenUri { get; set; } = string.Empty;

        public AuthorizationType OAuthType { get; set; }

        public Page_OAuth_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base()
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
        }

        public void OAuth_Line()
        {
            try
            {
                // A new key for each authorization: the hex digits of a GUID with the dashes
                // removed, cut by GetLeft(10). It is sent as state and must come back unchanged.
                RandKey = Guid.NewGuid().ToString().Replace("-", "").GetLeft(10);
                ClientId = "YOUR_LINE_CHANNEL_ID";
                ClientSecret = "YOUR_LINE_CHANNEL_SECRET";
                AuthorizationUri = "https://access.line.me/oauth2/v2.1/authorize";
                RequestTokenUri = "https://api.line.me/oauth2/v2.1/token";
                RedirectUri = "https://oauth.example/callbackApi/lineOauthCallback.do";
                var userInfoUri = new Uri("https://api.line.me/v2/profile");
                // For example, client_id X gives
                // authorize?response_type=code&client_id=X&redirect_uri=<RedirectUri>&state=<RandKey>&scope=openid%20profile.
                // The openid scope is what makes the token response carry an id_token.
                WebUrl = AuthorizationUri + $"?response_type=code&client_id={ClientId}&redirect_uri=" + RedirectUri + $"&state={RandKey}&scope=openid%20profile";
                OAuthType = AuthorizationType.Line;
            }
            catch (Exception)
            {
            }
        }
        public async void Parse_OAuth_Line(string response)
        {
            try
            {
                // Strips the redirect prefix and splits the query into key-value pairs. Pieces
                // without exactly one '=' are dropped, and a repeated key makes ToDictionary throw
                // into the catch. For example, ...?code=abc&state=k1 yields code=abc and state=k1.
                var parts = response.Replace(RedirectUri + "?", "").Split('&').Select(part => part.Split('=')).Where(part => part.Length == 2).ToDictionary(sp => sp[0], sp => sp[1]);
                // The ordinal comparison with the stored key rejects callbacks that were not
                // started by this instance's latest OAuth_Line call. URLs without a code or state
                // fall through with no action.
                if (parts.ContainsKey("code") && parts.ContainsKey("state")
                    && !string.IsNullOrEmpty(RandKey) && string.Equals(parts["state"], RandKey, StringComparison.Ordinal))
                {
                    using (var handler = new HttpClientHandler())
                    {
                        using (var client = new HttpClient(handler))
                        {
                            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                            // The form-encoded body for the authorization code grant. Its
                            // redirect_uri is the same value that was sent in the authorize URL.
                            var content = new FormUrlEncodedContent(new[]
                            {
                                new KeyValuePair<string,string>("grant_type", "authorization_code"),
                                new KeyValuePair<string,string>("code", parts["code"]),
                                new KeyValuePair<string,string>("redirect_uri", RedirectUri),
                                new KeyValuePair<string,string>("client_id", ClientId),
                                new KeyValuePair<string,string>("client_secret", ClientSecret),
                            });
                            var result = await client.PostAsync(RequestTokenUri, content);
                            if (result.IsSuccessStatusCode)
                            {
                                string resultContent = await result.Content.ReadAsStringAsync();
                                var response_formatted = JsonConvert.DeserializeObject<LineResponseObj>(resultContent);
                                // A missing id token or a non-success status ends the flow without
                                // navigating.
                                if (!string.IsNullOrEmpty(response_formatted.id_token))
                                {
                                    string userInfo = response_formatted.id_token;
                                    // A JWT in compact form has three dot-separated parts: header,
                                    // payload and signature.
                                    if (userInfo.Split('.').Length >= 3)
                                    {
                                        // JwtBuilder decodes the token with the channel secret,
                                        // and the payload JSON is mapped to LineJsonObj.
                                        var jsonObj = JsonConvert.DeserializeObject<LineJsonObj>(new JWT.Builder.JwtBuilder().WithSecret(ClientSecret)
                                                                                                .Decode(response_formatted.id_token));
                                        // The refresh token, not the access token, goes into
                                        // Token.
                                        var user = new User()
                                        {
                                            Id = jsonObj.sub,
                                            Name = jsonObj.name,
                                            PictureUrl = jsonObj.picture,
                                            Token = response_formatted.refresh_token,
                                        };
                                        var navigationParameters = new NavigationParameters();
                                        navigationParameters.Add("Line", user);
                                        // Returns to the page that opened this one, passing the
                                        // User under the Line key.
                                        await NavigationService.GoBackAsync(navigationParameters);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Handles the type chosen by OnNavigatedTo, and only the Line type is handled.
        /// Parse_OAuth_Line is async void, so this method returns before the token exchange
        /// finishes.
        /// </summary>
        public void OnRedirected(string url)
        {
            try
            {
                if (OAuthType == AuthorizationType.Line)
                {
                    Parse_OAuth_Line(url);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts the flow only when LoginType holds an AuthorizationType value; anything else
        /// leaves WebUrl at its default.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                if (parameters.ContainsKey("LoginType"))
                {
                    var tmpObj = parameters["LoginType"];
                    if (tmpObj is AuthorizationType)
                    {
                        var authorizationType = (AuthorizationType)tmpObj;
                        switch (authorizationType)
                        {
                            case AuthorizationType.Line:
                                OAuth_Line();
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
