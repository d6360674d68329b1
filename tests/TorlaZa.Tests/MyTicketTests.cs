/*
 * Drives the app's ticket screens end to end through an AppSession: each test signs in, buys
 * tickets through the backend, opens pages by navigation path, taps labelled controls and matches
 * the text dump each step returns. Two helpers reach past the interface. Depart rewrites a sale's
 * departure inside the backend by reflection, so rules tied to the clock can be reached.
 * SharedByAnother briefly swaps in a second member's token to produce a pickup code. The QR,
 * sharing and certificate checks all use a ticket number made of the sale number followed by "01".
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using PRISALIN.Support;
using TorlaZa.Models;
using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace TorlaZa.Tests
{
    /// <summary>
    /// The xUnit collection keeps these tests from running in parallel with other "App" tests,
    /// which share the running application.
    /// </summary>
    [Collection("App")]
    public class MyTicketTests
    {
        /// <summary>
        /// Pages are opened on top of the home page, so Back returns there.
        /// </summary>
        const string Home = "/NavigationPage/Page_1_1_1/";

        /// <summary>Moves a sale to another start of its route, as time passing would.</summary>
        static void Depart(AppSession app, string saleRecNo, DateTime start)
        {
            // The backend keeps sales in a non-generic enumerable whose element type is only
            // reached by reflection, so each field is read by name.
            var sales = (System.Collections.IEnumerable)app.Backend("_sales");
            // First throws if no sale carries this number.
            var sale = sales.Cast<object>().First(s => (string)s.GetType().GetField("SaleRecNo").GetValue(s) == saleRecNo);
            var trip = sale.GetType().GetField("Trip").GetValue(sale);
            var route = trip.GetType().GetField("Route").GetValue(trip);
            // A new Trip is built from the old route and the new start, which needs the Trip type
            // to have a constructor taking those two values in that order.
            sale.GetType().GetField("Trip").SetValue(sale, Activator.CreateInstance(trip.GetType(), route, start));
        }

        /// <summary>Another member buys a ticket and shares it: the pickup code.</summary>
        static string SharedByAnother(AppSession app)
        {
            var login = DataCentre.Instance.LoginInfo;
            var token = login.MemberToken;
            // Signs in as a second member and uses that member's token for the purchase and the
            // share.
            login.MemberToken = ApiCentre.Instance.Request0101(new ITB_O_0101 { phone = "0922333444", pwd = "Abc12345", pwdCk = "Abc12345" }).Result.memberToken;
            var sale = app.Buy();
            // The ticket shared is the sale's first ticket, sale + "01".
            var code = ApiCentre.Instance.Request0504("C01", sale, sale + "01").Result.shareTktCode;
            // The original member's token is put back so the rest of the test acts as the
            // signed-in member again.
            login.MemberToken = token;
            return code;
        }

        [Fact]
        public void MyTicketsListTheMembersTicketsWithTheirDeparture()
        {
            // The demo member's booking bought before the start: two full tickets in 4 days at 14:00.
            using var app = new AppSession();
            app.SignIn();
            // The asserts below all check the one line of the list that holds the operator's
            // ticket.
            var ticket = app.Open(Home + "Page_6_1_2").Split('\n').First(l => l.Contains("北辰客運"));
            Assert.Contains("14:00出發", ticket);
            Assert.Contains(DateTime.Today.AddDays(4).ToString("yyyy/MM/dd"), ticket);
            Assert.Contains("| 9、10 |", ticket);
            Assert.Contains("520元 (全票x2)", ticket);
        }

        [Fact]
        public void AnUnpaidTicketStaysBlockedUntilItsPaymentArrives()
        {
            using var app = new AppSession();
            app.SignIn();
            var sale = app.Buy(paid: false);
            // The list flags the unpaid ticket, and the payment check refuses it until the backend
            // records the payment.
            Assert.Contains("付款尚未成功", app.Open(Home + "Page_6_1_2"));
            Assert.Contains("尚未收到付款確認，請稍後再試", app.Tap("確認付款狀態"));
            app.Run("answer 確認");
            // Once MarkPaid has run, the same list no longer shows the flag and the ticket opens
            // its detail page.
            app.Api.MarkPaid(sale);
            Assert.DoesNotContain("付款尚未成功", app.Open(Home + "Page_6_1_2"));
            Assert.StartsWith("== Page_6_1_3", app.Tap("北辰客運"));
        }

        [Fact]
        public void ATicketShowsItsQrCodeAndSeatMap()
        {
            using var app = new AppSession();
            app.SignIn();
            var sale = app.Buy();
            app.Open(Home + "Page_6_1_2");
            // The QR payload starts with a prefix and the first ticket number, sale + "01".
            Assert.Contains($"Barcode QR_CODE \"TZ|{sale}01|", app.Tap("北辰客運"));
            Assert.StartsWith("== Page_6_1_4", app.Tap("座位表"));
            Assert.Contains("SeatViewObj \"27\"", app.Screen);
            // The member's seat is the one marked on the map.
            var map = (Page_6_1_4_ViewModel)((NavigationPage)Application.Current.MainPage).CurrentPage.BindingContext;
            var seats = map.SeatsColumn_1.Concat(map.SeatsColumn_2).Concat(map.SeatsColumn_3).Concat(map.SeatsColumn_4).Concat(map.SeatsColumn_5);
            // Across all five seat columns, exactly one seat is selected, and it is seat "2".
            Assert.Equal(new[] { "2" }, seats.Where(s => s.IsSelected).Select(s => s.seatNo));
        }

        [Fact]
        public void SharingGivesAPickupCodeAndTakingBackEndsIt()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Buy();
            app.Open(Home + "Page_6_1_2");
            app.Tap("北辰客運");
            // The pickup code is the eight digits after the label in the share result; an empty
            // string would mean no match.
            var code = Regex.Match(app.Tap("分享"), @"領票代碼：(\d{8})").Groups[1].Value;
            Assert.Contains("分票中", app.Screen);
            app.Run("wait 3100");
            // The ticket shows as being shared until it is taken back, which asks for confirmation
            // and then returns to the list.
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
            app.Buy();
            // The second ticket is moved to 20 minutes from now, inside the 60-minute boarding
            // window; the first keeps its purchase-time departure.
            var soon = app.Buy(days: 2);
            Depart(app, soon, DateTime.Now.AddMinutes(20));
            app.Open(Home + "Page_6_1_2");
            app.Tap("北辰客運");
            app.Tap("自助登車");
            // The asserts expect the first tap on the row to reach the ticket inside the window
            // and board it at seat 2.
            Assert.Contains("驗票成功，座位 2", app.Tap("確認"));
            Assert.StartsWith("== Page_6_1_2", app.Tap("繼續"));
            app.Tap("北辰客運");
            app.Tap("自助登車");
            // After boarding, the same row leads to the remaining ticket, which is still outside
            // the window.
            Assert.Contains("發車前60分鐘起開放驗票", app.Tap("確認"));
        }

        [Fact]
        public void RefundWithAnInvoiceDonationReturnsTheTicket()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Buy(2);
            app.Open(Home + "Page_6_1_2");
            app.Tap("北辰客運");
            // The refund of 234 is the 260 fare less the 26 fee.
            Assert.Contains("退票將收取手續費 26 元，退款金額 234 元", app.Tap("退票"));
            Assert.Contains("退費總金額 234 元", app.Run("answer 確認"));
            app.Tap("確認退票");
            app.Tap("發票捐贈");
            app.Tap("創世");
            Assert.Contains("退票成功", app.Tap("確認"));
            // The list afterwards shows a row with one full ticket at 260.
            Assert.Contains("| 3 | Image icon_bus_money | 260元 (全票x1)", app.Tap("確認"));
        }

        [Fact]
        public void HistoryListsUsedTicketsWithTheirBoardingCertificate()
        {
            using var app = new AppSession();
            app.SignIn();
            var sale = app.Buy();
            Depart(app, sale, DateTime.Now.AddMinutes(20));
            app.Open(Home + "Page_6_1_2");
            app.Tap("北辰客運");
            app.Tap("自助登車");
            app.Tap("確認");
            app.Tap("繼續");
            app.Tap("歷史紀錄");
            // The history is filtered by a date picker set two days ahead, and the filtered list
            // must contain the sale.
            Assert.Contains(sale, app.Run($"pick {app.Number("DatePicker")} {DateTime.Today.AddDays(2):yyyy-MM-dd}"));
            Assert.Contains("已使用", app.Tap("北辰客運"));
            // The boarding certificate link carries the ticket number, sale + "01".
            Assert.Contains($"certificate.do?tktNo={sale}01&type=boarding", app.Tap("寄送搭乘證明"));
        }

        [Fact]
        public void AnExpiredTicketIsRefundedFromTheHistory()
        {
            // The demo member's ticket bought before the start, on a departure two days ago.
            using var app = new AppSession();
            app.SignIn();
            app.Open(Home + "Page_6_4_2");
            // The history row for the demo member's past departure is marked expired, and expiry
            // handling shows its QR code.
            Assert.Contains("過期", app.Tap("東海客運"));
            Assert.Contains("Barcode QR_CODE \"TZ|T", app.Tap("過期處理"));
            Assert.Contains("退費總金額 205 元", app.Tap("退票"));
            app.Tap("確認退票");
            app.Tap("發票捐贈");
            app.Tap("創世");
            Assert.Contains("退票成功", app.Tap("確認"));
            app.Tap("確認");
            app.Open(Home + "Page_6_4_2");
            // After the refund, the same history row reads as refunded.
            Assert.Contains("已退票", app.Tap("東海客運"));
        }

        [Fact]
        public void ASharedTicketIsPickedUpFromItsLink()
        {
            using var app = new AppSession();
            app.SignIn();
            // Opening the app link with the pickup code lands on the pickup page for seat 2.
            var screen = app.Run("link tbswdt://ticket/" + SharedByAnother(app));
            Assert.StartsWith("== Page_6_5_1", screen);
            Assert.Contains("2 號位", screen);
            Assert.DoesNotContain("icon_bus_toilet_on", screen);
            Assert.Contains("領票成功", app.Tap("確認車票"));
            // Going back, the list shows the picked-up ticket as row 2.
            Assert.Contains("| 2 | Image icon_bus_money | 260元 (全票x1)", app.Run("back"));
        }
    }
}
