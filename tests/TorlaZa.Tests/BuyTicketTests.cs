/*
 * Runs the ticket purchase flow end to end against the test API server through AppSession. The
 * flow goes from the hub, the station and date search and the results filters, through ticket
 * kinds and seats and coin discounts, to payment by card, LINE Pay or the jko link. It also covers
 * member details and invoices. Search and Book drive the screens by tap numbers and labels. Each
 * xUnit test gets its own instance, so the constructor and Dispose clear DataCentre's stored
 * search before and after every test. Some tests change the server's state by reflection through
 * AppSession.Backend to reach cases no request can set up.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PRISALIN.Support;
using TorlaZa.Models;
using Xunit;

namespace TorlaZa.Tests
{
    [Collection("App")]
    public class BuyTicketTests : IDisposable
    {
        // A search leaves its condition in DataCentre for the next login, which would follow it.
        public BuyTicketTests() => DataCentre.Instance.TicketSearchCondition = null;

        /// <summary>
        /// DataCentre is a static singleton, so the search condition is cleared here even when the
        /// test fails.
        /// </summary>
        public void Dispose() => DataCentre.Instance.TicketSearchCondition = null;

        /// <summary>
        /// Computed once when the type is first used, in the "yyyy-MM-dd" form that the "pick"
        /// command takes.
        /// </summary>
        static readonly string Tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");


        /// <summary>From home through the ticket hub to the search page, stations picked area then station.</summary>
        static string Search(AppSession app, string from = "臺北市 臺北轉運站", string to = "臺中市 臺中轉運站", string time = "19:30")
        {
            // Tap 3 on the hub opens the search page Page_2_1_2's search form (Page_2_1_1), as the
            // hub test checks.
            app.Tap("交通票券");
            app.Run("tap 3");
            app.Run("tap 1");
            // Each space-separated word answers one picker in turn: the area first, then the
            // station in it.
            foreach (var answer in from.Split(' '))
                app.Run("answer " + answer);
            app.Run("tap 4");
            foreach (var answer in to.Split(' '))
                app.Run("answer " + answer);
            // The date picker takes tomorrow; "~" opens the time picker, and its answer, 19:30 by
            // default, is the earliest departure time listed.
            app.Run($"pick {app.Number("DatePicker")} {Tomorrow}");
            app.Tap("~");
            return app.Run("answer " + time);
        }

        /// <summary>Picks the first departure, full tickets and seats, and confirms the order.</summary>
        static string Book(AppSession app, params string[] seats) => Book(app, seats.Length, seats);

        /// <summary>
        /// The number of tickets and the number of seats can differ; a test passes 2 tickets and 1
        /// seat to leave a seat unchosen.
        /// </summary>
        static string Book(AppSession app, int tickets, params string[] seats)
        {
            // Tap 1 picks the first departure in the results.
            app.Run("tap 1");
            for (var i = 0; i < tickets; i++)
            {
                // Each increment of the ticket at tap 3 waits 600 ms first; the 優待票 test taps 5
                // for the other kind.
                app.Run("wait 600");
                app.Run("tap 3");
            }
            app.Tap("確認");
            foreach (var seat in seats)
                app.Tap($"SeatViewObj \"{seat}\"");
            return app.Tap("確認");
        }

        [Fact]
        public void HubShowsServicesAndProductsAndOpensTheSearch()
        {
            using var app = new AppSession();
            app.Guest();
            var hub = app.Tap("交通票券");
            Assert.StartsWith("== Page_2_0_0", hub);
            Assert.Contains("國道客運", hub);
            Assert.Contains("太陽餅禮盒", hub);
            Assert.Contains("Image banner_menu_1.png", hub);
            Assert.StartsWith("== Page_2_1_1", app.Run("tap 3"));
        }

        [Fact]
        public void StationsPickedOnTheMapGoBackToTheSearch()
        {
            // The location is read when the app starts, so it is set before the session and
            // cleared in the finally for later tests.
            Environment.SetEnvironmentVariable("TORLAZA_LOCATION", "24.99,121.31");
            try
            {
                using var app = new AppSession();
                app.Guest();
                app.Tap("交通票券");
                app.Run("tap 3");
                app.Tap("地圖找站");
                // After 5500 ms the map has filled the departure station nearest to 24.99,121.31.
                Assert.Contains("Entry \"桃園市桃園轉運站\"", app.Run("wait 5500"));
                app.Run("tap 4");
                var near = app.Tap("確認");
                // The list near the departure includes 新竹轉運站 but not 臺北轉運站.
                Assert.Contains("新竹轉運站(", near);
                Assert.DoesNotContain("臺北轉運站(", near);
                Assert.Contains("Entry \"新竹市新竹轉運站\"", app.Tap("新竹轉運站("));
                var search = app.Tap("確認");
                Assert.StartsWith("== Page_2_1_1", search);
                Assert.Contains("桃園轉運站", search);
                Assert.Contains("新竹轉運站", search);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TORLAZA_LOCATION", null);
            }
        }

        [Fact]
        public void SearchOffersEveryOperatorListsTheDeparturesAfterTheTimeAndRefusesEmptyStations()
        {
            using var app = new AppSession();
            app.Guest();
            app.Tap("客運購票");
            Assert.Contains("北辰客運", app.Tap("所有業者"));
            app.Tap("Label \"確認\"");
            // Searching with no stations is refused with a message; back dismisses it before the
            // real search.
            Assert.Contains("請輸入出發地與目的地", app.Tap("搜尋"));
            app.Run("back");
            Search(app);
            var list = app.Tap("搜尋");
            Assert.StartsWith("== Page_2_1_2", list);
            // At 260元 each, two 北辰客運 departures leave after 19:30: the 20:00 and the 22:00.
            Assert.Equal(2, Regex.Matches(list, "北辰客運 \\| 260元").Count);
            Assert.Contains("| 20:00 |", list);
            Assert.Contains("| 22:00 |", list);
        }

        [Fact]
        public void AnAmenityNoDepartureHasFindsNothing()
        {
            using var app = new AppSession();
            app.SignIn();
            Search(app);
            // Turning this amenity off in the filter leaves no departure that matches.
            app.Tap("icon_bus_toilet_off");
            var none = app.Tap("搜尋");
            Assert.StartsWith("== Page_2_1_2", none);
            Assert.Contains("查無任何班次", none);
        }

        [Fact]
        public void TheResultsFilterDropsAnOperatorAndItsDepartures()
        {
            using var app = new AppSession();
            app.SignIn();
            Search(app);
            app.Tap("搜尋");
            // Tap 5 on the results opens the operator filter; unticking 北辰客運 removes every listed
            // departure.
            app.Run("tap 5");
            app.Tap("北辰客運\"");
            var none = app.Tap("Label \"確認\"");
            Assert.Contains("查無任何班次", none);
            Assert.DoesNotContain("北辰客運", none);
        }

        [Fact]
        public void SeatsHeldForAKindAndCountGoToTheOrderWithCoins()
        {
            using var app = new AppSession();
            app.SignIn();
            Search(app);
            app.Tap("搜尋");
            var order = Book(app, "4", "5");
            Assert.StartsWith("== Page_2_1_5", order);
            // Two full tickets at 260 make 520; the 104 coin cut brings the total to 520 - 104 =
            // 416.
            Assert.Contains("520元 (全票x2)", order);
            Assert.Contains("4、5", order);
            Assert.Contains("總金額 416 元", app.Tap("使用轉運幣折抵票價104元"));
            Assert.StartsWith("== Page_2_6_1", app.Tap("前往付款"));
        }

        [Fact]
        public void CoinsCoverAPickedKindThoughNotAnUnpickedDearerOne()
        {
            using var app = new AppSession();
            app.SignIn();
            // 40 coins: less than a full ticket's cut (52), more than a half ticket's (26).
            var demo = ((System.Collections.IList)app.Backend("_members"))[0];
            // Reflection sets the first member's first points entry to 40, the balance this test
            // needs.
            var gift = ((System.Collections.IList)demo.GetType().GetField("Points").GetValue(demo))[0];
            gift.GetType().GetField("Points").SetValue(gift, 40);
            Search(app);
            app.Tap("搜尋");
            app.Run("tap 1");
            for (var i = 0; i < 2; i++)
            {
                app.Run("wait 600");
                // Tap 5 adds the 優待票 kind twice: 2 × 130 = 260.
                app.Run("tap 5");
            }
            app.Tap("確認");
            app.Tap("SeatViewObj \"4\"");
            app.Tap("SeatViewObj \"5\"");
            var order = app.Tap("確認");
            Assert.Contains("260元 (優待票x2)", order);
            // The expected cut is 26, one half-ticket's share that fits in 40 coins; the full
            // ticket's 52 would not.
            Assert.Contains("使用轉運幣折抵票價26元", order);
        }

        [Fact]
        public void SeatsHeldForTheMemberComeChosenOnesNotForSaleCannotBeAndALostSessionAsksToSignIn()
        {
            using var app = new AppSession();
            app.SignIn();
            Search(app);
            app.Tap("搜尋");
            var api = ApiCentre.Instance;
            // The test searches the same trip itself, with stations written as area&station and
            // the time as 19.5 hours, which is 19:30.
            var trip = api.Request0303(new ITB_O_0303_ViewData { begStnName = "臺北市&臺北轉運站", endStnName = "臺中市&臺中轉運站", timeDT = DateTime.Today.AddDays(1).AddHours(19.5) }).Result.list[0];
            // Holding one seat through ApiCentre uses the same signed-in session as the app.
            api.Request0310(trip.compId, trip.schNo, trip.begStnId, trip.endStnId, trip.schTime, new List<ITB_O_0310_Tick> { new ITB_O_0310_Tick { tktKindId = "1", num = "1" } }, trip.carType).Wait();
            var seats = Book(app, 2, "1");
            // With 2 tickets and only seat "1" tapped, one seat is still unchosen.
            Assert.Contains("您還有 1 個空位未選擇", seats);
            Assert.Contains("您還有 0 個空位未選擇", app.Tap("SeatViewObj \"4\""));
            // Tapping seat 4 a second time releases it, so the count goes back to 1.
            Assert.Contains("您還有 1 個空位未選擇", app.Tap("SeatViewObj \"4\""));
            Assert.Contains("您還有 0 個空位未選擇", app.Tap("SeatViewObj \"5\""));
            // Overwriting the stored token makes the next request fail as a session lost to
            // another login.
            DataCentre.Instance.LoginInfo.MemberToken = "expired";
            Assert.Contains("您的帳號已被重複登入", app.Tap("確認"));
        }

        [Fact]
        public void ADepartureThatStopsSellingSendsTheBuyerBackToTheSearch()
        {
            using var app = new AppSession();
            app.SignIn();
            Search(app);
            app.Tap("搜尋");
            app.Run("tap 1");
            app.Run("wait 600");
            app.Run("tap 3");
            // The stand-in stops selling every departure, as a closing time passing would.
            var settings = app.Backend("_set");
            // closeMinutes is raised after the ticket is chosen, so the stop only shows when the
            // seat request is confirmed.
            settings.GetType().GetField("closeMinutes").SetValue(settings, 100000);
            Assert.Contains("此班次已停止售票", app.Tap("確認"));
            Assert.StartsWith("== Page_2_1_1", app.Run("answer 確認"));
        }

        [Fact]
        public void CardPaymentGoesThroughTheOtpPageToAnUnpaidResultThatTurnsPaidWhenMarked()
        {
            using var app = new AppSession();
            app.SignIn();
            Search(app);
            app.Tap("搜尋");
            Book(app, "7");
            app.Tap("前往付款");
            Assert.Contains("您尚未綁定信用卡", app.Run("tap 3"));
            // The regex captures the WebView's base address and its m value; the "web" command
            // then loads the card result page directly.
            var bind = Regex.Match(app.Tap("btn_small_plus"), @"WebView (\S+)/Card/Index\?m=(\w+)").Groups;
            app.Run($"web {bind[1]}/Card/Result?m={bind[2]}&no=4111111111111111&name=visa");
            app.Run("tap 1");
            Assert.Contains("**** 1111", app.Screen);
            app.Run("tap 1");
            var otp = Regex.Match(app.Tap("確認付款"), @"WebView (\S+)/otp\.do\?saleRecNo=(\w+)").Groups;
            // Loading the OTP success page ends the WebView, and the result page then waits for
            // the sale to be paid.
            app.Run($"web {otp[1]}/otp/Success?saleRecNo={otp[2]}");
            var pending = app.Run("wait 3500");
            Assert.StartsWith("== Page_2_7_1", pending);
            Assert.Contains("付款確認中", pending);
            Assert.Contains("7 共1張", pending);
            // MarkPaid flips the sale on the server, and the next 3500 ms wait shows the paid
            // result page.
            Assert.True(app.Api.MarkPaid(otp[2].Value));
            var paid = app.Run("wait 3500");
            Assert.Contains("恭喜您訂票成功", paid);
            Assert.Contains("獲得轉運幣 26 點", paid);
            Assert.Contains("Image banner_result_1.png", paid);
            Assert.Contains("太陽餅禮盒", paid);
            var ticket = app.Tap("查看車票");
            Assert.StartsWith("== Page_6_1_3", ticket);
            // The ticket number is the sale's number followed by "01".
            Assert.Contains(otp[2].Value + "01", ticket);
        }

        [Fact]
        public void LinePayAndJkoPayLeaveTheSaleUnpaid()
        {
            using var app = new AppSession();
            app.SignIn();
            Search(app);
            app.Tap("搜尋");
            Book(app, "10");
            app.Tap("前往付款");
            // Tap 2 opens the LINE Pay request, with payType=4 in its query; the sale number is
            // taken from there.
            var sale = Regex.Match(app.Run("tap 2"), @"saleRecNo=(\w+)&payType=4").Groups[1].Value;
            app.Run("tap 1");
            Assert.Contains("正在使用 LINE Pay 付款中", app.Screen);
            app.Tap("改用其他付款方式");
            app.Run("wait 2000");
            // The fourth option's request carries payType=3 for the same sale.
            Assert.Contains($"saleRecNo={sale}&payType=3", app.Run("tap 4"));
            // The jko link for the sale lands on the result page, which still waits for payment.
            var result = app.Run($"link tbswdt://jko/1/{sale}");
            Assert.StartsWith("== Page_2_7_1", result);
            Assert.Contains("付款確認中", result);
        }

        [Fact]
        public void ANewMemberFillsInContactDetailsBeforeBooking()
        {
            using var app = new AppSession();
            app.Register("0933444555");
            Search(app);
            app.Tap("搜尋");
            var ask = app.Run("tap 1");
            Assert.Contains("您需要完成填寫會員資料才能繼續訂購車票", ask);
            var form = app.Tap("填寫會員資料");
            Assert.StartsWith("== Page_2_0_2", form);
            // The form checks its fields one at a time; each error alert is cleared with 確認 before
            // the next field is filled.
            Assert.Contains("尚未輸入姓名", app.Tap("確認"));
            app.Run("answer 確認");
            app.Type("姓名", "林大同");
            app.Run("tap 3");
            app.Run("answer 男");
            app.Run("tap 4");
            app.Run("answer 1990-05-01");
            app.Type("證件號碼", "A123456789");
            // The 縣市 and 區域 placeholders are not a city and district.
            Assert.Contains("尚未選擇縣市", app.Tap("確認"));
            app.Run("answer 確認");
            app.Tap("縣市");
            app.Run("answer 臺北市");
            // The district answer holds a postal code and a name, as the picker lists it.
            app.Run("answer 100 中正區");
            app.Type("地址", "忠孝西路一段1號");
            Assert.StartsWith("== Page_2_1_2", app.Tap("確認"));
            // Saving the form updates the member's stored name, and the same departure now opens
            // Page_2_1_3.
            Assert.Equal("林大同", DataCentre.Instance.LoginInfo.Name);
            Assert.StartsWith("== Page_2_1_3", app.Run("tap 1"));
        }

        [Fact]
        public void InvoiceNeedsAnAddressForTheMemberCarrierOrADonation()
        {
            using var app = new AppSession();
            app.SignIn();
            Search(app, "臺北市 市府轉運站", "臺中市 臺中轉運站", "06:00");
            app.Tap("搜尋");
            var order = Book(app, "13");
            // The total of 310 includes the 10 元 handling fee shown for this departure.
            Assert.Contains("購票手續費 10 元", order);
            Assert.Contains("總金額 310 元", order);
            Assert.StartsWith("== Page_2_5_1", app.Tap("開立發票"));
            // An invoice kept on the member carrier needs a full address; choosing a donation lets
            // confirm go on to payment.
            Assert.Contains("請輸入完整的地址內容", app.Tap("確認"));
            app.Tap("發票捐贈");
            app.Tap("財團法人創世社會福利基金會");
            Assert.StartsWith("== Page_2_6_1", app.Tap("確認"));
        }
    }
}
