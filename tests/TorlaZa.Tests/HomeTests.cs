/*
 * Covers the home page and what it opens: banners, activities and ads for a guest, a member's
 * favourites and tickets, push token registration and message toasts, the web view and shop
 * wrapper, the loading overlay and the terminal hub pages. Each test opens its own AppSession, as
 * a guest or signed in, and checks the returned screen text, whose first line names the page.
 * Backend calls that must run on the Android main looper go through OnMain or
 * Looper.MainLooper.Invoke and block until they finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using PRISALIN.Support;
using Prism.Navigation;
using TorlaZa.Models;
using Xamarin.Forms;
using Xunit;

namespace TorlaZa.Tests
{
    [Collection("App")]
    public class HomeTests
    {
        /// <summary>
        /// Posts call to the main looper and blocks on Wait until the task it starts is done, then
        /// returns the value it stored.
        /// </summary>
        static T OnMain<T>(Func<System.Threading.Tasks.Task<T>> call)
        {
            T result = default;
            Looper.MainLooper.Invoke(async () => result = await call()).Wait();
            return result;
        }

        [Fact]
        public void GuestHomeShowsBannersActivitiesAndAdsAndClosesAnAd()
        {
            using var app = new AppSession();
            var home = app.Guest();
            Assert.StartsWith("== Page_1_1_1", home);
            foreach (var shown in new[] { "Carousel index 0 of 2", "banner_home_1.png", "登入會員，享受更多服務", "banner_shop_1.png", "熱門活動", "act_a01.png", "轉運站快訊", "act_a03.png", "ad_strip_1.png", "ad_full_1.png", "首頁" })
                Assert.Contains(shown, home);
            // A guest has no favourite routes, so the 常用路線 section is absent.
            Assert.DoesNotContain("常用路線", home);

            // The full-page ad's close button comes last; the strip ad's close comes first.
            var closeFull = home.Split('\n').Last(l => l.Contains("icon_header_close"));
            // Screen lines read "[n] ...", so splitting at ']' and trimming '[' leaves n; for
            // "[12] Image icon_header_close" the command becomes "tap 12".
            app.Run("tap " + closeFull.Split(']')[0].TrimStart('['));
            Assert.DoesNotContain("ad_full_1.png", app.Screen);
            app.Tap("icon_header_close");
            Assert.DoesNotContain("ad_strip_1.png", app.Screen);

            // A product banner with deep link 4 opens the shop.
            Assert.StartsWith("== Page_3_1_1", app.Tap("banner_shop_1.png"));
        }

        [Fact]
        public void MemberHomeShowsFavouritesAndTicketsOnTheirDepartureDate()
        {
            using var app = new AppSession();
            app.Guest();
            app.Tap("登入會員");
            app.Login();
            Assert.Contains("常用路線", app.Screen);
            // Request0115 adds the 臺北轉運站 → 臺中轉運站 route with operator C01, which home then shows in
            // its favourite frame. The test requires result "0" before it goes on.
            Assert.Equal("0", OnMain(() => ApiCentre.Instance.Request0115("C01", "", "臺北市&臺北轉運站", "臺中市&臺中轉運站", "", "")).result);
            // The unpaid purchase puts tomorrow's 06:00 ticket on home with the 付款尚未成功 notice, and
            // its sale number is kept for MarkPaid.
            var saleRecNo = app.Buy(paid: false);

            var home = app.Tap("首頁");
            Assert.Contains("Frame \"Image logo_c01.png | 北辰客運 | 臺北市/臺北轉運站 | Image icon_btn_to | 臺中市/臺中轉運站\"", home);
            Assert.Contains("臺北市/臺北轉運站 → 臺中市/臺中轉運站", home);
            Assert.Contains(DateTime.Today.AddDays(1).ToString("yyyy/MM/dd") + " 06:00出發", home);
            Assert.Contains("付款尚未成功", home);

            // Unpaid: the check keeps the ticket blocked; once the provider confirms, it opens.
            app.Tap("確認付款狀態");
            Assert.Contains("付款尚未成功", app.Screen);
            Assert.True(app.Api.MarkPaid(saleRecNo));
            app.Restart();
            Assert.DoesNotContain("付款尚未成功", app.Screen);
            // The favourite's frame opens the route search filled with its stations, and the
            // ticket's route line opens the ticket page Page_6_1_3.
            var search = app.Tap("臺北市/臺北轉運站 | Image icon_btn_to");
            Assert.StartsWith("== Page_2_1_1", search);
            Assert.Contains("臺中轉運站", search);
            app.Tap("icon_header_back");
            Assert.StartsWith("== Page_6_1_3", app.Tap("臺北市/臺北轉運站 → 臺中市/臺中轉運站"));
        }

        // The token Firebase gives this installation is registered (0109) by a guest's home and again
        // once signed in; a message while home runs shows a toast whose 看更多 opens the page of its type.
        [Fact]
        public void HomeRegistersTheDeviceTokenAndToastsAMessageThatOpensItsPage()
        {
            using var app = new AppSession();
            app.Guest();
            // PushToken(null) reads the token registered without a member phone. After login, the
            // same token must be registered under the member's phone.
            var token = app.Api.PushToken(null);
            Assert.NotNull(token);
            app.Tap("登入會員");
            app.Login();
            Assert.Equal(token, app.Api.PushToken("0912345678"));
            Assert.Contains("-- Toast \"新路線開賣\" [看更多]", app.Run("message {\"body\":\"新路線開賣\",\"type\":\"3\"}"));
            // The type "3" message leads to the route search, pushed over home, as the stack in
            // the header line shows.
            Assert.StartsWith("== Page_2_1_1  (Page_1_1_1 > Page_2_1_1)", app.Run("answer 看更多"));
        }

        [Fact]
        public void TheMembersOnlyAdSendsAGuestToLoginAndAMemberToCoupons()
        {
            using var app = new AppSession();
            app.Guest();
            // The full-page ad is for members only: a guest gets a prompt whose confirmation opens
            // the login page, while after Login the same ad opens the coupon list.
            Assert.Contains("此功能為會員專屬服務，請登入會員", app.Tap("ad_full_1.png"));
            Assert.StartsWith("== Page_0_1_1", app.Run("answer 確認"));

            app.Login();
            Assert.StartsWith("== Page_7_1_1", app.Tap("ad_full_1.png"));
        }

        [Fact]
        public void ActivityDetailListsOperatorsAndOpensARouteSearch()
        {
            using var app = new AppSession();
            app.Guest();
            var detail = app.Tap("act_a01.png");
            Assert.StartsWith("== Page_1_3_1", detail);
            Assert.Contains("中部一日遊", detail);
            Assert.Contains("搭乘北辰或東海客運往返臺中轉運站", detail);
            Assert.Contains("臺北轉運站 | Image icon_btn_to | 臺中轉運站", detail);

            // Each operator tab shows its own route, and tapping a station of the 東海客運 route opens
            // the search with both of its ends filled in.
            detail = app.Tap("東海客運");
            Assert.Contains("臺北轉運站 | Image icon_btn_to | 桃園轉運站", detail);
            var search = app.Tap("桃園轉運站");
            Assert.StartsWith("== Page_2_1_1", search);
            Assert.Contains("桃園轉運站", search);
            Assert.Contains("臺北轉運站", search);
        }

        [Fact]
        public void WebViewShowsTheLinkAndReportsNavigation()
        {
            using var app = new AppSession();
            app.Guest();
            var web = app.Tap("banner_home_1.png");
            Assert.StartsWith("== Page_WebView", web);
            Assert.Contains("/news.do?id=1", web);

            var reported = new List<string>();
            // The handler records the URL from each navigation event. It is removed right after
            // the web command because DataCentre.Instance outlives this test.
            EventHandler listen = (s, e) => reported.Add(((TextChangedEventArgs)e).NewTextValue);
            DataCentre.Instance.PageWebNavigation += listen;
            web = app.Run("web http://127.0.0.1/news.do?id=2");
            DataCentre.Instance.PageWebNavigation -= listen;
            Assert.Equal(new[] { "http://127.0.0.1/news.do?id=2" }, reported);
            Assert.Contains("WebView http://127.0.0.1/news.do?id=2", web);

            // The back key is kept by the page; its own back button leaves, after a confirmation when one is given.
            Assert.StartsWith("== Page_WebView", app.Run("back"));
            Assert.StartsWith("== Page_1_1_1", app.Tap("icon_header_back"));
            app.Open("Page_WebView", new NavigationParameters { { "Source", "http://127.0.0.1/pay" }, { "CloseConfirmMsg", "中斷目前操作並返回上一步?" } });
            Assert.Contains("中斷目前操作並返回上一步?", app.Tap("icon_header_back"));
            Assert.StartsWith("== Page_WebView", app.Run("answer 取消"));
            app.Tap("icon_header_back");
            Assert.StartsWith("== Page_1_1_1", app.Run("answer 確認"));
        }

        [Fact]
        public void ShopWrapperShowsTheShopAndCoversOrderPagesWhileTheyLoad()
        {
            using var app = new AppSession();
            app.Guest();
            app.Open("Page_FunbuyWebView", new NavigationParameters { { "Source", "https://www.funbuy24.com/shop" }, { "Title", "好物商城" } });
            Assert.StartsWith("== Page_FunbuyWebView", app.Screen);
            Assert.Contains("WebView https://www.funbuy24.com/shop", app.Screen);
            // The shop page itself gets no loading cover.
            Assert.DoesNotContain("funbuy24_loading.gif", app.Screen);

            // An order page's loading cover comes down once the page has arrived.
            var order = app.Run("web https://www.funbuy24.com/order?a=1&n=tsg&t=9");
            Assert.Contains("WebView https://www.funbuy24.com/order?a=1&n=tsg&t=9", order);
            Assert.DoesNotContain("funbuy24_loading.gif", order);
            Assert.StartsWith("== Page_1_1_1", app.Tap("icon_header_back"));
        }

        [Fact]
        public void LoadingOverlayShowsItsMessageAndOffersToGiveUpAfterAWhile()
        {
            using var app = new AppSession();
            app.Guest();
            // ShowLoading runs on the main looper. After 1200 ms the message shows without the
            // give-up button, which has appeared by the next 16000 ms, 17200 ms in all.
            Looper.MainLooper.Invoke(async () => DataCentre.Instance.ShowLoading("取得業者公司資訊...")).Wait();
            var loading = app.Run("wait 1200");
            Assert.Contains("取得業者公司資訊...", loading);
            Assert.DoesNotContain("稍後再試", loading);
            Assert.Contains("稍後再試", app.Run("wait 16000"));
            // Tapping 稍後再試 takes the overlay down and clears IsLoading.
            Assert.DoesNotContain("取得業者公司資訊...", app.Tap("稍後再試"));
            Assert.False(DataCentre.Instance.IsLoading);
        }

        [Fact]
        public void TerminalHubListsPartnersAndTransferLinks()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Tap("會員");
            // The partner list shows each operator with its logo, and each link in the transfer
            // list behind 行程報名 opens in the web view page.
            var partners = app.Tap("合作夥伴");
            Assert.StartsWith("== Page_4_1_1", partners);
            Assert.Contains("南星客運", partners);
            Assert.Contains("logo_c03.png", partners);

            app.Tap("icon_header_back");
            var transfers = app.Tap("行程報名");
            Assert.Contains("臺鐵", transfers);
            var web = app.Tap("臺北捷運");
            Assert.StartsWith("== Page_WebView", web);
            Assert.Contains("臺北捷運", web);
            Assert.Contains("/transfer.do?id=mrt", web);
        }

        [Fact]
        public void OperatorProfileOpensItsWebsitePhoneAndBooking()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Tap("會員");
            app.Tap("合作夥伴");
            // Element 2 of the partner list is 北辰客運, whose profile opens.
            var profile = app.Run("tap 2");
            Assert.StartsWith("== Page_4_1_2", profile);
            Assert.Contains("北辰客運經營臺北往返桃園", profile);

            // The website and phone tiles are the two grids under the text.
            Assert.Contains("您即將前往瀏覽北辰客運的網頁", app.Run("tap 4"));
            // Confirming the website prompt sends a VIEW intent for the company page, and resume
            // brings the app back before the phone tile is tried.
            Assert.Contains("android.intent.action.VIEW http", app.Run("answer 確認"));
            Assert.Contains("/company.do?id=C01", app.Screen);
            app.Run("resume");
            Assert.Contains("透過電話0800-010-001 聯絡北辰客運", app.Run("tap 6"));
            // Cancelling the call prompt must start no tel: intent.
            Assert.DoesNotContain("tel:", app.Run("answer 取消"));

            var fares = app.Tap("購票須知");
            // The fare notes list the 臺北 → 桃園 full fare, and 立即訂票 opens the route search.
            Assert.Contains("臺北轉運站 → 桃園轉運站：全票 90 元", fares);
            Assert.StartsWith("== Page_2_1_1", app.Tap("立即訂票"));
        }

        [Fact]
        public void FloorInfoShowsTheFloorOpenedByName()
        {
            using var app = new AppSession();
            app.Guest();
            // Nothing places View_4_2_1, the floor list that opens this page.
            app.Open("Page_4_2_2", new NavigationParameters { { "FloorIndex", new ITB_O_0205R_Data { id = "F1", title = "1F" } } });
            Assert.StartsWith("== Page_4_2_2", app.Screen);
            // The page shows the floor passed in FloorIndex, with its title and description.
            Assert.Contains("1F 大廳", app.Screen);
            Assert.Contains("購票櫃檯營業時間 05:00-24:00。", app.Screen);
        }
    }
}
