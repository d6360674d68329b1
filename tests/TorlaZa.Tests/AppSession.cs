using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Host;
using Android.OS;
using PRISALIN.Support;
using Prism.Navigation;
using TorlaZa.Droid;
using TorlaZa.Models;
using TorlaZa.ViewModels;
using TorlaZaApi;
using Xamarin.Forms;
using Xunit;

namespace TorlaZa.Tests
{
    // Xamarin.Forms state is static: the tests that run the app run one after another.
    [CollectionDefinition("App", DisableParallelization = true)]
    public class AppCollection { }

    /// <summary>
    /// The app started as the host starts it (MainActivity through the launcher), against its own API
    /// stand-in on a loopback port and its own data folder, driven with the host's commands.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        readonly string home = Path.Combine(Path.GetTempPath(), "torlaza-test-" + Guid.NewGuid().ToString("N"));
        Launcher launcher;

        public ApiServer Api { get; } = new ApiServer();

        public string Screen { get; private set; }

        public AppSession(params string[] args) : this(null, args) { }

        // prepare runs after the data folder and the API exist, before the app starts.
        public AppSession(Action<AppSession> prepare, params string[] args)
        {
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("TORLAZA_HOME", home);
            Environment.SetEnvironmentVariable("TORLAZA_API", Api.Start());
            prepare?.Invoke(this);
            launcher = new Launcher(() => new MainActivity());
            Screen = launcher.Start(args, TextWriter.Null);
        }

        /// <summary>Quits and launches again on the same data folder and API stand-in.</summary>
        public string Restart(params string[] args)
        {
            launcher.Dispose();
            launcher = new Launcher(() => new MainActivity());
            return Screen = launcher.Start(args, TextWriter.Null);
        }

        public string Run(string command) => Screen = launcher.Run(command);

        /// <summary>The number the screen gives the first actionable line holding text.</summary>
        public int Number(string text)
        {
            var line = Screen.Split('\n').FirstOrDefault(l => l.Contains(text) && Regex.IsMatch(l, @"^\s*\[\d+\]"));
            Assert.True(line != null, $"no actionable \"{text}\" on\n{Screen}");
            return int.Parse(Regex.Match(line, @"\[(\d+)\]").Groups[1].Value);
        }

        public string Tap(string text) => Run("tap " + Number(text));

        public string Type(string text, string value) => Run($"type {Number(text)} {value}");

        /// <summary>Past the first launch's slides and the login landing, to home as a guest.</summary>
        public string Guest()
        {
            Tap("略過");
            return Tap("下次再登入");
        }

        /// <summary>Past the first launch's slides, signed in by phone as the stand-in's demo member.</summary>
        public string SignIn()
        {
            Tap("略過");
            return Login();
        }

        /// <summary>From the login landing, signed in by phone as the stand-in's demo member.</summary>
        public string Login()
        {
            Tap("會員登入");
            Type("請輸入行動電話", "0912345678");
            Type("請輸入密碼", "Abc12345");
            return Tap("登入");
        }

        /// <summary>Past the first launch's slides, a new member registered and verified by the SMS code.</summary>
        public string Register(string phone)
        {
            Tap("略過");
            Tap("註冊");
            Type("請輸入行動電話", phone);
            Type("請輸入8~12碼", "Abc12345");
            Type("確認密碼", "Abc12345");
            Type("請輸入Email", "new@example.com");
            Tap("從哪得知");
            Run("answer 其他");
            Tap("with \"註冊\"");
            Type("請輸入簡訊認證碼", Api.LastSmsCode(phone));
            Tap("驗證");
            return Tap("確認");
        }

        /// <summary>
        /// Opens a page by its registered name through the navigation of the page on top, as the app's own routes do;
        /// for delay ms after the navigation no frame is drawn, so its requests answer before it appears.
        /// </summary>
        public string Open(string uri, NavigationParameters parameters = null, int delay = 0)
        {
            var navigation = Application.Current.MainPage.Navigation.NavigationStack.Select(p => (p.BindingContext as Page_Base_ViewModel)?.NavigationService).Last(n => n != null);
            INavigationResult result = null;
            Looper.MainLooper.Invoke(async () =>
            {
                result = await navigation.NavigateAsync(uri, parameters ?? new NavigationParameters());
                await Task.Delay(delay);
            }).Wait();
            Assert.True(result.Success, uri + ": " + result.Exception);
            return Run("screen");
        }

        /// <summary>
        /// Tickets of one kind on the first departure from 臺北 days ahead, bought with the requests the buying pages send
        /// as the signed-in member and, when paid, confirmed by the payment provider; the sale's number.
        /// </summary>
        public string Buy(int count = 1, int days = 1, string kind = "1", string to = "臺中轉運站", bool paid = true)
        {
            ITB_O_0307R sale = null;
            Looper.MainLooper.Invoke(async () =>
            {
                var api = ApiCentre.Instance;
                var trip = (await api.Request0303(new ITB_O_0303_ViewData { begStnName = "臺北轉運站", endStnName = to, timeDT = DateTime.Today.AddDays(days) })).list[0];
                var held = await api.Request0310(trip.compId, trip.schNo, trip.begStnId, trip.endStnId, trip.schTime, new List<ITB_O_0310_Tick> { new ITB_O_0310_Tick { tktKindId = kind, num = count.ToString() } }, trip.carType);
                sale = await api.Request0307(new ITB_O_0307
                {
                    compId = trip.compId, schTime = trip.schTime, schNo = trip.schNo, begStnId = trip.begStnId, endStnId = trip.endStnId, payType = "3", redeem = "0",
                    tktList = held.list.Select(s => new ITB_O_0307_RequestTktList { tktKindId = kind, seatNo = s.seatNo }).ToList()
                });
            }).Wait();
            Assert.True(sale.result == "0" && (!paid || Api.MarkPaid(sale.saleRecNo)), sale.result + sale.message);
            return sale.saleRecNo;
        }

        /// <summary>A field of the API stand-in's state, for a test that sets up what no request can.</summary>
        public object Backend(string field)
        {
            const BindingFlags any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            var backend = typeof(ApiServer).GetField("_backend", any).GetValue(Api);
            return backend.GetType().GetField(field, any).GetValue(backend);
        }

        public void Dispose()
        {
            launcher.Dispose();
            Api.Stop();
            try { Directory.Delete(home, true); } catch (IOException) { }
        }
    }
}
