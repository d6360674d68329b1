using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using PRISALIN.Support;
using Prism.Navigation;
using TorlaZa.Models;
using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace TorlaZa.Tests
{
    [Collection("App")]
    public class HomeTests
    {
        static void Member(AppSession app)
        {
            app.Guest();
            app.Tap("登入會員");
            app.Tap("臺北轉運站會員登入");
            app.Type("請輸入行動電話", "0912345678");
            app.Type("請輸入密碼", "Abc12345");
            app.Tap("\"\" with \"登入\"");
        }

        static T OnMain<T>(Func<System.Threading.Tasks.Task<T>> call)
        {
            T result = default;
            Looper.MainLooper.Invoke(async () => result = await call()).Wait();
            return result;
        }

        static void Open(AppSession app, string path, NavigationParameters parameters = null)
        {
            var navigation = ((Page_Base_ViewModel)((NavigationPage)Application.Current.MainPage).CurrentPage.BindingContext).NavigationService;
            Assert.True(OnMain(() => navigation.NavigateAsync(path, parameters)).Success);
            app.Run("screen");
        }

        /// <summary>Books one ticket on tomorrow's 08:00 臺北 → 臺中 through the app's own ApiCentre, left unpaid.</summary>
        static string Book()
        {
            var trip = OnMain(() => ApiCentre.Instance.Request0303(new ITB_O_0303_ViewData { begStnName = "臺北轉運站", endStnName = "臺中轉運站", timeDT = DateTime.Today.AddDays(1).AddHours(7) })).list.First();
            var seat = OnMain(() => ApiCentre.Instance.Request0305(trip.compId, trip.schNo, trip.begStnId, trip.endStnId, trip.schTime, trip.carType)).list.First(s => s.status == "Y").seatNo;
            OnMain(() => ApiCentre.Instance.Request0306(trip.compId, trip.begStnId, trip.endStnId, trip.schTime, new List<ITB_O_0306_defaultSeat> { new ITB_O_0306_defaultSeat { tktKindId = "1" } }, new List<string> { seat }, trip.schNo, trip.carType));
            var sale = OnMain(() => ApiCentre.Instance.Request0307(new ITB_O_0307
            {
                compId = trip.compId, schTime = trip.schTime, schNo = trip.schNo, begStnId = trip.begStnId, endStnId = trip.endStnId, payType = "3",
                tktList = new List<ITB_O_0307_RequestTktList> { new ITB_O_0307_RequestTktList { tktKindId = "1", seatNo = seat } }
            }));
            Assert.Equal("0", sale.result);
            return sale.saleRecNo;
        }

        [Fact]
        public void GuestHomeShowsBannersActivitiesAndAdsAndClosesAnAd()
        {
            using var app = new AppSession();
            var home = app.Guest();
            Assert.StartsWith("== Page_1_1_1", home);
            foreach (var shown in new[] { "Carousel index 0 of 2", "banner_home_1.png", "登入會員，享受更多服務", "banner_shop_1.png", "熱門活動", "act_a01.png", "轉運站快訊", "act_a03.png", "ad_strip_1.png", "ad_full_1.png", "首頁" })
                Assert.Contains(shown, home);
            Assert.DoesNotContain("常用路線", home);

            // The full-page ad's close button comes last; the strip ad's close comes first.
            var closeFull = home.Split('\n').Last(l => l.Contains("icon_header_close"));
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
            Member(app);
            Assert.Contains("常用路線", app.Screen);
            Assert.Equal("0", OnMain(() => ApiCentre.Instance.Request0115("C01", "", "臺北市&臺北轉運站", "臺中市&臺中轉運站", "", "")).result);
            var saleRecNo = Book();

            var home = app.Tap("首頁");
            Assert.Contains("北辰客運", home);
            Assert.Contains("臺北市/臺北轉運站 → 臺中市/臺中轉運站", home);
            Assert.Contains(DateTime.Today.AddDays(1).ToString("yyyy/MM/dd") + " 08:00出發", home);
            Assert.Contains("付款尚未成功", home);

            // Unpaid: the check keeps the ticket blocked; once the provider confirms, it opens.
            app.Tap("確認付款狀態");
            Assert.Contains("付款尚未成功", app.Screen);
            Assert.True(app.Api.MarkPaid(saleRecNo));
            app.Restart();
            home = app.Screen;
            Assert.DoesNotContain("付款尚未成功", home);
            Assert.StartsWith("== Page_6_1_3", app.Tap("臺北市/臺北轉運站 → 臺中市/臺中轉運站"));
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
            EventHandler listen = (s, e) => reported.Add(((TextChangedEventArgs)e).NewTextValue);
            DataCentre.Instance.PageWebNavigation += listen;
            web = app.Run("web http://127.0.0.1/pay/Success?sale=1");
            DataCentre.Instance.PageWebNavigation -= listen;
            Assert.Equal(new[] { "http://127.0.0.1/pay/Success?sale=1" }, reported);
            Assert.Contains("WebView http://127.0.0.1/pay/Success?sale=1", web);
            Assert.Contains("處理中", web);

            // The back key is kept by the page; its own back button leaves.
            Assert.StartsWith("== Page_WebView", app.Run("back"));
            Assert.StartsWith("== Page_1_1_1", app.Tap("icon_header_back"));
        }
    }
}
