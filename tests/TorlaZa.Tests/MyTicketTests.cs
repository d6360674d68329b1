using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.OS;
using PRISALIN.Support;
using TorlaZa.Models;
using TorlaZa.ViewModels;
using Xamarin.Forms;
using System.Reflection;
using TorlaZaApi;
using Xunit;

namespace TorlaZa.Tests
{
    [Collection("App")]
    public class MyTicketTests
    {
        /// <summary>Signs the demo member in through the login page.</summary>
        static void SignIn(AppSession app, string phone = "0912345678", string pwd = "Abc12345")
        {
            app.Tap("略過");
            app.Tap("會員登入");
            app.Type("請輸入行動電話", phone);
            app.Type("請輸入密碼", pwd);
            app.Tap("登入");
        }

        /// <summary>Buys full-fare tickets through the requests the buying pages send, then marks the sale paid.</summary>
        static string Buy(AppSession app, int count = 1, int days = 2)
        {
            var api = ApiCentre.Instance;
            var trip = api.Request0303(new ITB_O_0303_ViewData { begStnName = "臺北市&臺北轉運站", endStnName = "臺中市&臺中轉運站", timeDT = DateTime.Today.AddDays(days) }).Result.list.First(t => t.assignSeat);
            var held = api.Request0310(trip.compId, trip.schNo, trip.begStnId, trip.endStnId, trip.schTime, new List<ITB_O_0310_Tick> { new ITB_O_0310_Tick { tktKindId = "1", num = count.ToString() } }, trip.carType).Result;
            var order = new ITB_O_0307 { compId = trip.compId, schTime = trip.schTime, schNo = trip.schNo, begStnId = trip.begStnId, endStnId = trip.endStnId, payType = "3", redeem = "0" };
            order.tktList = held.list.Select(s => new ITB_O_0307_RequestTktList { tktKindId = s.tktKindId, seatNo = s.seatNo }).ToList();
            var sale = api.Request0307(order).Result;
            Assert.True(app.Api.MarkPaid(sale.saleRecNo), sale.result + sale.message);
            return sale.saleRecNo;
        }

        /// <summary>Moves a sale's departure to a day ago, as time passing would.</summary>
        static void Depart(AppSession app, string saleRecNo)
        {
            const BindingFlags any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            var backend = typeof(ApiServer).GetField("_backend", any).GetValue(app.Api);
            var sales = (System.Collections.IEnumerable)backend.GetType().GetField("_sales", any).GetValue(backend);
            var sale = sales.Cast<object>().First(s => (string)s.GetType().GetField("SaleRecNo").GetValue(s) == saleRecNo);
            var trip = sale.GetType().GetField("Trip").GetValue(sale);
            var route = trip.GetType().GetField("Route").GetValue(trip);
            sale.GetType().GetField("Trip").SetValue(sale, Activator.CreateInstance(trip.GetType(), route, DateTime.Today.AddDays(-1).AddHours(8)));
        }

        /// <summary>Another member buys a ticket and shares it: the pickup code.</summary>
        static string SharedByAnother(AppSession app)
        {
            var login = DataCentre.Instance.LoginInfo;
            var token = login.MemberToken;
            login.MemberToken = ApiCentre.Instance.Request0101(new ITB_O_0101 { phone = "0922333444", pwd = "Abc12345", pwdCk = "Abc12345" }).Result.memberToken;
            var sale = Buy(app);
            var code = ApiCentre.Instance.Request0504("C01", sale, sale + "01").Result.shareTktCode;
            login.MemberToken = token;
            return code;
        }

        /// <summary>Opens a page the way the app's own routes do, by its registered name under home.</summary>
        static string Open(AppSession app, string page)
        {
            var navigation = ((Page_Base_ViewModel)((NavigationPage)Application.Current.MainPage).CurrentPage.BindingContext).NavigationService;
            Looper.MainLooper.Invoke(async () => await navigation.NavigateAsync("/NavigationPage/Page_1_1_1/" + page)).Wait();
            return app.Run("screen");
        }

        static string Expired(AppSession app) { Depart(app, Buy(app, 1, 3)); return ""; }

        [Fact]
        public void Scratch()
        {
            var err = new StreamWriter("/tmp/ferr.txt") { AutoFlush = true };
            Console.SetError(err);
            using var app = new AppSession();
            SignIn(app);
            Buy(app, 2);
            var log = new List<string> { app.Screen };
            foreach (var c in File.ReadAllLines("/tmp/fcmds.txt"))
                log.Add(c.StartsWith("T ") ? app.Tap(c.Substring(2)) : c.StartsWith("N ") ? Open(app, c.Substring(2)) : c == "B0" ? Buy(app, 1, 0) : c == "X" ? Expired(app) : c == "S" ? app.Run("link tbswdt://ticket/" + SharedByAnother(app)) : app.Run(c));
            File.WriteAllText("/tmp/fscreens.txt", string.Join("\n", log));
        }
    }
}
