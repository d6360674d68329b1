// Stand-in for the TorlaZa backend server behind ApiCentre: POST {base}dataTrans.do with the app's AES envelope, and GET pages on the same domain, on 127.0.0.1.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Utility.Toolbox;

namespace TorlaZaApi
{
    public sealed class ApiServer : IDisposable
    {
        const string SessionCookie = "TZSESSION";
        const int EncryptMagic = 16;

        WebApplication _app;
        Backend _backend;

        /// <summary>http://127.0.0.1:{port}/TorlaZaApi/ once started.</summary>
        public string BaseUrl { get; private set; }

        /// <summary>Starts serving on 127.0.0.1 (port 0: any free port) with fresh state from seed.json; returns the base URL.</summary>
        public string Start(int port = 0)
        {
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = new[] { "--hostBuilder:reloadConfigOnChange=false" }, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.Services.AddSingleton<IHostLifetime, HostedLifetime>();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            _app = builder.Build();
            _app.MapPost("/TorlaZaApi/dataTrans.do", DataTrans);
            _app.MapGet("/TorlaZaApi/{**path}", Page);
            _app.StartAsync().GetAwaiter().GetResult();
            BaseUrl = _app.Urls.First().TrimEnd('/') + "/TorlaZaApi/";
            using (var seed = new StreamReader(typeof(ApiServer).Assembly.GetManifestResourceStream("TorlaZaApi.seed.json")))
                _backend = new Backend(seed.ReadToEnd(), BaseUrl);
            return BaseUrl;
        }

        public void Stop()
        {
            _app?.StopAsync().GetAwaiter().GetResult();
            (_app as IDisposable)?.Dispose();
            _app = null;
        }

        public void Dispose() => Stop();

        /// <summary>For tests: the payment provider confirms a ticket sale or shop sale. False when there is no unpaid sale of that number.</summary>
        public bool MarkPaid(string saleRecNo)
        {
            lock (_backend)
                return _backend.MarkPaid(saleRecNo);
        }

        /// <summary>For tests: the stores ship a paid shop sale's orders (status 2, with a tracking number). False when none was waiting.</summary>
        public bool Ship(string saleRecNo)
        {
            lock (_backend)
                return _backend.Ship(saleRecNo);
        }

        /// <summary>For tests: the last SMS verification code sent to the phone (also printed on the console), or null.</summary>
        public string LastSmsCode(string phone)
        {
            lock (_backend)
                return _backend.LastSmsCode(phone);
        }

        /// <summary>For tests: the push token a device registered (0109) for the member with this phone, or for a guest when phone is null; null when none did.</summary>
        public string PushToken(string phone)
        {
            lock (_backend)
                return _backend.PushToken(phone);
        }

        static (string Prefix, string Postfix) Key(string txid)
        {
            string hash = Cryption.ComputeSHA256Hash(txid);
            return (hash.Substring(0, EncryptMagic), hash.Substring(hash.Length - EncryptMagic, EncryptMagic));
        }

        async Task DataTrans(HttpContext context)
        {
            Req request;
            (string Prefix, string Postfix) key;
            try
            {
                var shell = JObject.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync());
                string txid = (string)shell["txid"];
                key = Key(txid);
                request = new Req(txid, JObject.Parse(Cryption.DecryptAESFromBase64((string)shell["data"], key.Prefix, key.Postfix)));
            }
            catch (Exception)
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }
            object response;
            lock (_backend)
                response = _backend.Handle(request, context.Request.Cookies[SessionCookie]);
            if (request.Member != null)
                context.Response.Cookies.Append(SessionCookie, request.Member.Token);
            string json = JsonConvert.SerializeObject(response, WireContract.Settings);
            context.Response.ContentType = "application/json;charset=UTF-8";
            await context.Response.WriteAsync(JsonConvert.SerializeObject(new { response_data = Cryption.EncryptAESToBase64(json, key.Prefix, key.Postfix) }));
        }

        async Task Page(HttpContext context, string path)
        {
            string html;
            lock (_backend)
                html = _backend.PageHtml(path ?? "", name => context.Request.Query[name].FirstOrDefault());
            if (html == null)
            {
                context.Response.StatusCode = StatusCodes.Status404NotFound;
                return;
            }
            context.Response.ContentType = "text/html;charset=utf-8";
            await context.Response.WriteAsync(html);
        }

        /// <summary>Runs inside a host program: leaves Ctrl+C and SIGTERM to it.</summary>
        sealed class HostedLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
            public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        }
    }
}
