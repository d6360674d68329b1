using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.OS;
using PRISALIN.Support;
using TorlaZa.Models;
using TorlaZa.ViewModels;
using TorlaZaApi;
using Xamarin.Forms;
using Xunit;

namespace TorlaZa.Tests
{
    [Collection("App")]
    public class MyTicketTests
    {
        /// <summary>Signs the demo member in through the login page.</summary>

        /// <summary>Buys full-fare tickets through the requests the buying pages send, then marks the sale paid.</summary>
        static string Buy(AppSession app, int count = 1, int days = 2, bool paid = true)
        {
            var api = ApiCentre.Instance;
            var trip = api.Request0303(new ITB_O_0303_ViewData { begStnName = "臺北市&臺北轉運站", endStnName = "臺中市&臺中轉運站", timeDT = DateTime.Today.AddDays(days) }).Result.list.First(t => t.assignSeat);
            var held = api.Request0310(trip.compId, trip.schNo, trip.begStnId, trip.endStnId, trip.schTime, new List<ITB_O_0310_Tick> { new ITB_O_0310_Tick { tktKindId = "1", num = count.ToString() } }, trip.carType).Result;
            var order = new ITB_O_0307 { compId = trip.compId, schTime = trip.schTime, schNo = trip.schNo, begStnId = trip.begStnId, endStnId = trip.endStnId, payType = "3", redeem = "0" };
            order.tktList = held.list.Select(s => new ITB_O_0307_RequestTktList { tktKindId = s.tktKindId, seatNo = s.seatNo }).ToList();
            var sale = api.Request0307(order).Result;
            Assert.True(!paid || app.Api.MarkPaid(sale.saleRecNo), sale.result + sale.message);
            return sale.saleRecNo;
        }

        /// <summary>Moves a sale to another start of its route, as time passing would.</summary>
        static void Depart(AppSession app, string saleRecNo, DateTime start)
        {
            const BindingFlags any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            var backend = typeof(ApiServer).GetField("_backend", any).GetValue(app.Api);
            var sales = (System.Collections.IEnumerable)backend.GetType().GetField("_sales", any).GetValue(backend);
            var sale = sales.Cast<object>().First(s => (string)s.GetType().GetField("SaleRecNo").GetValue(s) == saleRecNo);
            var trip = sale.GetType().GetField("Trip").GetValue(sale);
            var route = trip.GetType().GetField("Route").GetValue(trip);
            sale.GetType().GetField("Trip").SetValue(sale, Activator.CreateInstance(trip.GetType(), route, start));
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

        [Fact]
        public void MyTicketsListTheBoughtTicketsWithTheirDeparture()
        {
            using var app = new AppSession();
            app.SignIn();
            Buy(app, 2);
            var ticket = Open(app, "Page_6_1_2").Split('\n').First(l => l.Contains("北辰客運"));
            Assert.Contains("06:00出發", ticket);
            Assert.Contains(DateTime.Today.AddDays(2).ToString("yyyy/MM/dd"), ticket);
            Assert.Contains("| 2、3 |", ticket);
            Assert.Contains("520元 (全票x2)", ticket);
        }

        [Fact]
        public void AnUnpaidTicketStaysBlockedUntilItsPaymentArrives()
        {
            using var app = new AppSession();
            app.SignIn();
            var sale = Buy(app, paid: false);
            Assert.Contains("付款尚未成功", Open(app, "Page_6_1_2"));
            Assert.Contains("尚未收到付款確認，請稍後再試", app.Tap("確認付款狀態"));
            app.Run("answer 確認");
            app.Api.MarkPaid(sale);
            Assert.DoesNotContain("付款尚未成功", Open(app, "Page_6_1_2"));
            Assert.StartsWith("== Page_6_1_3", app.Tap("北辰客運"));
        }

        [Fact]
        public void ATicketShowsItsQrCodeAndSeatMap()
        {
            using var app = new AppSession();
            app.SignIn();
            var sale = Buy(app);
            Open(app, "Page_6_1_2");
            Assert.Contains($"Barcode QR_CODE \"TZ|{sale}01|", app.Tap("北辰客運"));
            Assert.StartsWith("== Page_6_1_4", app.Tap("座位表"));
            Assert.Contains("SeatViewObj \"27\"", app.Screen);
            // The member's seat is the one marked on the map.
            var map = (Page_6_1_4_ViewModel)((NavigationPage)Application.Current.MainPage).CurrentPage.BindingContext;
            var seats = map.SeatsColumn_1.Concat(map.SeatsColumn_2).Concat(map.SeatsColumn_3).Concat(map.SeatsColumn_4).Concat(map.SeatsColumn_5);
            Assert.Equal(new[] { "2" }, seats.Where(s => s.IsSelected).Select(s => s.seatNo));
        }

        [Fact]
        public void SharingGivesAPickupCodeAndTakingBackEndsIt()
        {
            using var app = new AppSession();
            app.SignIn();
            Buy(app);
            Open(app, "Page_6_1_2");
            app.Tap("北辰客運");
            var code = Regex.Match(app.Tap("分享"), @"領票代碼：(\d{8})").Groups[1].Value;
            Assert.Contains("分票中", app.Screen);
            app.Run("wait 3100");
            Assert.Contains("是否確認收回車票", app.Tap("收回"));
            Assert.StartsWith("== Page_6_1_2", app.Run("answer 確認"));
            // The code no longer picks the ticket up.
            app.Tap("領取分票");
            app.Type("輸入領票代號", code);
            Assert.Contains("領票代碼無效或已被領取", app.Tap("確認"));
        }

        [Fact]
        public void BoardingOpensAnHourBeforeDeparture()
        {
            using var app = new AppSession();
            app.SignIn();
            Buy(app);
            var soon = Buy(app, 1, 3);
            Depart(app, soon, DateTime.Now.AddMinutes(20));
            Open(app, "Page_6_1_2");
            app.Tap("北辰客運");
            app.Tap("自助登車");
            Assert.Contains("驗票成功，座位 2", app.Tap("確認"));
            Assert.StartsWith("== Page_6_1_2", app.Tap("繼續"));
            app.Tap("北辰客運");
            app.Tap("自助登車");
            Assert.Contains("發車前60分鐘起開放驗票", app.Tap("確認"));
        }

        [Fact]
        public void RefundWithAnInvoiceDonationReturnsTheTicket()
        {
            using var app = new AppSession();
            app.SignIn();
            Buy(app, 2);
            Open(app, "Page_6_1_2");
            app.Tap("北辰客運");
            Assert.Contains("退票將收取手續費 26 元，退款金額 234 元", app.Tap("退票"));
            Assert.Contains("退費總金額 234 元", app.Run("answer 確認"));
            app.Tap("確認退票");
            app.Tap("發票捐贈");
            app.Tap("創世");
            Assert.Contains("退票成功", app.Tap("確認"));
            Assert.Contains("| 3 | Image icon_bus_money | 260元 (全票x1)", app.Tap("確認"));
        }

        [Fact]
        public void HistoryListsUsedTicketsWithTheirBoardingCertificate()
        {
            using var app = new AppSession();
            app.SignIn();
            var sale = Buy(app);
            Depart(app, sale, DateTime.Now.AddMinutes(20));
            Open(app, "Page_6_1_2");
            app.Tap("北辰客運");
            app.Tap("自助登車");
            app.Tap("確認");
            app.Tap("繼續");
            app.Tap("歷史紀錄");
            Assert.Contains(sale, app.Run($"pick {app.Number("DatePicker")} {DateTime.Today.AddDays(1):yyyy-MM-dd}"));
            Assert.Contains("已使用", app.Tap("北辰客運"));
            Assert.Contains($"certificate.do?tktNo={sale}01&type=boarding", app.Tap("寄送搭乘證明"));
        }

        [Fact]
        public void AnExpiredTicketIsRefundedFromTheHistory()
        {
            // The demo member's ticket bought before the start, on a departure two days ago.
            using var app = new AppSession();
            app.SignIn();
            Open(app, "Page_6_4_2");
            Assert.Contains("過期", app.Tap("東海客運"));
            Assert.Contains("Barcode QR_CODE \"TZ|T", app.Tap("過期處理"));
            Assert.Contains("退費總金額 205 元", app.Tap("退票"));
            app.Tap("確認退票");
            app.Tap("發票捐贈");
            app.Tap("創世");
            Assert.Contains("退票成功", app.Tap("確認"));
            app.Tap("確認");
            Open(app, "Page_6_4_2");
            Assert.Contains("已退票", app.Tap("東海客運"));
        }

        [Fact]
        public void ASharedTicketIsPickedUpFromItsLink()
        {
            using var app = new AppSession();
            app.SignIn();
            var screen = app.Run("link tbswdt://ticket/" + SharedByAnother(app));
            Assert.StartsWith("== Page_6_5_1", screen);
            Assert.Contains("2 號位", screen);
            Assert.DoesNotContain("icon_bus_toilet_on", screen);
            Assert.Contains("領票成功", app.Tap("確認車票"));
            Assert.Contains("| 2 | Image icon_bus_money | 260元 (全票x1)", app.Run("back"));
        }

        [Fact]
        public void AWrongPickupCodeIsRefused()
        {
            using var app = new AppSession();
            app.SignIn();
            Open(app, "Page_6_5_1");
            app.Type("輸入領票代號", "12345678");
            Assert.Contains("領票代碼無效或已被領取", app.Tap("確認"));
            Assert.DoesNotContain("確認車票", app.Screen);
        }
    }
}
