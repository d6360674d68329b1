using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.OS;
using PRISALIN.Support;
using TorlaZa.Models;
using Xunit;

namespace TorlaZa.Tests
{
    [Collection("App")]
    public class ExchangeTests : IDisposable
    {
        // The exchange search is kept in the app's memory, where a later sign-in would pick it up.
        public void Dispose() => DataCentre.Instance.TicketSearchCondition = null;

        // The member's usable tickets as the stand-in lists them: "saleRecNo status kind seat" each.
        static List<string> Tickets()
        {
            ITB_O_0501R tickets = null;
            Looper.MainLooper.Invoke(async () => tickets = await ApiCentre.Instance.Request0501()).Wait();
            return tickets.list.SelectMany(s => s.tktDtlList.Select(t => $"{s.saleRecNo} {t.tktStatus} {t.TktKindName} {t.seatNo}")).ToList();
        }

        // From the ticket's page, the exchange search for tomorrow from 05:00, to the departure at 08:00.
        static void SearchEight(AppSession app)
        {
            app.Tap("北辰客運");
            Assert.StartsWith("== Page_2_2_1", app.Tap("改票"));
            app.Run($"pick {app.Number("DatePicker")} {DateTime.Today.AddDays(1):yyyy-MM-dd}");
            app.Run($"pick {app.Number("TimePicker")} 05:00");
            Assert.StartsWith("== Page_2_2_2", app.Tap("搜尋"));
            Assert.StartsWith("== Page_2_2_3", app.Tap("| 08:00 |"));
        }

        [Fact]
        public void ExchangingForADearerTicketLeavesTheDifferenceUnpaidUntilPaid()
        {
            // A paid reduced ticket on tomorrow's first 臺北 -> 臺中 departure; the app started again, on home.
            using var app = new AppSession();
            app.SignIn();
            app.Buy(kind: "2");
            app.Restart();
            var old = Tickets()[0];
            SearchEight(app);
            app.Run("wait 600");
            app.Tap("btn_small_plus");
            Assert.StartsWith("== Page_2_2_4", app.Tap("確認"));
            app.Tap("SeatViewObj \"5\"");
            Assert.Contains("總金額 260 元", app.Tap("確認"));
            Assert.StartsWith("== Page_2_6_1", app.Tap("確認"));
            Assert.Contains("LINE Pay\n[2] Button", app.Screen);
            var sale = Regex.Match(app.Run("tap 2"), @"pay\.do\?saleRecNo=(T\d+)").Groups[1].Value;

            // Billing leaves the new sale unpaid and the old ticket valid; once paid, the old ticket is gone.
            Assert.Equal(new[] { old, $"{sale} C 全票 5" }, Tickets().Take(2));
            Assert.True(app.Api.MarkPaid(sale));
            Assert.Contains("恭喜您換票成功", app.Run($"link tbswdt://lnp/1/{sale}/130/tx1"));
            Assert.Equal($"{sale} N 全票 5", Tickets()[0]);

            // An exchanged ticket is not exchanged again.
            app.Restart();
            Assert.DoesNotContain("改票", app.Tap("北辰客運"));
        }

        [Fact]
        public void ExchangingForACheaperTicketCompletesWithoutPayment()
        {
            // The demo member's ticket bought before the start: 南星客運 市府 -> 臺中, full fare with its fee 310.
            using var app = new AppSession();
            app.SignIn();
            app.Tap("南星客運");
            app.Tap("改票");
            app.Run($"pick {app.Number("DatePicker")} {DateTime.Today.AddDays(5):yyyy-MM-dd}");
            app.Run($"pick {app.Number("TimePicker")} 05:00");
            app.Tap("搜尋");
            app.Tap("| 07:00 |");
            app.Run("wait 600");
            app.Run("tap " + Regex.Matches(app.Screen, @"\[(\d+)\] Image btn_small_plus")[1].Groups[1].Value);
            app.Tap("確認");
            app.Tap("SeatViewObj \"5\"");
            Assert.Contains("總金額 160 元", app.Tap("確認"));
            app.Tap("確認");
            var sale = Regex.Match(app.Run("tap 2"), @"pay\.do\?saleRecNo=(T\d+)").Groups[1].Value;

            // Nothing is left to pay: the new ticket is valid at once and the old one is gone.
            Assert.Contains($"{sale} N 優待票 5", Tickets());
            Assert.DoesNotContain(Tickets(), t => t.EndsWith(" 全票 7"));
            Assert.Contains("恭喜您換票成功", app.Run($"link tbswdt://lnp/1/{sale}/0/tx1"));
        }

        [Fact]
        public void TheExchangeStopsWithoutAKindASeatOrAStation()
        {
            // The demo member's ticket bought before the start: 北辰客運 臺北 -> 臺中.
            using var app = new AppSession();
            app.SignIn();
            SearchEight(app);
            Assert.Contains("-- Toast \"請設定車票種類與張數\"", app.Tap("確認"));
            app.Run("wait 600");
            app.Tap("btn_small_plus");
            app.Tap("確認");
            Assert.Contains("-- Toast \"您尚有 1 個座位未選擇\"", app.Tap("確認"));

            app.Run("back");
            app.Run("back");
            Assert.StartsWith("== Page_2_2_1", app.Run("back"));
            app.Tap("✕");
            Assert.Contains("-- Toast \"請輸入出發地與目的地\"", app.Tap("搜尋"));
            Assert.StartsWith("== Page_2_2_1", app.Screen);
        }
    }
}
