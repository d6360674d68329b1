/*
 * Drives the member's coupon features through an AppSession, which takes taps and text commands
 * and returns the screen as text whose first line names the page. Each test starts from Coupons()
 * and disposes the session with using. Some tests first change backend objects through reflection,
 * on _set and _seed, so the taps that follow show a chosen product list or page size.
 */
using Xunit;

namespace TorlaZa.Tests
{
    [Collection("App")]
    public class CouponTests
    {
        // The demo member signed in, on the member centre, with the coupons to claim open.
        static AppSession Coupons()
        {
            var app = new AppSession();
            app.SignIn();
            app.Tap("| 會員");
            Assert.StartsWith("== Page_7_1_1", app.Tap("領取優惠"));
            return app;
        }

        [Fact]
        public void ClaimingACouponMarksItClaimed()
        {
            using var app = Coupons();
            Assert.StartsWith("== Page_7_1_2", app.Tap("北辰客運購票折30元"));
            Assert.Contains("Image (StreamImageSource)", app.Screen);
            Assert.Contains("已領取「北辰客運購票折30元」", app.Tap("立即領取"));
            Assert.StartsWith("== Page_7_1_1", app.Run("answer 確認"));
            Assert.Contains("北辰客運購票折30元 | 活動期間", app.Screen);
            // Index 1 is the first line after the page header, so the claimed coupon must head the
            // list with its 已領取 mark.
            Assert.Contains("| 已領取\"", app.Screen.Split('\n')[1]);

            // Back on the list the next coupon opens; the VIP coupon offers no claim to a plain member.
            Assert.StartsWith("== Page_7_1_2", app.Tap("VIP南下九折券"));
            Assert.DoesNotContain("立即領取", app.Screen);
        }

        [Fact]
        public void AScannedQrCodeGrantsItsCouponOnce()
        {
            using var app = Coupons();
            app.Tap("icon_scan");
            Assert.Contains("無效的QR Code", app.Run("scan NOPE"));
            app.Run("answer 確認");
            app.Tap("icon_scan");
            Assert.Contains("獲得太陽餅兌換券", app.Run("scan TZ-CPN-CP03"));
            app.Run("answer 確認");

            app.Tap("icon_scan");
            // A second scan of the same code is refused with the already-scanned message instead
            // of granting the coupon again.
            Assert.Contains("您已掃描過此QR Code", app.Run("scan TZ-CPN-CP03"));
        }

        [Fact]
        public void CoinProductsPageOnAndBack()
        {
            using var app = Coupons();
            var settings = app.Backend("_set");
            // With a page size of 1 and G004 moved into pay category "2", the 點數加購 tab holds
            // exactly two products on two pages.
            settings.GetType().GetField("pageSize").SetValue(settings, 1);
            var seed = app.Backend("_seed");
            foreach (var product in (System.Collections.IEnumerable)seed.GetType().GetField("products").GetValue(seed))
                if ((string)product.GetType().GetField("id").GetValue(product) == "G004")
                    product.GetType().GetField("pay_category").SetValue(product, "2");

            Assert.Contains("動物園門票", app.Tap("點數加購"));
            // Page one offers no previous-page button and page two no next-page button, so paging
            // stops at both ends.
            Assert.DoesNotContain("上一頁", app.Screen);
            Assert.Contains("纜車來回票", app.Tap("下一頁"));
            Assert.DoesNotContain("下一頁", app.Screen);
            Assert.Contains("動物園門票", app.Tap("上一頁"));
            Assert.StartsWith("== Page_3_1_2", app.Tap("動物園門票"));
        }

        [Fact]
        public void TheEmptyViewFollowsTheSelectedTab()
        {
            using var app = Coupons();
            var seed = app.Backend("_seed");
            // With every product in pay category "1", the coin tab has nothing to list, while the
            // coupon tab still has coupons.
            foreach (var product in (System.Collections.IEnumerable)seed.GetType().GetField("products").GetValue(seed))
                product.GetType().GetField("pay_category").SetValue(product, "1");

            // Switching tabs back and forth shows that the empty view belongs to the tab now
            // selected and is not left over from the last one.
            Assert.Contains("目前查無資料", app.Tap("點數加購"));
            Assert.DoesNotContain("目前查無資料", app.Tap("優惠領取"));
            Assert.Contains("目前查無資料", app.Tap("點數加購"));
        }

        [Fact]
        public void TheWalletListsCouponsByTypeStatusAndDate()
        {
            using var app = Coupons();
            // Claims the bus coupon from the list and the 太陽餅 coupon by scan, so the wallet holds
            // one coupon of each type.
            app.Tap("北辰客運購票折30元");
            app.Tap("立即領取");
            app.Run("answer 確認");
            app.Tap("icon_scan");
            app.Run("scan TZ-CPN-CP03");
            app.Run("answer 確認");

            // The wallet opens on the usable offers, which list only the bus coupon; 商品自取 lists
            // the pickup coupon with its 已退貨 label, and nothing is redeemed yet.
            Assert.StartsWith("== Page_7_2_1", app.Tap("icon_ticket"));
            Assert.Contains("北辰客運購票折30元", app.Screen);
            Assert.DoesNotContain("太陽餅兌換券", app.Screen);
            Assert.Contains("太陽餅兌換券", app.Tap("商品自取"));
            Assert.Contains("已退貨", app.Screen);
            Assert.Contains("目前查無資料", app.Tap("已兌換"));

            // Back from a coupon the wallet starts over on the offers, whose coupons open again.
            app.Tap("可使用");
            app.Tap("太陽餅兌換券");
            Assert.Contains("北辰客運購票折30元", app.Run("back"));
            Assert.Contains("\"優惠兌換 | ●\"", app.Screen);
            Assert.StartsWith("== Page_7_2_2", app.Tap("北辰客運購票折30元"));
            // After this back, picking 2020-01-01 puts every coupon claimed today outside the
            // listed half year, which empties the list.
            app.Run("back");

            // Only the half year before the picked date is listed.
            Assert.Contains("目前查無資料", app.Run($"pick {app.Number("DatePicker")} 2020-01-01"));
        }

        [Fact]
        public void UsingACouponShowsItsBarcodeAndMarksItUsed()
        {
            using var app = Coupons();
            app.Tap("北辰客運購票折30元");
            app.Tap("立即領取");
            app.Run("answer 確認");
            app.Tap("icon_ticket");
            Assert.StartsWith("== Page_7_2_2", app.Tap("北辰客運購票折30元"));

            // The coupon's code is drawn as a CODE_128 barcode whose value is TZ followed by ten
            // digits.
            Assert.Matches("Barcode CODE_128 \"TZ\\d{10}\"", app.Screen);

            // Declining the warning keeps the coupon.
            app.Tap("確認兌換");
            Assert.StartsWith("== Page_7_2_2", app.Run("answer 取消"));
            app.Tap("確認兌換");
            // Confirming redeems it; after the success dialog the usable list is empty because its
            // only coupon is spent, and the coupon moves to 已兌換.
            Assert.Contains("兌換成功", app.Run("answer 確認"));
            Assert.Contains("目前查無資料", app.Run("answer 確認"));
            Assert.Contains("北辰客運購票折30元", app.Tap("已兌換"));
        }
    }
}
