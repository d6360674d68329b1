using System.Linq;
using System.Text.RegularExpressions;
using Prism.Navigation;
using TorlaZa.Models;
using Xunit;

namespace TorlaZa.Tests
{
    /// <summary>The gift shop: categories, product, option sheet, cart, checkout, payment result, orders.</summary>
    [Collection("App")]
    public class ShopTests
    {
        // Past the slides, signed in as the demo member (300 coins), at home.
        static AppSession Member()
        {
            var app = new AppSession();
            // SignIn begins by tapping past the first launch's slides, so it fits only a session
            // that has just started on a new data folder, as this one has.
            app.SignIn();
            return app;
        }

        // Taps the first numbered line after the line holding text.
        static string TapAfter(AppSession app, string text)
        {
            // SkipWhile drops every line before the first one holding text, and Skip(1) drops that
            // line too, so the tap lands on the next numbered line, such as the plus button after
            // a label. If text is absent, or no numbered line follows it, First throws and the
            // test fails.
            var line = app.Screen.Split('\n').SkipWhile(l => !l.Contains(text)).Skip(1).First(l => Regex.IsMatch(l, @"^\s*\[\d+\]"));
            // The bracketed number is the one the host's tap command takes, read the same way as
            // in AppSession.Number.
            return app.Run("tap " + Regex.Match(line, @"\[(\d+)\]").Groups[1].Value);
        }

        // From home: opens the product in the shop (票券 for the second category), adds one of its first option.
        static void AddToCart(AppSession app, string product, bool tickets = false)
        {
            app.Tap("旅運探索");
            if (tickets)
                TapAfter(app, "伴手禮");
            app.Tap(product);
            // The first tap, on the product page, opens the option sheet. The second tap, on the
            // sheet, adds at the count the sheet opens with. For the rental, the second tap brings
            // up a prompt instead, which RentalNeedsBothPlacesAndSendsItsDates answers.
            app.Tap("加入購物車");
            app.Tap("加入購物車");
        }

        // From the cart: confirms, keeps the recipient, donates the invoice, pays by LINE Pay; the sale's number.
        static string Checkout(AppSession app)
        {
            // Each tap moves one page on: cart, order confirmation, recipient (Page_3_1_7),
            // invoice (Page_2_5_1), then donation, and confirm leads to the payment choice.
            app.Tap("結帳");
            app.Tap("確認訂購人資訊");
            app.Tap("開立發票");
            app.Tap("發票捐贈");
            app.Tap("確認");
            TapAfter(app, "LINE Pay");
            // \w+ takes the sale number from the "saleRecNo=" link that the LINE Pay tap leaves on
            // the screen.
            return Regex.Match(app.Screen, @"saleRecNo=(\w+)").Groups[1].Value;
        }

        // A sun cake order of the demo member, unpaid; the order list shown.
        static string Order(AppSession app)
        {
            AddToCart(app, "太陽餅禮盒");
            app.Tap("icon_cart");
            var sale = Checkout(app);
            // The absolute route rebuilds the stack as home with the cart page on top, leaving the
            // payment page unpaid. 訂單狀態 then opens the order list.
            app.Open("/NavigationPage/Page_1_1_1/Page_3_2_1");
            app.Tap("訂單狀態");
            return sale;
        }

        [Fact]
        public void CategoriesListTheirProductsAndOpenThemAgainAfterBack()
        {
            using var app = new AppSession();
            app.Guest();
            // The shop opens on its first category, whose list holds 鳳梨酥.
            Assert.Contains("鳳梨酥", app.Tap("旅運探索"));
            Assert.Contains("行李箱租借", TapAfter(app, "伴手禮"));
            Assert.StartsWith("== Page_3_1_2", app.Tap("纜車來回票"));
            app.Run("back");
            // After back, a different product from the same list opens Page_3_1_2 again.
            Assert.StartsWith("== Page_3_1_2", app.Tap("行李箱租借"));
            Assert.Contains("租借說明", app.Screen);
        }

        [Fact]
        public void ProductShowsItsDetailAndItsStoreListsTheStoresProducts()
        {
            using var app = new AppSession();
            app.Guest();
            app.Tap("旅運探索");
            var product = app.Tap("太陽餅禮盒");
            // The shipping rule on the product page matches the one the store page states below:
            // 80, free from 1000.
            Assert.Contains("運費 80 元，滿 1000 元免運", product);
            Assert.Contains("中部老店", product);
            var store = TapAfter(app, "轉運站名產館");
            Assert.StartsWith("== Page_3_2_3", store);
            Assert.Contains("嚴選各地伴手禮", store);
            Assert.Contains("此店家消費滿1000元免運費，未滿額運費為80元", store);
            Assert.StartsWith("== Page_3_1_2", app.Tap("鳳梨酥"));
            app.Run("back");
            Assert.StartsWith("== Page_3_1_2", app.Tap("太陽餅禮盒"));
        }

        [Fact]
        public void GuestIsSentToSignInBeforeChoosingAnOption()
        {
            using var app = new AppSession();
            app.Guest();
            app.Tap("旅運探索");
            app.Tap("太陽餅禮盒");
            Assert.Contains("您需要先登入會員才能繼續訂購商品", app.Tap("加入購物車"));
            // A guest's add opens a dialog instead of the sheet; its button leads to Page_0_1_1,
            // the landing that Login starts from.
            Assert.StartsWith("== Page_0_1_1", app.Run("answer 註冊或登入"));
            // Signed in, the member is back on the product.
            Assert.Contains("太陽餅禮盒", app.Login());
            Assert.StartsWith("== Page_3_1_2", app.Screen);
        }

        [Fact]
        public void OptionSheetAddsTheChosenOptionAndQuantity()
        {
            using var app = Member();
            app.Tap("旅運探索");
            app.Tap("太陽餅禮盒");
            app.Tap("加入購物車");
            // TapAfter taps the line after 原味/12入. The cart later shows 蜂蜜, so that line is the
            // option chosen, with a stock of 5.
            Assert.Contains("庫存：5", TapAfter(app, "原味/12入"));
            // The sheet opens at 1: the first plus makes 2.
            Assert.Matches(@"btn_small_minus\n\[\d+\] Button """"\n2\n", TapAfter(app, "btn_small_plus"));
            TapAfter(app, "btn_small_plus");
            // Two pluses from the opening 1 give the 3 that the cart shows.
            Assert.Contains("已加入購物車", app.Tap("加入購物車"));
            var cart = app.Tap("icon_cart");
            Assert.Contains("款式 | 蜂蜜", cart);
            Assert.Contains("\n3\n", cart);
        }

        [Fact]
        public void AddingPastTheStockIsRefusedByTheServer()
        {
            using var app = Member();
            app.Tap("旅運探索");
            app.Tap("太陽餅禮盒");
            app.Tap("加入購物車");
            TapAfter(app, "原味/12入");
            // Five pluses from 1 stop at 5, the option's stock.
            for (int i = 0; i < 5; i++)
                TapAfter(app, "btn_small_plus");
            Assert.Matches(@"btn_small_minus\n\[\d+\] Button """"\n5\n", app.Screen);
            Assert.Contains("已加入購物車", app.Tap("加入購物車"));
            app.Tap("加入購物車");
            TapAfter(app, "原味/12入");
            // Adding one more of the same option would make 6 in the cart against a stock of 5.
            // The server refuses it and the sheet, Popup_3_1_3, stays open.
            Assert.Contains("庫存不足，目前剩餘 5 件", app.Tap("加入購物車"));
            Assert.Contains("Popup_3_1_3", app.Screen);
        }

        [Fact]
        public void RentalNeedsBothPlacesAndSendsItsDates()
        {
            using var app = Member();
            AddToCart(app, "行李箱租借", tickets: true);
            Assert.Contains("請輸入租賃資訊", app.Screen);
            app.Run("answer 確認");
            // The return place before a pickup place is chosen is ignored.
            var early = TapAfter(app, "歸還地點");
            Assert.DoesNotContain("FATAL", early);
            Assert.DoesNotContain("ActionSheet", early);
            TapAfter(app, "領取地點");
            app.Run("answer 臺北轉運站");
            TapAfter(app, "歸還地點");
            Assert.Contains("庫存：5", app.Run("answer 臺中轉運站"));
            string pickup = System.DateTime.Today.AddDays(10).ToString("yyyy-MM-dd"), back = System.DateTime.Today.AddDays(12).ToString("yyyy-MM-dd");
            // 2 and 3 are the numbers the screen gives this sheet's two date pickers. The dates go
            // in as yyyy-MM-dd, the form the cart prints them back in.
            app.Run("pick 2 " + pickup);
            app.Run("pick 3 " + back);
            TapAfter(app, "btn_small_plus");
            app.Tap("加入購物車");
            var cart = app.Tap("icon_cart");
            Assert.Contains($"起點\n臺北轉運站\n終點\n臺中轉運站\n起始時間\n{pickup}\n結束時間\n{back}", cart);
        }

        // Another option, return place or pickup place brings a count above its stock down to it.
        [Fact]
        public void ACountComesDownToTheStockOfAnotherOptionOrPlace()
        {
            using var app = Member();
            app.Tap("旅運探索");
            app.Tap("太陽餅禮盒");
            app.Tap("加入購物車");
            for (int i = 0; i < 6; i++)
                TapAfter(app, "btn_small_plus");
            // Six pluses without an option leave 7. Choosing an option with a stock of 5 brings
            // the count down to 5.
            Assert.Matches(@"btn_small_minus\n\[\d+\] Button """"\n5\n", TapAfter(app, "原味/12入"));
            app.Run("back");
            app.Run("back");

            TapAfter(app, "伴手禮");
            app.Tap("行李箱租借");
            app.Tap("加入購物車");
            TapAfter(app, "領取地點");
            app.Run("answer 臺北轉運站");
            TapAfter(app, "歸還地點");
            app.Run("answer 臺北轉運站");
            for (int i = 0; i < 7; i++)
                TapAfter(app, "btn_small_plus");
            TapAfter(app, "歸還地點");
            Assert.Matches(@"btn_small_minus\n\[\d+\] Button """"\n5\n", app.Run("answer 臺中轉運站"));
            TapAfter(app, "領取地點");
            // After seven pluses, a new return place cuts the count to 5, and a new pickup place
            // cuts it to 0.
            Assert.Matches(@"btn_small_minus\n\[\d+\] Button """"\n0\n", app.Run("answer 臺中轉運站"));
        }

        [Fact]
        public void CartEditsQuantityOptionAndDeliveryTimeAndDeletes()
        {
            using var app = Member();
            AddToCart(app, "太陽餅禮盒");
            app.Tap("icon_cart");
            // One box: 360 plus 80 shipping is 440. Two: 720 plus 80 is 800.
            Assert.Contains("總計\nImage icon_sales_price\n440", app.Screen);
            Assert.Contains("總計\nImage icon_sales_price\n800", TapAfter(app, "btn_small_plus"));
            app.Tap("款式 | 原味");
            app.Run("answer 蜂蜜");
            // The count goes on with the option chosen.
            Assert.Contains("總計\nImage icon_sales_price\n1080", TapAfter(app, "btn_small_plus"));
            app.Tap("配送時段");
            // Leaving the delivery-time sheet without a choice must not end the app.
            Assert.DoesNotContain("FATAL", app.Run("back"));
            app.Tap("配送時段");
            Assert.Contains("\"配送時段\" \"13時前\"", app.Run("answer 13時前"));
            // Back from the order confirmation: the cart is read again from the server.
            app.Tap("結帳");
            Assert.Contains("款式 | 蜂蜜", app.Run("back"));
            app.Tap("icon_check_fail");
            // Deleting the only line, after confirming, empties the cart. The empty-cart screen
            // still lists 鳳梨酥.
            Assert.Contains("目前您的購物車沒有商品", app.Run("answer 確認"));
            Assert.Contains("鳳梨酥", app.Screen);
        }

        [Fact]
        public void OrderConfirmationShowsLinesAndStopsWhenCoinsRunShort()
        {
            using var app = Member();
            AddToCart(app, "動物園門票", tickets: true);
            app.Tap("icon_cart");
            // Six pluses make 7 tickets.
            for (int i = 0; i < 6; i++)
                TapAfter(app, "btn_small_plus");
            var confirm = app.Tap("結帳");
            Assert.Contains("動物園門票\n選項\n全票\nImage icon_sales_points\n350\nImage icon_sales_price\n280", confirm);
            // The line's 350 coins exceed the demo member's 300, so confirming is refused and the
            // answer goes back to Page_3_1_6.
            Assert.Contains("轉運幣不足，請重新檢視購物車", app.Tap("確認訂購人資訊"));
            Assert.StartsWith("== Page_3_1_6", app.Run("answer 確認"));
        }

        [Fact]
        public void RecipientIsCheckedFieldByFieldAndReachesTheOrder()
        {
            using var app = Member();
            AddToCart(app, "太陽餅禮盒");
            app.Tap("icon_cart");
            // One box at 360 with 80 shipping gives the subtotal 440.
            Assert.Contains("運費總計\nImage icon_sales_price\n80\n小計\nImage icon_sales_price\n440", app.Tap("結帳"));
            Assert.StartsWith("== Page_3_1_7", app.Tap("確認訂購人資訊"));
            app.Type("請輸入收件人", "");
            // Each field is checked on tapping 開立發票, and the first bad one stops it with its own
            // message: recipient, district, email, then phone.
            Assert.Contains("Toast \"請輸入收件人\"", app.Tap("開立發票"));
            app.Type("請輸入收件人", "陳大華");
            app.Tap("臺北市");
            // A new city clears the district, so the next check names the district.
            Assert.Contains("Toast \"請選擇區域\"", app.Run("answer 臺中市") + app.Tap("開立發票"));
            app.Tap("鄉鎮市區");
            app.Run("answer 407 西屯區");
            app.Type("請輸入Email", "hua@");
            Assert.Contains("請輸入正確的電子信箱", app.Tap("開立發票"));
            app.Type("請輸入Email", "hua@example.com");
            app.Type("請輸入連絡電話", "12345");
            Assert.Contains("請確認聯絡號碼是否正確", app.Tap("開立發票"));
            app.Type("請輸入連絡電話", "0922333444");
            Assert.StartsWith("== Page_2_5_1", app.Tap("開立發票"));
            app.Tap("發票捐贈");
            app.Tap("確認");
            TapAfter(app, "LINE Pay");
            app.Open("/NavigationPage/Page_1_1_1/Page_3_2_1");
            app.Tap("訂單狀態");
            // The address joins the chosen city, postcode and district with the street already on
            // file.
            Assert.Contains("陳大華\n收件地址\n臺中市407 西屯區市民大道一段1號\n聯絡電話\n0922333444\n電子信箱\nhua@example.com", app.Tap("\"1\""));
        }

        [Fact]
        public void PaymentResultWaitsForTheProviderThenShowsThePaidOrder()
        {
            using var app = Member();
            AddToCart(app, "太陽餅禮盒");
            app.Tap("icon_cart");
            var sale = Checkout(app);
            // The provider's return link opens the result page, which shows the order as still
            // being confirmed.
            var result = app.Run("link tbswdt://jko/2/" + sale);
            Assert.StartsWith("== Page_3_1_8", result);
            Assert.Contains("付款確認中(", result);
            Assert.Contains("原味 / 12入", result);
            Assert.True(app.Api.MarkPaid(sale));
            // Waiting lets the page ask the server again, now that the sale is paid.
            var paid = app.Run("wait 3500");
            Assert.Contains("付款成功", paid);
            // 300 coins and 44 earned on 440.
            Assert.Contains("剩餘轉運幣 344 點", paid);
            Assert.StartsWith("== Page_1_1_1", app.Tap("確認"));
        }

        [Fact]
        public void AFailedPaymentIsPaidAgainBySaleNumber()
        {
            using var app = Member();
            AddToCart(app, "太陽餅禮盒");
            app.Tap("icon_cart");
            var sale = Checkout(app);
            // The time to pay runs out, as waiting would.
            var settings = app.Backend("_set");
            // A payMinutes of 0 puts the sale past its time to pay. Each provider's link then
            // reports the payment as failed, and paying again from Page_2_6_1 is refused as
            // overdue.
            settings.GetType().GetField("payMinutes").SetValue(settings, 0);
            foreach (var link in new[] { "tbswdt://jko/2/" + sale, $"tbswdt://lnp/2/{sale}/440/tx1" })
            {
                Assert.Contains("付款失敗，請重新付款", app.Run("link " + link));
                Assert.StartsWith("== Page_2_6_1", app.Tap("確認"));
                Assert.Contains("-- Toast \"此訂單已逾期，請重新下單\"", TapAfter(app, "LINE Pay"));
            }
        }

        [Fact]
        public void EmptyCartLeadsToTheOrderStatusList()
        {
            using var app = Member();
            // With no orders, the cart is empty and the status list has no records. The close icon
            // leads back to home.
            Assert.Contains("目前您的購物車沒有商品", app.Open("/NavigationPage/Page_1_1_1/Page_3_2_1"));
            Assert.Contains("目前沒有紀錄", app.Tap("訂單狀態"));
            app.Run("back");
            Assert.StartsWith("== Page_1_1_1", app.Tap("icon_header_close02"));
        }

        [Fact]
        public void OrderListFiltersByStatusAndCancelsAnUnpaidOrder()
        {
            using var app = Member();
            var sale = Order(app);
            Assert.Contains(sale, app.Screen);
            // 360 and 80 shipping, the same total in the list and the detail.
            Assert.Contains("Image icon_sales_price\n440", app.Screen);
            // The unpaid order is under 處理中, not under 出貨中.
            Assert.Contains("目前沒有紀錄", app.Tap("出貨中"));
            app.Tap("處理中");
            var detail = app.Tap("\"1\"");
            Assert.StartsWith("== Page_3_3_3", detail);
            Assert.Contains("運費\n80\n", detail);
            Assert.Contains("總計\nImage icon_sales_price\n440", detail);
            Assert.DoesNotContain("購買證明", detail);
            app.Tap("取消訂單");
            app.Run("answer 確認");
            // The first answer confirms the cancel and the second closes the success message. The
            // order then leaves 處理中 and is listed under 取消.
            Assert.Contains("取消訂單成功", app.Run("answer 確認"));
            Assert.Contains("目前沒有紀錄", app.Tap("確認"));
            Assert.Contains(sale, app.Tap("取消"));
        }

        [Fact]
        public void PurchaseRecordsPageOnWithinTheChosenStatus()
        {
            using var app = Member();
            var first = Order(app);
            // Going back to home first lets the second Order start where AddToCart expects.
            app.Open("/NavigationPage/Page_1_1_1");
            var second = Order(app);
            foreach (var sale in new[] { first, second })
            {
                app.Api.MarkPaid(sale);
                app.Api.Ship(sale);
            }
            var settings = app.Backend("_set");
            // A pageSize of 1 puts one order on each page. The later order comes first, and 下一頁
            // shows the earlier one.
            settings.GetType().GetField("pageSize").SetValue(settings, 1);

            app.Open("/NavigationPage/Page_1_1_1/Page_5_1_1/Page_5_3_1");
            app.Tap("商品");
            var page = app.Tap("出貨中");
            Assert.Contains(second, page);
            Assert.DoesNotContain(first, page);
            Assert.Contains(first, app.Tap("下一頁"));
        }

        [Fact]
        public void ShippedOrderTracksItsParcelAndTakesAReturn()
        {
            using var app = Member();
            var sale = Order(app);
            Assert.True(app.Api.MarkPaid(sale));
            Assert.True(app.Api.Ship(sale));
            app.Run("back");
            // Reopening the list after back reads it again, so the shipped order shows under 出貨中.
            app.Tap("訂單狀態");
            app.Tap("出貨中");
            var detail = app.Tap("\"1\"");
            var tracking = Regex.Match(detail, @"\[(\d+)\] Label ""(T\d+)""");
            Assert.True(tracking.Success, detail);
            // The label holding the T-numbered tracking number opens the tracking link. resume
            // returns to the app from it.
            Assert.Contains("track.do?no=" + tracking.Groups[2].Value, app.Run("tap " + tracking.Groups[1].Value));
            app.Run("resume");
            app.Tap("申請退貨");
            app.Run("answer 確認");
            // Two answers again: the first confirms the return and the second closes the success
            // message. The order is then listed under 退貨.
            Assert.Contains("申請退貨成功", app.Run("answer 確認"));
            app.Tap("確認");
            Assert.Contains(sale, app.Tap("退貨"));
        }

        [Fact]
        public void CertificateShowsThePaidOrdersInvoice()
        {
            using var app = Member();
            var sale = Order(app);
            // The certificate page reads its order from the "OrderDetail" parameter, and only the
            // company and sale number are set on it.
            var order = new NavigationParameters { { "OrderDetail", new ITB_O_0812R { company_id = "M01", sale_rec_no = sale } } };
            // The relative route pushes the page onto the order list. After the order is paid, the
            // absolute route opens the page again from home.
            Assert.Contains("訂單尚未付款，無消費憑證", app.Open("Page_3_3_4", order));
            app.Api.MarkPaid(sale);
            var certificate = app.Open("/NavigationPage/Page_1_1_1/Page_3_3_4", order);
            Assert.Contains("訂單編號\n" + sale, certificate);
            // The invoice number is TZ followed by eight digits.
            Assert.Matches(@"發票號碼\nTZ\d{8}\n", certificate);
            Assert.Contains("太陽餅禮盒\n數量\n1\n單價\n360\n金額\n360\n運費", certificate);
        }
    }
}
