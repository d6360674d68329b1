// Stand-in for LINE Login and Facebook Login, which the app signs in through in a WebView: their
// sign-in page answers the host's `signin ACCOUNT` by going to the app's redirect address with a
// code (LINE) or an access token (Facebook) for that account, and their token and Graph endpoints
// (api.line.me, graph.facebook.com) answer on a loopback listener that requests to those hosts reach.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Newtonsoft.Json;

namespace Android.Host
{
    static class SignInPages
    {
        static readonly object gate = new object();
        static HttpListener listener;
        static string local;

        // Where the shown sign-in page goes once ACCOUNT signs in, or null when url is no sign-in page.
        public static string Redirect(string url, string account)
        {
            var uri = new Uri(url);
            var query = HttpUtility.ParseQueryString(uri.Query);
            // The code or token is only the account's bytes in hex, so it never expires and works
            // any number of times, whereas a LINE authorization code can be used once and only for
            // a short time.
            var code = Convert.ToHexString(Encoding.UTF8.GetBytes(account)).ToLowerInvariant();
            if (uri.Host == "access.line.me" && uri.AbsolutePath.EndsWith("/authorize"))
                return $"{query["redirect_uri"]}?code={code}&state={query["state"]}";
            if (uri.Host == "www.facebook.com" && uri.AbsolutePath.EndsWith("/dialog/oauth"))
                return $"{query["redirect_uri"]}#access_token={code}&expires_in=5183999";
            return null;
        }

        // Requests to the providers' hosts go to the listener.
        public static void Install()
        {
            lock (gate)
            {
                if (listener != null)
                    return;
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                local = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
                probe.Stop();
                listener = new HttpListener();
                listener.Prefixes.Add(local);
                listener.Start();
                listener.BeginGetContext(Serve, null);
                DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(source =>
                {
                    if (source.Name == "HttpHandlerDiagnosticListener")
                        source.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                        {
                            if (e.Key == "System.Net.Http.HttpRequestOut.Start" && e.Value.GetType().GetProperty("Request")?.GetValue(e.Value) is HttpRequestMessage request
                                && request.RequestUri.Host is "api.line.me" or "graph.facebook.com")
                                request.RequestUri = new Uri(local + request.RequestUri.Host + request.RequestUri.PathAndQuery);
                        }), name => name.StartsWith("System.Net.Http.HttpRequestOut"));
                }));
            }
        }

        static void Serve(IAsyncResult result)
        {
            var context = listener.EndGetContext(result);
            listener.BeginGetContext(Serve, null);
            string body;
            using (var reader = new StreamReader(context.Request.InputStream))
                body = reader.ReadToEnd();
            var path = context.Request.Url.AbsolutePath;
            var form = path.StartsWith("/api.line.me/") ? HttpUtility.ParseQueryString(body) : context.Request.QueryString;
            object answer = path switch
            {
                "/api.line.me/oauth2/v2.1/token" => LineToken(form),
                "/graph.facebook.com/me" => FacebookMe(form),
                _ => null
            };
            context.Response.StatusCode = answer == null ? 400 : 200;
            var bytes = Encoding.UTF8.GetBytes(answer == null ? "{\"error\":\"invalid_grant\"}" : JsonConvert.SerializeObject(answer));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        // The account a code or token was issued for.
        static string Account(string code)
        {
            try { return code == null ? null : Encoding.UTF8.GetString(Convert.FromHexString(code)); }
            catch (FormatException) { return null; }
        }

        static object LineToken(NameValueCollection form)
        {
            var account = Account(form["code"]);
            // Only the code and grant_type are checked here: client_id, client_secret and
            // redirect_uri are matched against nothing, whereas LINE rejects a token request whose
            // channel credentials or redirect_uri do not match.
            if (account == null || form["grant_type"] != "authorization_code")
                return null;
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var claims = new { iss = "https://access.line.me", sub = "U" + Hash(account, 32), aud = form["client_id"], exp = now + 3600, iat = now, name = account, picture = "" };
            string Part(object o) => Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(o))).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            var signed = Part(new { alg = "HS256", typ = "JWT" }) + "." + Part(claims);
            var signature = HMACSHA256.HashData(Encoding.UTF8.GetBytes(form["client_secret"] ?? ""), Encoding.UTF8.GetBytes(signed));
            return new
            {
                access_token = "line." + Hash(account + "a", 40), token_type = "Bearer", refresh_token = "line." + Hash(account + "r", 20), expires_in = "2592000",
                scope = "openid profile", id_token = signed + "." + Convert.ToBase64String(signature).TrimEnd('=').Replace('+', '-').Replace('/', '_')
            };
        }

        static object FacebookMe(NameValueCollection query)
        {
            var account = Account(query["access_token"]);
            if (account == null)
                return null;
            var id = ulong.Parse(Hash(account, 15), System.Globalization.NumberStyles.HexNumber) % 10000000000000000;
            // Every field comes back whatever the request's fields parameter asks for, whereas the
            // Graph API returns only the fields requested, and just id and name when none are
            // named.
            return new { id = id.ToString(), name = account, email = account.Contains('@') ? account : "", picture = new { data = new { url = "" } } };
        }

        static string Hash(string text, int length) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant().Substring(0, length);

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> next) => this.next = next;
            public void OnNext(T value) => next(value);
            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }
    }
}
