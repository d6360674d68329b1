/*
 * Routes every backend call of the app through one shared client. Each public RequestNNNN method
 * builds or takes a request object and hands it to RequestRoutine. RequestRoutine stamps a
 * checksum, serializes the object to JSON and encrypts it with an AES key derived from the
 * request's runtime type name. It then posts the result as a data/txid pair to the address chosen
 * by the TORLAZA_API environment variable or RuntimeServerMode. The reply's response_data is
 * decrypted with the same derived key and deserialized into the typed response, and cookies from
 * the networking layer are kept for later calls. Local failures, including a rooted device, are
 * caught and returned as a forged response with a negative result code, and some wrappers then
 * update DataCentre or fill display fields before returning.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

using Newtonsoft.Json;
using Utility.Toolbox;

using TorlaZa.Models;
using System.Net.Http;
using Utility.Toolbox.Extensions;
using Xamarin.Essentials;
using System.Linq;

namespace PRISALIN.Support
{
    /// <summary>
    /// Single shared instance: the constructor is private and Instance is the only way in, so every
    /// caller uses the same headers, cookies, cancellation source and last server address. Because
    /// each request reassigns _token and _serverUrl, those fields reflect whichever request started
    /// last.
    /// </summary>
    public sealed class ApiCentre
    {
        /// <summary>
        /// Picks the backend base address that EnvironmentDomain returns when TORLAZA_API is unset.
        /// Each value also carries a Description label, and PRODUCTION's label is empty.
        /// </summary>
        public enum ServerMode
        {
            [Description(" 測試機")]
            DEVELOP,
            [Description("")]
            PRODUCTION,
            [Description(" UAT")]
            UAT
        }
        /// <summary>
        /// Read on every EnvironmentDomain access, and RequestRoutine calls GetServerDomain on each
        /// request, so changing this at run time redirects all later requests. It defaults to
        /// PRODUCTION.
        /// </summary>
        public static ServerMode RuntimeServerMode { get; set; } = ServerMode.PRODUCTION;
        private static readonly ApiCentre _singleInstance = new ApiCentre();
        /// <summary>
        /// Created eagerly with the static readonly field, so the constructor runs once before
        /// first use.
        /// </summary>
        public static ApiCentre Instance => _singleInstance;
        /// <summary>
        /// Overwritten at the start of each RequestRoutine call with either the explicit url
        /// argument or GetServerDomain().
        /// </summary>
        private string _serverUrl;
        /// <summary>
        /// Replaced with a fresh source by each request that passes the root check.
        /// FacebookUserInfoAsync and RequestStreetName use whichever source is current when they
        /// run.
        /// </summary>
        private CancellationTokenSource _token;
        /// <summary>
        /// Starts empty and is sent with every post. RequestRoutine replaces the whole dictionary
        /// with Networking.ReceivedCookies only when that collection is non-empty, so a reply with
        /// no cookies leaves the previous set in place.
        /// </summary>
        private Dictionary<string, string> _cookies = new Dictionary<string, string>();
        /// <summary>
        /// The same header set goes out with every call this class makes, including the JSON
        /// content type and a Connection: close header.
        /// </summary>
        private Dictionary<string, string> _headers;
        /// <summary>
        /// Number of characters cut from the hashed type name to form key material. The hash string
        /// must have at least this many characters, or Substring throws.
        /// </summary>
        private const int ENCRYPT_MAGIC = 16;
        /// <summary>
        /// The header dictionary built here is not reassigned anywhere else in the class, so
        /// editing it changes the headers of every later request.
        /// </summary>
        private ApiCentre()
        {
            _headers = new Dictionary<string, string>
            {
                { "Content-Type", "application/json;charset=UTF-8" },
                { "referer", "api.transit-api.example" },
                { "Connection", "close" },
            };
            _token = new CancellationTokenSource();
        }
        /// <summary>
        /// Joins base and endpoint by plain concatenation, so the base must end with a slash. A
        /// TORLAZA_API value without a trailing slash would run straight into "dataTrans.do".
        /// </summary>
        public static string GetServerDomain() => EnvironmentDomain + "dataTrans.do";

        public static string EnvironmentDomain
        {
            get
            {
                // A non-empty environment variable overrides the server mode entirely. A missing
                // or empty one falls through to the switch.
                string domain = Environment.GetEnvironmentVariable("TORLAZA_API");
                if (!string.IsNullOrEmpty(domain)) return domain;
                switch (RuntimeServerMode)
                {
                    case ServerMode.DEVELOP:
                        return "http://dev.transit-api.example/TorlaZaApi/";
                    case ServerMode.PRODUCTION:
                        return "https://app.transit-api.example/TorlaZaApi/";
                    case ServerMode.UAT:
                        return "https://uat.transit-api.example/TorlaZaApi/";
                }
                // Reached only for an enum value outside the three named members, such as a cast
                // integer, and falls back to the development address.
                return "http://dev.transit-api.example/TorlaZaApi/";
            }
        }
        /// <summary>
        /// Thin wrapper over Json.NET with default settings. RequestRoutine deserializes both real
        /// and forged replies through it, so both follow the same mapping rules.
        /// </summary>
        public static T DeserializeResponse<T>(string json) => JsonConvert.DeserializeObject<T>(json);
        public static string SerializeObject(object o) => JsonConvert.SerializeObject(o);
        /// <summary>
        /// Builds the two-field body that PostJsonAsync sends: the encrypted payload under "data"
        /// and the operation identifier under "txid".
        /// </summary>
        private Dictionary<string, string> GenerateRegularContent(string data, string txid)
            => new Dictionary<string, string>
            {
                { "data", data },
                { "txid", txid }
            };
        /// <summary>
        /// Produces the encrypted body for a request. The key material comes from the hash of
        /// GetType().Name, the runtime type rather than the declared one, so a subclass of a
        /// request type gets both a different key and a different txid.
        /// </summary>
        public Dictionary<string, string> GenerateRegularContent(RequestBase request)
        {
            string rawData = JsonConvert.SerializeObject(request);
            // 計算酬載JObject取出的Type name的SHA256值並擷取其前段與後段字串為AES加密金鑰的前綴與後綴
            string hashedTypeName = Cryption.ComputeSHA256Hash(request.GetType().Name);
            // For a hash string of length L, prefix is characters 0–15 and postfix is characters
            // L−16 to L−1. With L of 32 or more the two slices don't overlap.
            string prefix = hashedTypeName.Substring(0, ENCRYPT_MAGIC),
                    postfix = hashedTypeName.Substring(hashedTypeName.Length - ENCRYPT_MAGIC, ENCRYPT_MAGIC);
            // 以prefixbase64JStringpostfix的格式決定AES加密金鑰並進行資料加密
            string rawEncryptedB64 = Cryption.EncryptAESToBase64(rawData, prefix, postfix);

            // txid is the same type name the key was derived from. For example, an ITB_O_0105
            // request is posted with txid "ITB_O_0105".
            return this.GenerateRegularContent(rawEncryptedB64, request.GetType().Name);
        }
        /// <summary>
        /// Single-key variant: the key is the first ENCRYPT_MAGIC characters of the SHA-1 hash of
        /// the type name, used with the ECB routine. It shares the data/txid layout of the SHA-256
        /// version and pairs with PurifyResponseJsonSHA1 for replies.
        /// </summary>
        private Dictionary<string, string> GenerateRegularSHA1Content(RequestBase request)
        {
            string rawData = JsonConvert.SerializeObject(request);
            // 計算酬載JObject取出的Type name的SHA1值並擷取其前段字串為AES加密金鑰
            string AESKey = Cryption.ComputeSHA1Hash(request.GetType().Name).Substring(0, ENCRYPT_MAGIC);
            // 以前16碼做為金鑰
            string rawEncryptedB64 = Cryption.EncryptAESecbToBase64(rawData, AESKey);

            return this.GenerateRegularContent(rawEncryptedB64, request.GetType().Name);
        }
        /// <summary>
        /// Builds a reply in the outer message/result shape, so local failures deserialize into the
        /// same response type as real ones. JsonConvert.ToString quotes and escapes both values, so
        /// quotes or newlines in ex.ToString() still yield valid JSON. For example, ("-5") gives
        /// {"message":"","result":"-5"}.
        /// </summary>
        private string ForgeResponseJson(string result, string message = "") => "{"
                                                                        + "\"message\":"
                                                                        + JsonConvert.ToString(message)
                                                                        + ",\"result\":"
                                                                        + JsonConvert.ToString(result)
                                                                        + "}";
        /// <summary>
        /// Unwraps a reply by reading response_data from the outer shell and decrypting it with the
        /// same SHA-256 derivation GenerateRegularContent used. It keys on the request's type name,
        /// not the response's.
        /// </summary>
        private string PurifyResponseJson(string json, RequestBase request)
        {
            try
            {
                // A reply that is not shell-shaped, or whose response_data is missing or not
                // decryptable, throws somewhere in this block.
                string responseData = JsonConvert.DeserializeObject<ResponseShell>(json).response_data;
                string hashedTypeName = Cryption.ComputeSHA256Hash(request.GetType().Name);
                string prefix = hashedTypeName.Substring(0, ENCRYPT_MAGIC),
                        postfix = hashedTypeName.Substring(hashedTypeName.Length - ENCRYPT_MAGIC, ENCRYPT_MAGIC);
                return Cryption.DecryptAESFromBase64(responseData, prefix, postfix);
            }
            catch (Exception)
            {
                // On any such failure, the original text is returned unchanged, so a reply that is
                // already plain JSON still reaches DeserializeResponse as it is.
                return json;
            }
        }
        /// <summary>
        /// ECB counterpart of PurifyResponseJson. It has no catch, so a reply that cannot be
        /// unwrapped throws to its caller instead of passing through.
        /// </summary>
        private string PurifyResponseJsonSHA1(string json, RequestBase request)
        {
            string responseData = JsonConvert.DeserializeObject<ResponseShell>(json).response_data;
            string hashedTypeName = Cryption.ComputeSHA1Hash(request.GetType().Name);
            // Only the first ENCRYPT_MAGIC characters of the SHA-1 hash are used as the key,
            // matching GenerateRegularSHA1Content.
            string prefix = hashedTypeName.Substring(0, ENCRYPT_MAGIC);
            return Cryption.DecryptAESecbFromBase64(responseData, prefix);
        }

        /// <summary>
        /// Posts two URL-encoded form values to an external lookup, using the shared headers,
        /// cookies and token but bypassing encryption, and discards the reply. Being async void, it
        /// cannot be awaited, and exceptions it raises are not returned to the caller.
        /// </summary>
        public async void RequestStreetName(string city, string cityarea)
        {
            var param = new Dictionary<string, string>();
            param.Add("city", HttpUtility.UrlEncode("臺北市"));
            param.Add("cityarea", HttpUtility.UrlEncode("大安區"));
            var postResponse1 = await Networking.PostJsonAsync("http://www.post.gov.tw/post/internet/f_searchzone/streetNameData.jsp", _headers, param, _cookies, _token.Token).ConfigureAwait(false);
            return;
        }
        /// <summary>
        /// The single path every typed request takes. An empty url means the configured endpoint
        /// from GetServerDomain. The checksum is generated before GenerateRegularContent serializes
        /// the request, so whatever it sets on the request is inside the encrypted payload.
        /// </summary>
        private async Task<T> RequestRoutine<T>(RequestBase request, bool showLog = true, string url = "")
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Restart();

            _serverUrl = string.IsNullOrEmpty(url) ? GetServerDomain() : url;

            // 加入本機編號驗證碼
            request.GenerateChecksum(showLog);

            T fr;

            // 攔截已Root裝置之訪問
            try
            {
                // Rooted devices skip the network entirely and receive a forged response with
                // result "-1" and a fixed message.
                if (!DataCentre.Instance.Device.IsRoot)
                {
                    // A new source per request. The one it replaces is not cancelled here.
                    _token = new CancellationTokenSource();
                    // Serialization and key derivation happen inside the try, so a failure there
                    // is reported as a result code rather than thrown.
                    Dictionary<string, string> content = GenerateRegularContent(request);
                    string result = string.Empty;
                    if (showLog)
                    {
                        result = await Networking.PostJsonAsync(_serverUrl, _headers, content, _cookies, _token.Token).ConfigureAwait(false);
                    }
                    else result = await Networking.PostJsonAsync(_serverUrl, _headers, content, _cookies, _token.Token).ConfigureAwait(false);

                    // Decryption uses the same request object that produced the key, so request
                    // and reply keys match.
                    result = PurifyResponseJson(result, request);

                    if (showLog)
                    {
                        // If decryption failed, result is still the raw reply text and is
                        // deserialized as is.
                        fr = DeserializeResponse<T>(result);
                    }
                    else fr = DeserializeResponse<T>(result);

                    // Cookies are replaced, not merged: a non-empty set from this reply becomes
                    // the whole set sent with the next request.
                    if (Networking.ReceivedCookies.Count > 0)
                    {
                        _cookies = Networking.ReceivedCookies;
                    }
                    // Only real replies reach Setup. Forged error responses skip it, so whatever
                    // Setup would fill keeps its default on those.
                    if (fr is ResponseBase rb)
                    {
                        rb.Setup(request.GetRequestTime());
                    }
                }
                else fr = DeserializeResponse<T>(ForgeResponseJson("-1", "本APP不支援ROOT設備"));
            }
            catch (System.OperationCanceledException)
            {
                // Listed before the general handler, and also catches TaskCanceledException (its
                // subclass), so timeouts and cancellations surface as "-3".
                fr = DeserializeResponse<T>(ForgeResponseJson("-3", "連線逾時或取消連線請求"));
            }
            catch (WebException e)
            {
                // "-4" separates WebException from the HttpRequestException case below. That case
                // ("-5") carries an empty message, from the default argument.
                fr = DeserializeResponse<T>(ForgeResponseJson("-4", "網路錯誤"));
            }
            catch (HttpRequestException e)
            {
                fr = DeserializeResponse<T>(ForgeResponseJson("-5"));
            }
            catch (JsonSerializationException)
            {
                // Only JsonSerializationException maps to "-6". A JsonReaderException from
                // malformed text is not a subclass of it, so it falls through to the general
                // handler as "-1".
                fr = DeserializeResponse<T>(ForgeResponseJson("-6", "解析Json錯誤"));
            }
            catch (Exception ex)
            {
                // Catch-all: any other failure, such as a too-short hash in Substring, becomes
                // result "-1" with the full exception text as its message.
                fr = DeserializeResponse<T>(ForgeResponseJson("-1", ex.ToString()));
            }
            return fr;
        }

        /// <summary>
        /// Plain GET of a caller-supplied address with the shared headers and current token, but no
        /// cookies and no encryption. It has no error handling, so exceptions reach the caller.
        /// Without ConfigureAwait(false), the continuation resumes on the captured context.
        /// </summary>
        public async Task<FacebookResponse> FacebookUserInfoAsync(string url)
        {
            var getHtmlAsync = await Networking.GetHtmlAsync(url, _headers, null, _token.Token);
            return DeserializeResponse<FacebookResponse>(getHtmlAsync);
        }

        /// <summary>
        /// Pass-through: the caller builds the request object, and the reply comes back unmodified.
        /// </summary>
        public async Task<ITB_O_0101R> Request0101(ITB_O_0101 request)
        {
            return await RequestRoutine<ITB_O_0101R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0102R> Request0102(string phone, string pwd)
        {
            var request = new ITB_O_0102
            {
                phone = phone,
                pwd = pwd
            };
            // The wrappers here treat result "0" as success.
            var message = await RequestRoutine<ITB_O_0102R>(request).ConfigureAwait(false);
            if (message.result == "0")
            {
                // Replaces LoginInfo wholesale, so only MemberToken is set. Earlier profile fields
                // and LoginMode are dropped.
                DataCentre.Instance.LoginInfo = new LoginInfoObject()
                {
                    MemberToken = message.memberToken,
                };
            }
            return message;
        }
        public async Task<ITB_O_0103R> Request0103(ITB_O_0103 request)
        {
            var message = await RequestRoutine<ITB_O_0103R>(request).ConfigureAwait(false);
            if (message.result == "0")
            {
                // Unlike Request0102, this updates the token on the existing LoginInfo. LoginInfo
                // must already be set, or a NullReferenceException escapes, because this line runs
                // outside RequestRoutine's handlers.
                DataCentre.Instance.LoginInfo.MemberToken = message.memberToken;
            }
            return message;
        }
        public async Task<ITB_O_0104R> Request0104(string openType, string openId)
        {
            var request = new ITB_O_0104()
            {
                openType = openType,
                openId = openId
            };
            var message = await RequestRoutine<ITB_O_0104R>(request).ConfigureAwait(false);
            if (message.result == "0")
            {
                // Same wholesale replacement as Request0102, keyed on openType and openId.
                DataCentre.Instance.LoginInfo = new LoginInfoObject()
                {
                    MemberToken = message.memberToken,
                };
            }
            return message;
        }
        public async Task<ITB_O_0105R> Request0105(string phone)
        {
            var request = new ITB_O_0105()
            {
                phone = phone
            };
            // The builder overloads from here on copy their arguments unchanged into request
            // fields and return the reply as is.
            return await RequestRoutine<ITB_O_0105R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0106R> Request0106(string phone, string code)
        {
            var request = new ITB_O_0106()
            {
                phone = phone,
                code = code
            };
            return await RequestRoutine<ITB_O_0106R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0107R> Request0107(string phone, string email)
        {
            var request = new ITB_O_0107()
            {
                phone = phone,
                email = email
            };
            return await RequestRoutine<ITB_O_0107R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0108R> Request0108(string phone, string pwd, string pwdCk)
        {
            var request = new ITB_O_0108()
            {
                phone = phone,
                pwd = pwd,
                pwdCk = pwdCk
            };
            return await RequestRoutine<ITB_O_0108R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0109R> Request0109(ITB_O_0109 request)
        {
            return await RequestRoutine<ITB_O_0109R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0110R> Request0110()
        {
            // memberToken is not set here, so whatever value a new ITB_O_0110 carries is what gets
            // sent and later copied into LoginInfo.
            var request = new ITB_O_0110();
            var response = await RequestRoutine<ITB_O_0110R>(request).ConfigureAwait(false);
            if (response.result == "0")
            {
                // Rebuilds LoginInfo from the profile reply. LoginMode is read from the current
                // LoginInfo before this assignment replaces it, so LoginInfo must be non-null.
                // notice_status "1" maps to true, and any other value, including null, maps to
                // false.
                DataCentre.Instance.LoginInfo = new LoginInfoObject
                {
                    Name = response.name,
                    Gender = response.sex,
                    Account = response.account,
                    Birthday = response.birthday,
                    Photo = response.photo,
                    Email = response.email,
                    City = response.city,
                    Zone = response.district,
                    Address = response.address,
                    idKind = response.idKind,
                    IDNum = response.idNum,
                    MemberToken = request.memberToken,
                    LoginMode = DataCentre.Instance.LoginInfo.LoginMode,
                    NotificationStatus = response.notice_status == "1",
                    bnsPoint = response.bnsPoint,
                    expiringBnsPoint = response.expiringBnsPoint,
                    memLevel = response.memLevel,
                    expiringDate = response.expiringDate
                };
            }
            return response;
        }
        public async Task<ITB_O_0111R> Request0111(ITB_O_0111 request)
        {
            return await RequestRoutine<ITB_O_0111R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0112R> Request0112(string oldPwd, string newPwd, string newPwdCk)
        {
            var request = new ITB_O_0112()
            {
                oldPwd = oldPwd,
                newPwd = newPwd,
                newPwdCk = newPwdCk,
            };
            return await RequestRoutine<ITB_O_0112R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0113R> Request0113()
        {
            var request = new ITB_O_0113();
            return await RequestRoutine<ITB_O_0113R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0114R> Request0114(string id)
        {
            var request = new ITB_O_0114()
            {
                id = id,
            };
            return await RequestRoutine<ITB_O_0114R>(request).ConfigureAwait(false);
        }
        /// <summary>
        /// Id defaults to an empty string, which is sent as is when the caller omits it.
        /// </summary>
        public async Task<ITB_O_0115R> Request0115(string compId, string schTime, string begStnName, string endStnName, string week, string remind, string Id = "")
        {
            var request = new ITB_O_0115()
            {
                compId = compId,
                schTime = schTime,
                begStnName = begStnName,
                endStnName = endStnName,
                week = week,
                remind = remind,
                Id = Id
            };
            return await RequestRoutine<ITB_O_0115R>(request).ConfigureAwait(false);
        }
        /// <summary>
        /// The list is sent as given; an empty list is still posted.
        /// </summary>
        public async Task<ITB_O_0116R> Request0116(List<string> ids)
        {
            var request = new ITB_O_0116()
            {
                ids = ids
            };
            return await RequestRoutine<ITB_O_0116R>(request).ConfigureAwait(false);
        }
        /// <summary>
        /// Expands dates to whole days: each DateTime's own time is ignored, and the start gets
        /// 00:00 and the end 23:59. Passing the same date twice therefore covers that entire day.
        /// </summary>
        public async Task<ITB_O_0117R> Request0117(DateTime searchTimeS, DateTime searchTimeE)
        {
            return await Request0117(searchTimeS.ToString("yyyy-MM-dd 00:00"), searchTimeE.ToString("yyyy-MM-dd 23:59"));
        }
        public async Task<ITB_O_0117R> Request0117(string searchTimeS, string searchTimeE)
        {
            var request = new ITB_O_0117()
            {
                searchTimeS = searchTimeS,
                searchTimeE = searchTimeE
            };
            return await RequestRoutine<ITB_O_0117R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0118R> Request0118(ITB_O_0118 request)
        {
            return await RequestRoutine<ITB_O_0118R>(request).ConfigureAwait(false);
        }

        public async Task<ITB_O_0121R> Request0121()
        {
            var request = new ITB_O_0121();
            return await RequestRoutine<ITB_O_0121R>(request).ConfigureAwait(false);
        }

        public async Task<ITB_O_0122R> Request0122()
        {
            var request = new ITB_O_0122();
            return await RequestRoutine<ITB_O_0122R>(request).ConfigureAwait(false);
        }

        public async Task<ITB_O_0123R> Request0123(ITB_O_0123 request)
        {
            return await RequestRoutine<ITB_O_0123R>(request).ConfigureAwait(false);
        }

        public async Task<ITB_O_0124R> Request0124(ITB_O_0124 request)
        {
            return await RequestRoutine<ITB_O_0124R>(request).ConfigureAwait(false);
        }

        public async Task<ITB_O_0125R> Request0125(ITB_O_0125 request)
        {
            return await RequestRoutine<ITB_O_0125R>(request).ConfigureAwait(false);
        }

        public async Task<ITB_O_0126R> Request0126(ITB_O_0126 request)
        {
            return await RequestRoutine<ITB_O_0126R>(request).ConfigureAwait(false);
        }

        /// <summary>
        /// Convenience overload with the same whole-day expansion as Request0117. The page number
        /// is sent as its decimal string, so 1 becomes "1".
        /// </summary>
        public async Task<ITB_O_0126R> Request0126(string couponType, DateTime searchTimeS, DateTime searchTimeE, int pageIndex = 1)
        {
            var request = new ITB_O_0126()
            {
                couponType = couponType,
                searchTimeS = searchTimeS.ToString("yyyy-MM-dd 00:00"),
                searchTimeE = searchTimeE.ToString("yyyy-MM-dd 23:59"),
                pageIndex = pageIndex.ToString()
            };
            // Delegates to the request-object overload, so both paths share one RequestRoutine
            // call.
            return await Request0126(request);
        }
        public async Task<ITB_O_0127R> Request0127(ITB_O_0127 request)
        {
            return await RequestRoutine<ITB_O_0127R>(request).ConfigureAwait(false);
        }

        public async Task<ITB_O_0128R> Request0128(ITB_O_0128 request)
        {
            return await RequestRoutine<ITB_O_0128R>(request).ConfigureAwait(false);
        }

        public async Task<ITB_O_0129R> Request0129()
        {
            var request = new ITB_O_0129();
            return await RequestRoutine<ITB_O_0129R>(request).ConfigureAwait(false);
        }

        public async Task<ITB_O_0130R> Request0130(ITB_O_0130 request)
        {
            return await RequestRoutine<ITB_O_0130R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0201R> Request0201()
        {
            var request = new ITB_O_0201();
            return await RequestRoutine<ITB_O_0201R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0202R> Request0202(string id)
        {
            var request = new ITB_O_0202()
            {
                id = id,
            };
            return await RequestRoutine<ITB_O_0202R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0203R> Request0203()
        {
            var request = new ITB_O_0203();
            return await RequestRoutine<ITB_O_0203R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0204R> Request0204(string id)
        {
            var request = new ITB_O_0204()
            {
                id = id,
            };
            return await RequestRoutine<ITB_O_0204R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0205R> Request0205()
        {
            var request = new ITB_O_0205();
            return await RequestRoutine<ITB_O_0205R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0206R> Request0206(string id)
        {
            var request = new ITB_O_0206()
            {
                id = id,
            };
            return await RequestRoutine<ITB_O_0206R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0207R> Request0207()
        {
            var request = new ITB_O_0207();
            return await RequestRoutine<ITB_O_0207R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0208R> Request0208(string page)
        {
            var request = new ITB_O_0208()
            {
                page = page,
            };
            return await RequestRoutine<ITB_O_0208R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0209R> Request0209(ITB_O_0209 request)
        {
            return await RequestRoutine<ITB_O_0209R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0210R> Request0210(string page)
        {
            var request = new ITB_O_0210()
            {
                page = page,
            };
            return await RequestRoutine<ITB_O_0210R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0211R> Request0211(ITB_O_0211 request)
        {
            return await RequestRoutine<ITB_O_0211R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0301R> Request0301()
        {
            var request = new ITB_O_0301();
            return await RequestRoutine<ITB_O_0301R>(request).ConfigureAwait(false);
        }
        /// <summary>
        /// Removes every '&amp;' and '/' from both station names before sending; for example,
        /// "A&amp;B/C" becomes "ABC". A null name throws here, before RequestRoutine's error
        /// handling applies.
        /// </summary>
        public async Task<ITB_O_0302R> Request0302(string type, string begStation, string endStation)
        {
            var request = new ITB_O_0302()
            {
                begStnName = begStation.Replace("&", "").Replace("/", ""),
                endStnName = endStation.Replace("&", "").Replace("/", ""),
                typeId = type
            };
            return await RequestRoutine<ITB_O_0302R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0303R> Request0303(ITB_O_0303_ViewData requestData)
        {
            // Same stripping as Request0302 on the view data's names; the other fields are copied
            // unchanged.
            var request = new ITB_O_0303()
            {
                begStnName = requestData.begStnName.Replace("&", "").Replace("/", ""),
                endStnName = requestData.endStnName.Replace("&", "").Replace("/", ""),
                time = requestData.time,
                compIds = requestData.compIds,
                serviceIds = requestData.serviceIds,
                sort = requestData.sort
            };
            return await RequestRoutine<ITB_O_0303R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0304R> Request0304(string begStnId, string endStnId, string schTime, string compId, string schNo, string carType)
        {
            var request = new ITB_O_0304()
            {
                begStnId = begStnId,
                endStnId = endStnId,
                schTime = schTime,
                compId = compId,
                schNo = schNo,
                carType = carType
            };
            return await RequestRoutine<ITB_O_0304R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0305R> Request0305(string compId, string schNo, string begStnId, string endStnId, string schTime, string carType)
        {
            var request = new ITB_O_0305()
            {
                compId = compId,
                schNo = schNo,
                begStnId = begStnId,
                endStnId = endStnId,
                schTime = schTime,
                carType = carType
            };
            return await RequestRoutine<ITB_O_0305R>(request).ConfigureAwait(false);
        }
        /// <summary>
        /// Both seat lists are stored in the request as references and serialized with whatever
        /// contents they hold when RequestRoutine runs.
        /// </summary>
        public async Task<ITB_O_0306R> Request0306(string compId, string begStnId, string endStnId, string schTime, List<ITB_O_0306_defaultSeat> defaultSeat, List<string> newSeatNo, string schNo, string carType)
        {
            var request = new ITB_O_0306()
            {
                compId = compId,
                begStnId = begStnId,
                endStnId = endStnId,
                schTime = schTime,
                defaultSeat = defaultSeat,
                newSeatNo = newSeatNo,
                schNo = schNo,
                carType = carType
            };
            return await RequestRoutine<ITB_O_0306R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0307R> Request0307(ITB_O_0307 request)
        {
            var message = await RequestRoutine<ITB_O_0307R>(request).ConfigureAwait(false);
            if (message.result == "0")
            {

            }
            return message;
        }
        public async Task<ITB_O_0308R> Request0308(ITB_O_0308 request)
        {
            return await RequestRoutine<ITB_O_0308R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0309R> Request0309(ITB_O_0309 request)
        {
            return await RequestRoutine<ITB_O_0309R>(request).ConfigureAwait(false);
        }
        /// <summary>
        /// The ticket list is passed through as given and serialized with the request.
        /// </summary>
        public async Task<ITB_O_0310R> Request0310(string compId, string schNo, string begStnId, string endStnId, string schTime, List<ITB_O_0310_Tick> tktKindNum, string carType)
        {
            var request = new ITB_O_0310()
            {
                compId = compId,
                schNo = schNo,
                begStnId = begStnId,
                endStnId = endStnId,
                schTime = schTime,
                tktKindNum = tktKindNum,
                carType = carType
            };
            return await RequestRoutine<ITB_O_0310R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0311R> Request0311(ITB_O_0311 request)
        {
            return await RequestRoutine<ITB_O_0311R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0312R> Request0312(ITB_O_0312 request)
        {
            return await RequestRoutine<ITB_O_0312R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0313R> Request0313(ITB_O_0313 request)
        {
            return await RequestRoutine<ITB_O_0313R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0314R> Request0314(ITB_O_0314 request)
        {
            return await RequestRoutine<ITB_O_0314R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0315R> Request0315(ITB_O_0315 request)
        {
            return await RequestRoutine<ITB_O_0315R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0316R> Request0316(ITB_O_0316 request)
        {
            return await RequestRoutine<ITB_O_0316R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0401R> Request0401()
        {
            var request = new ITB_O_0401();
            return await RequestRoutine<ITB_O_0401R>(request).ConfigureAwait(false);
        }
        /// <summary>
        /// Latitude and longitude are sent as strings; no numeric formatting or culture conversion
        /// happens here.
        /// </summary>
        public async Task<ITB_O_0402R> Request0402(string typeid, string latitude, string longitude, string begStnName, string endStnName)
        {
            var request = new ITB_O_0402()
            {
                latitude = latitude,
                longitude = longitude,
                begStnName = begStnName,
                endStnName = endStnName,
                typeId = typeid
            };
            return await RequestRoutine<ITB_O_0402R>(request).ConfigureAwait(false);
        }

        public async Task<ITB_O_0403R> Request0403(ITB_O_0403 request)
        {
            return await RequestRoutine<ITB_O_0403R>(request).ConfigureAwait(false);
        }

        public async Task<ITB_O_0404R> Request0404()
        {
            return await RequestRoutine<ITB_O_0404R>(new ITB_O_0404()).ConfigureAwait(false);
        }

        public async Task<ITB_O_0405R> Request0405(ITB_O_0405 request)
        {
            return await RequestRoutine<ITB_O_0405R>(request).ConfigureAwait(false);
        }

        public async Task<ITB_O_0406R> Request0406()
        {
            var request = new ITB_O_0406
            {
                deviceOs = Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS ? "1" : "2"
            };
            var iTB_O_0406R = await RequestRoutine<ITB_O_0406R>(request).ConfigureAwait(false);
            // Stored regardless of result, so a forged error reply also overwrites DataCentre's
            // value with whatever the error response holds.
            DataCentre.Instance.review = iTB_O_0406R.review;
            return iTB_O_0406R;
        }

        public async Task<ITB_O_0407R> Request0407()
        {
            return await RequestRoutine<ITB_O_0407R>(new ITB_O_0407()).ConfigureAwait(false);
        }

        public async Task<ITB_O_0408R> Request0408()
        {
            return await RequestRoutine<ITB_O_0408R>(new ITB_O_0408()).ConfigureAwait(false);
        }

        public async Task<ITB_O_0409R> Request0409(ITB_O_0409 request)
        {
            return await RequestRoutine<ITB_O_0409R>(request).ConfigureAwait(false);
        }

        public async Task<ITB_O_0410R> Request0410()
        {
            return await RequestRoutine<ITB_O_0410R>(new ITB_O_0410()).ConfigureAwait(false);
        }
        public async Task<ITB_O_0411R> Request0411(ITB_O_0411 request)
        {
            return await RequestRoutine<ITB_O_0411R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0412R> Request0412(ITB_O_0412 request)
        {
            return await RequestRoutine<ITB_O_0412R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0501R> Request0501()
        {
            var request = new ITB_O_0501();
            return await RequestRoutine<ITB_O_0501R>(request).ConfigureAwait(false);
        }
        /// <summary>
        /// Unlike Request0117, this keeps the hour and minute of both DateTimes, so the range is
        /// exact to the minute. status defaults to empty and is sent as tktStatus.
        /// </summary>
        public async Task<ITB_O_0502R> Request0502(DateTime searchTimeS, DateTime searchTimeE, string status = "")
        {
            return await Request0502(searchTimeS.ToString("yyyy-MM-dd HH:mm"), searchTimeE.ToString("yyyy-MM-dd HH:mm"), status);
        }
        public async Task<ITB_O_0502R> Request0502(string searchTimeS, string searchTimeE, string status = "")
        {
            var request = new ITB_O_0502()
            {
                searchTimeS = searchTimeS,
                searchTimeE = searchTimeE,
                tktStatus = status
            };
            return await RequestRoutine<ITB_O_0502R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0503R> Request0503(string compId, string saleRecNo, string tktNo, string type)
        {
            var request = new ITB_O_0503
            {
                compId = compId,
                saleRecNo = saleRecNo,
                tktNo = tktNo,
                type = type
            };
            return await RequestRoutine<ITB_O_0503R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0504R> Request0504(string compId, string saleRecNo, string tktNo)
        {
            var request = new ITB_O_0504
            {
                compId = compId,
                saleRecNo = saleRecNo,
                tktNo = tktNo,
            };
            return await RequestRoutine<ITB_O_0504R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0505R> Request0505(ITB_O_0505 request)
        {
            return await RequestRoutine<ITB_O_0505R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0506R> Request0506(string shareTktCode, string type = "1")
        {
            var request = new ITB_O_0506
            {
                shareTktCode = shareTktCode,
                type = type
            };
            var response = await RequestRoutine<ITB_O_0506R>(request).ConfigureAwait(false);
            // Copies type and shareTktCode back onto the reply so the caller sees which code and
            // type it belongs to. This also happens on a forged error reply.
            response.type = type;
            response.shareTktCode = shareTktCode;
            return response;
        }

        public async Task<ITB_O_0507R> Request0507(ITB_O_0507 request)
        {
            return await RequestRoutine<ITB_O_0507R>(request).ConfigureAwait(false);
        }

        public async Task<ITB_O_0508R> Request0508(ITB_O_0508 request)
        {
            var message = await RequestRoutine<ITB_O_0508R>(request).ConfigureAwait(false);
            try
            {
                var kk = message.result == "0";
            }
            catch (Exception)
            {
            }
            return message;
        }

        public async Task<ITB_O_0509R> Request0509(ITB_O_0509 request)
        {
            return await RequestRoutine<ITB_O_0509R>(request).ConfigureAwait(false);
        }

        public async Task<ITB_O_0510R> Request0510(ITB_O_0510 request)
        {
            return await RequestRoutine<ITB_O_0510R>(request).ConfigureAwait(false);
        }

        public async Task<ITB_O_0511R> Request0511(ITB_O_0511 request)
        {
            return await RequestRoutine<ITB_O_0511R>(request).ConfigureAwait(false);
        }

        public async Task<ITB_O_0512R> Request0512(ITB_O_0512 request)
        {
            return await RequestRoutine<ITB_O_0512R>(request).ConfigureAwait(false);
        }

        /// <summary>
        /// Whole-day expansion as in Request0117; pageIndex passes through as a string.
        /// </summary>
        public async Task<ITB_O_0602R> Request0602(string pageIndex, DateTime searchTimeS, DateTime searchTimeE)
        {
            return await Request0602(pageIndex, searchTimeS.ToString("yyyy-MM-dd 00:00"), searchTimeE.ToString("yyyy-MM-dd 23:59"));
        }
        public async Task<ITB_O_0602R> Request0602(string pageIndex, string searchTimeS, string searchTimeE)
        {
            var request = new ITB_O_0602
            {
                pageIndex = pageIndex,
                searchTimeS = searchTimeS,
                searchTimeE = searchTimeE
            };
            return await RequestRoutine<ITB_O_0602R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0603R> Request0603(string compId, string saleRecNo)
        {
            var request = new ITB_O_0603
            {
                compId = compId,
                saleRecNo = saleRecNo
            };
            return await RequestRoutine<ITB_O_0603R>(request).ConfigureAwait(false);
        }

        public async Task<ITB_O_0604R> Request0604(ITB_O_0604 request)
        {
            var response = await RequestRoutine<ITB_O_0604R>(request).ConfigureAwait(false);
            if (response != null)
            {
                // Attaches the request's saleRecNo to the reply. The null check skips this when no
                // response object came back.
                response.SaleRecNo = request.saleRecNo;
            }
            return response;
        }

        /// <summary>
        /// Whole-day expansion plus int-to-string page conversion, as in the Request0126
        /// convenience overload.
        /// </summary>
        public async Task<ITB_O_0605R> Request0605(DateTime searchTimeS, DateTime searchTimeE, int pageIndex = 1)
        {
            return await Request0605(searchTimeS.ToString("yyyy-MM-dd 00:00"), searchTimeE.ToString("yyyy-MM-dd 23:59"), pageIndex.ToString());
        }
        public async Task<ITB_O_0605R> Request0605(string searchTimeS, string searchTimeE, string pageIndex)
        {
            var request = new ITB_O_0605
            {
                searchTimeS = searchTimeS,
                searchTimeE = searchTimeE,
                pageIndex = pageIndex
            };
            return await RequestRoutine<ITB_O_0605R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0701R> Request0701()
        {
            var request = new ITB_O_0701();
            return await RequestRoutine<ITB_O_0701R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0702R> Request0702()
        {
            var request = new ITB_O_0702();
            return await RequestRoutine<ITB_O_0702R>(request).ConfigureAwait(false);
        }
        /// <summary>
        /// The card token is copied into the request unchanged; Request0704 adds cardStatus
        /// alongside it.
        /// </summary>
        public async Task<ITB_O_0703R> Request0703(string cardToken)
        {
            var request = new ITB_O_0703
            {
                cardToken = cardToken
            };
            return await RequestRoutine<ITB_O_0703R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0704R> Request0704(string cardToken, string cardStatus)
        {
            var request = new ITB_O_0704
            {
                cardToken = cardToken,
                cardStatus = cardStatus
            };
            return await RequestRoutine<ITB_O_0704R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0801R> Request0801()
        {
            var request = new ITB_O_0801();
            return await RequestRoutine<ITB_O_0801R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0802R> Request0802(string categoryId)
        {
            var request = new ITB_O_0802()
            {
                categoryId = categoryId,
            };
            return await RequestRoutine<ITB_O_0802R>(request).ConfigureAwait(false);
        }
        /// <summary>
        /// Category and page are sent as the caller's strings; no paging arithmetic is done here.
        /// </summary>
        public async Task<ITB_O_0803R> Request0803(string categoryId, string page)
        {
            var request = new ITB_O_0803()
            {
                categoryId = categoryId,
                page = page,
            };
            return await RequestRoutine<ITB_O_0803R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0804R> Request0804(string id)
        {
            var request = new ITB_O_0804()
            {
                id = id,
            };
            return await RequestRoutine<ITB_O_0804R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0805R> Request0805()
        {
            // The member token is read from LoginInfo when the request is built, so LoginInfo must
            // be set beforehand or this throws outside RequestRoutine.
            var request = new ITB_O_0805()
            {
                memberToken = DataCentre.Instance.LoginInfo.MemberToken
            };
            var message = await RequestRoutine<ITB_O_0805R>(request).ConfigureAwait(false);
            // Iterates companyList, so the reply must carry it. Each detail entry is stamped with
            // its parent company's id.
            foreach (var comp in message.companyList)
            {
                // All is used only to visit every element: the lambda always returns true, so All
                // never stops early.
                comp.detail.All(def => { def.CompID = comp.id; return true; });
            }
            return message;
        }
        public async Task<ITB_O_0806R> Request0806(string compId, string productId, string detailId, string type, string qty, string pickupTime, string returnTime)
        {
            var request = new ITB_O_0806()
            {
                memberToken = DataCentre.Instance.LoginInfo.MemberToken,
                productId = productId,
                compId = compId,
                detailId = detailId,
                type = type,
                qty = qty,
                pickupTime = pickupTime,
                returnTime = returnTime
            };
            return await Request0806(request);
        }
        public async Task<ITB_O_0806R> Request0806(ITB_O_0806 request)
        {
            return await RequestRoutine<ITB_O_0806R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0807R> Request0807(string shopCartId)
        {
            var request = new ITB_O_0807()
            {
                shopCartId = shopCartId
            };
            return await RequestRoutine<ITB_O_0807R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0808R> Request0808(ITB_O_0808 request)
        {
            var message = await RequestRoutine<ITB_O_0808R>(request).ConfigureAwait(false);
            if (message.result == "0")
            {

            }
            return message;
        }
        public async Task<ITB_O_0809R> Request0809(ITB_O_0809 request)
        {
            return await RequestRoutine<ITB_O_0809R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0810R> Request0810(ITB_O_0810 request)
        {
            return await RequestRoutine<ITB_O_0810R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0811R> Request0811(int pageCount)
        {
            var request = new ITB_O_0811()
            {
                page = pageCount.ToString()
            };
            var response = await RequestRoutine<ITB_O_0811R>(request).ConfigureAwait(false);
            // Keeps the requested page number on the reply as an int, while the request sent it as
            // a string.
            response.CurrentPage = pageCount;
            return response;
        }
        public async Task<ITB_O_0812R> Request0812(ITB_O_0812 request)
        {
            return await RequestRoutine<ITB_O_0812R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0813R> Request0813(ITB_O_0813 request)
        {
            return await RequestRoutine<ITB_O_0813R>(request).ConfigureAwait(false);
        }
        public async Task<ITB_O_0814R> Request0814(ITB_O_0814 request)
        {
            var response = await RequestRoutine<ITB_O_0814R>(request).ConfigureAwait(false);
            // Iterates response.list, so a reply without a list throws here.
            foreach (var item in response.list)
            {
                // Sets display fields from pay_category: "1" shows price with no point, "2" shows
                // reward_price together with reward_point, and "3" shows promo_price. Each of
                // these cases sets its own title text.
                switch (item.pay_category)
                {
                    case "1":
                        item.ViewPrice = item.price.ToString();
                        item.ViewPoint = "";
                        item.ViewPriceTitle = "售價";
                        break;
                    case "2":
                        item.ViewPrice = item.reward_price.ToString();
                        item.ViewPoint = item.reward_point.ToString();
                        item.ViewPriceTitle = "加價購";
                        break;
                    case "3":
                        item.ViewPrice = item.promo_price.ToString();
                        item.ViewPoint = "";
                        item.ViewPriceTitle = "優惠價";
                        break;
                    // Any other category, including null, gets an empty price and point with the
                    // same title as case "1".
                    default:
                        item.ViewPrice = "";
                        item.ViewPoint = "";
                        item.ViewPriceTitle = "售價";
                        break;
                }
            }
            return response;
        }
        /// <summary>
        /// Pass-through like Request0101: no fields are filled and the reply is returned without
        /// post-processing.
        /// </summary>
        public async Task<ITB_O_0815R> Request0815(ITB_O_0815 request)
        {
            return await RequestRoutine<ITB_O_0815R>(request).ConfigureAwait(false);
        }
        /// <summary>
        /// Last pass-through; it relies on RequestRoutine for encryption, cookies and forged error
        /// replies like the rest.
        /// </summary>
        public async Task<ITB_O_0816R> Request0816(ITB_O_0816 request)
        {
            return await RequestRoutine<ITB_O_0816R>(request).ConfigureAwait(false);
        }
    }
}
