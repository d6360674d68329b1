/*
 * Sends HTTP GET and JSON POST requests through one shared HttpClient and returns the response
 * body as a string. Both public methods build a request and pass it to SendAsync. SendAsync copies
 * the caller's headers and cookies onto the request, sends it, records the response's Set-Cookie
 * pairs in ReceivedCookies, and only then checks the status. The handler keeps no cookies itself,
 * so a caller that wants to send cookies again must pass them back from ReceivedCookies.
 * ReceivedCookies is static, so concurrent calls overwrite each other's result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Utility.Toolbox
{
    /// <summary>
    /// Http連線
    /// 逾時或取消丟出OperationCanceledException, 連線失敗或非2xx回應丟出HttpRequestException, 皆交由呼叫端處理
    /// </summary>
    public static class Networking
    {
        /// <summary>
        /// With UseCookies off, the handler neither stores nor sends cookies, so the only Cookie
        /// header that goes out is the one built in SendAsync. The 30-second timeout applies to
        /// every request.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient(new HttpClientHandler { UseCookies = false })
        {
            Timeout = TimeSpan.FromSeconds(30)
        };

        /// <summary>
        /// 最近一次回應Set-Cookie的內容, 每次回應換成新的Dictionary
        /// </summary>
        public static Dictionary<string, string> ReceivedCookies { get; private set; } = new Dictionary<string, string>();

        /// <summary>
        /// 以POST送出JSON(content序列化後為Body), 回傳回應內容
        /// </summary>
        public static async Task<string> PostJsonAsync(string url, Dictionary<string, string> headers, object content, Dictionary<string, string> cookies, CancellationToken token)
        {
            // A null content object serializes to the JSON literal null, which is then sent as the
            // body.
            var request = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Content = new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, "application/json")
            };
            return await SendAsync(request, headers, cookies, token).ConfigureAwait(false);
        }

        /// <summary>
        /// 以GET取得網頁(或JSON)內容
        /// </summary>
        public static async Task<string> GetHtmlAsync(string url, Dictionary<string, string> headers, Dictionary<string, string> cookies, CancellationToken token)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            return await SendAsync(request, headers, cookies, token).ConfigureAwait(false);
        }

        private static async Task<string> SendAsync(HttpRequestMessage request, Dictionary<string, string> headers, Dictionary<string, string> cookies, CancellationToken token)
        {
            using (request)
            {
                // A null headers dictionary is treated as empty.
                foreach (var header in headers ?? new Dictionary<string, string>())
                {
                    // Content-Type is a content header, which TryAddWithoutValidation refuses on
                    // request headers, so it has to go on request.Content instead.
                    if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        // Content-Type屬於Body, GET沒有Body則略過
                        if (request.Content != null)
                        {
                            // StringContent already set application/json with a UTF-8 charset.
                            // Removing it first keeps the caller's value from being added as a
                            // second one.
                            request.Content.Headers.Remove("Content-Type");
                            request.Content.Headers.TryAddWithoutValidation("Content-Type", header.Value);
                        }
                    }
                    else if (header.Key.Equals("Connection", StringComparison.OrdinalIgnoreCase)
                             && header.Value.Equals("close", StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the value close is turned into the typed flag; any other Connection
                        // value falls to the generic add below.
                        request.Headers.ConnectionClose = true;
                    }
                    else
                    {
                        // referer的值不是完整網址, 不做格式檢查
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }

                if (cookies != null && cookies.Count > 0)
                {
                    // Pairs are joined without escaping, so cookies a=1 and b=2 give the header
                    // a=1; b=2.
                    request.Headers.TryAddWithoutValidation("Cookie", string.Join("; ", cookies.Select(c => c.Key + "=" + c.Value)));
                }

                using (var response = await _client.SendAsync(request, token).ConfigureAwait(false))
                {
                    var received = new Dictionary<string, string>();
                    if (response.Headers.TryGetValues("Set-Cookie", out IEnumerable<string> setCookies))
                    {
                        foreach (var setCookie in setCookies)
                        {
                            // 只取第一段name=value, 忽略Path/Expires等屬性
                            string pair = setCookie.Split(';')[0];
                            // The name is split off at the first equals sign only, so t=a=b gives
                            // name t and value a=b. An index of 0 or -1 skips a pair that has no
                            // name or no equals sign. A later cookie with the same name overwrites
                            // an earlier one.
                            int index = pair.IndexOf('=');
                            if (index > 0)
                            {
                                received[pair.Substring(0, index).Trim()] = pair.Substring(index + 1).Trim();
                            }
                        }
                    }
                    // This is set before the status check, so a non-2xx response still replaces
                    // the cookies. The whole dictionary is replaced, so a response with no
                    // Set-Cookie leaves it empty.
                    ReceivedCookies = received;

                    // A non-2xx status throws HttpRequestException here, and the body is never
                    // read.
                    response.EnsureSuccessStatusCode();
                    return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
            }
        }
    }
}
