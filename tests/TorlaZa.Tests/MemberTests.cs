/*
 * Exercises the member area through an AppSession: the member home with its scanner and logout,
 * guest redirects, messages, photo, settings, records, favourites, profile and card, password,
 * account deletion, customer service and the others menu. Most tests start from Member(); tests
 * that need an account of their own register 0922333444. Inputs are found by their visible text,
 * or by app.Number of a label plus or minus one where the field sits next to it.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace TorlaZa.Tests
{
    [Collection("App")]
    public class MemberTests
    {
        // The demo member signs in and opens the member area from the bottom bar.
        static AppSession Member()
        {
            var app = new AppSession();
            app.SignIn();
            Assert.StartsWith("== Page_5_1_1", app.Tap("icon_bottomnavi_member"));
            return app;
        }

        [Fact]
        public void MemberHomeScansACouponCodeAndLogsOut()
        {
            using var app = Member();
            Assert.Contains("王小明", app.Screen);
            // The figure 300 shows here and again on the 轉運幣 records.
            Assert.Contains("300", app.Screen);

            // A purchase leaves an unread message; its count shows also when the member data
            // answers before the page appears.
            app.Buy();
            // The count 1 is the unread message left by the purchase just made.
            Assert.Contains("icon_member_message | 1 | 訊息中心", app.Open("/NavigationPage/Page_1_1_1/Page_5_1_1", delay: 1000));

            Assert.StartsWith("== ZXingScannerPage", app.Tap("掃碼領優惠"));
            // TZ-POINT-50 grants 50 coin points, and a code the backend does not know gives the
            // invalid-QR message. Each dialog is answered before the next scan.
            Assert.Contains("掃碼成功，獲得轉運幣50點", app.Run("scan TZ-POINT-50"));
            app.Run("answer 確認");
            app.Tap("掃碼領優惠");
            Assert.Contains("無效的QR Code", app.Run("scan NOT-A-CODE"));
            app.Run("answer 確認");

            Assert.Contains("已登出會員", app.Tap("登出"));
            Assert.StartsWith("== Page_0_1_1", app.Run("answer 確認"));
            // Restarting still lands on login, so the sign-out outlives the session.
            Assert.StartsWith("== Page_0_1_1", app.Restart());
        }

        [Fact]
        public void GuestIsSentToSignInForMemberOnlyEntries()
        {
            using var app = new AppSession();
            app.Guest();
            // A guest's member tab offers sign-in. The guide opens for guests, while the purchase
            // records send them to login.
            Assert.Contains("登入 / 註冊會員", app.Tap("icon_bottomnavi_member"));
            Assert.StartsWith("== Page_5_7_2", app.Tap("使用導覽"));
            app.Run("back");
            Assert.StartsWith("== Page_0_1_1", app.Tap("消費記錄"));
        }

        [Fact]
        public void MessagesOpenAfterOneThatLeadsNowhereAndAfterComingBack()
        {
            using var app = Member();
            app.Buy();
            // A message linking to a part this version does not have.
            var members = (System.Collections.IEnumerable)app.Backend("_members");
            var member = System.Linq.Enumerable.First(System.Linq.Enumerable.Cast<object>(members), m => (string)m.GetType().GetField("Phone").GetValue(m) == "0912345678");
            var messages = (System.Collections.IList)member.GetType().GetField("Messages").GetValue(member);
            var message = Activator.CreateInstance(messages.GetType().GetGenericArguments()[0]);
            foreach (var (field, value) in new[] { ("Id", "N9"), ("Title", "新功能預告"), ("Content", "敬請期待"), ("Category", "3"), ("DeepLink", "6"), ("Link", ""), ("ActivityId", "") })
                message.GetType().GetField(field).SetValue(message, value);
            message.GetType().GetField("Time").SetValue(message, DateTime.Now);
            messages.Add(message);

            app.Tap("訊息中心");
            // Tapping the dead-end message stays on the message centre, and the purchase message
            // still opens Page_0_3_4, also after coming back.
            Assert.StartsWith("== Page_5_2_1", app.Tap("新功能預告"));
            Assert.StartsWith("== Page_0_3_4", app.Tap("購票成功"));
            app.Run("back");
            Assert.StartsWith("== Page_0_3_4", app.Tap("購票成功"));
        }

        [Fact]
        public void NewPhotoGoesThroughTheEditorToTheMemberHome()
        {
            // The photo command hands this temporary file to the picker, so choosing 相簿 at the
            // avatar opens the editor. Confirming there returns to the member page showing the
            // image.
            var png = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllBytes(png, System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
            using var app = Member();
            app.Run("photo " + png);
            app.Tap("icon_member_no_pic");
            Assert.StartsWith("== Page_ImageEditor", app.Run("answer 相簿"));
            Assert.Contains("Image (StreamImageSource)", app.Tap("確認"));
            Assert.StartsWith("== Page_5_1_1", app.Screen);
        }

        [Fact]
        public void NewMemberReadsTheWelcomeMessageAndTheNotificationSwitchIsSaved()
        {
            using var app = new AppSession();
            // A freshly registered member's welcome message opens the coupon claim page.
            app.Register("0922333444");
            app.Tap("icon_bottomnavi_member");
            var messages = app.Tap("訊息中心");
            Assert.Contains("歡迎加入會員", messages);
            Assert.StartsWith("== Page_7_1_1", app.Tap("歡迎加入會員"));
            app.Run("back");
            app.Tap("訊息中心");
            Assert.Contains("春節疏運公告", app.Tap("業者公告"));
            // The notification switch starts on, and turning it off survives leaving and reopening
            // the message centre.
            Assert.Contains("Switch on", app.Tap("功能設定"));
            Assert.Contains("Switch off", app.Tap("Switch"));
            app.Run("back");
            app.Tap("訊息中心");
            Assert.Contains("Switch off", app.Tap("功能設定"));
        }

        [Fact]
        public void PurchaseRecordsShowCoinsAndTheTicketPopupOpens()
        {
            using var app = Member();
            // The demo member's bookings bought before the start.
            Assert.Contains("購票 市府轉運站→臺中轉運站 1張", app.Tap("消費記錄"));
            Assert.Contains("沒有符合目前條件的購物紀錄", app.Tap("商品"));
            var coins = app.Tap("轉運幣");
            Assert.Contains("開卡禮", coins);
            Assert.Contains("300", coins);
            Assert.StartsWith("== Popup_5_3_1", app.Open("Popup_5_3_1"));
        }

        [Fact]
        public void TicketRecordsPageOnTheServersEndFlag()
        {
            using var app = Member();
            // Eleven purchases to 新竹 fill a first page of ten and a second page of one. The second
            // page offers no 下一頁 once the server reports the end.
            for (int i = 0; i < 11; i++)
                app.Buy(to: "新竹轉運站");
            var first = app.Tap("消費記錄");
            Assert.Equal(10, Regex.Matches(first, "購票 臺北轉運站→新竹轉運站").Count);
            var second = app.Tap("下一頁");
            Assert.Single(Regex.Matches(second, "購票 臺北轉運站→新竹轉運站"));
            Assert.DoesNotContain("下一頁", second);
        }

        [Fact]
        public void FavouriteRouteTakesThePointsPickedOnTheMap()
        {
            using var app = Member();
            app.Tap("會員資料");
            app.Tap("最愛路線");
            Assert.Contains("目前您沒有最愛路線", app.Screen);
            Assert.StartsWith("== Page_5_4_3", app.Tap("新增"));
            // The map page gets 5500 ms before its numbered elements are tapped. The picks come
            // back to Page_5_4_3 with 市府轉運站 and 臺中轉運站, and confirming adds the route to the list.
            Assert.StartsWith("== Page_2_0_1", app.Tap("icon_header_filter_map"));
            app.Run("wait 5500");
            app.Run("tap 2");
            app.Tap("確認");
            app.Tap("市府轉運站");
            app.Run("tap 4");
            app.Tap("確認");
            app.Tap("臺中轉運站");
            Assert.StartsWith("== Page_5_4_3", app.Run("tap 1"));
            Assert.Contains("市府轉運站", app.Screen);
            Assert.Contains("臺中轉運站", app.Screen);
            var list = app.Tap("確認");
            Assert.StartsWith("== Page_5_5_1", list);
            Assert.Contains("市府轉運站", list);
        }

        [Fact]
        public void ProfileIsSavedAndACardIsBoundThroughTheIssuersPage()
        {
            using var app = Member();
            app.Tap("會員資料");
            // Type replaces the text 王小明 with 王大明, and the gender button opens a choice answered
            // with 女.
            app.Type("王小明", "王大明");
            app.Tap("男");
            app.Run("answer 女");
            // The ID input is the element after its label, hence Number + 1. "A123" has 4
            // characters and fails the 10-character rule, while "A123456789" passes.
            app.Run("type " + (app.Number("身分證字號") + 1) + " A123");
            Assert.Contains("身分證必須為10碼", app.Tap("確認修改"));
            app.Run("answer 確認");
            app.Run("type " + (app.Number("身分證字號") + 1) + " A123456789");
            Assert.Contains("會員資料已更新", app.Tap("確認修改"));
            Assert.Contains("王大明", app.Run("back"));

            app.Tap("會員資料");
            Assert.Contains("您尚未綁定信用卡", app.Tap("常用信用卡"));
            // The plus button opens the issuer's web form at Card/Index?m=..., and the test loads
            // the matching Card/Result address with a card number and name. Back then shows the
            // card list with the last four digits 1111.
            var url = Regex.Match(app.Tap("btn_small_plus"), @"WebView (\S+Card/Index\?m=\S+)").Groups[1].Value;
            app.Run("web " + url.Replace("Card/Index", "Card/Result") + "&no=4111111111111111&name=Visa");
            var cards = app.Tap("icon_header_back");
            Assert.StartsWith("== Page_5_5_1", cards);
            Assert.Contains("1111", cards);
        }

        [Fact]
        public void MemberWithNoAddressSavesANewName()
        {
            // A new member has no city, district or address: the page shows the placeholders.
            using var app = new AppSession();
            app.Register("0922333444");
            app.Tap("icon_bottomnavi_member");
            app.Tap("會員資料");
            // The name input is the element just before the e-mail text, hence Number - 1. After
            // saving, City stays the empty string.
            app.Run("type " + (app.Number("new@example.com") - 1) + " 林小華");
            Assert.Contains("會員資料已更新", app.Tap("確認修改"));
            Assert.Equal("", PRISALIN.Support.DataCentre.Instance.LoginInfo.City);
            Assert.Contains("林小華", app.Run("back"));
        }

        [Fact]
        public void PasswordChangeChecksTheRuleAndTheConfirmationThenSucceeds()
        {
            using var app = Member();
            app.Tap("會員資料");
            app.Tap("修改密碼");
            app.Type("請輸入舊密碼", "Abc12345");
            // The rule asks for 8 to 12 characters with upper-case letters, lower-case letters and
            // digits, so "abc" fails. "Xyz98765" passes, but a confirmation of "Xyz98764" differs
            // by one digit and is refused, and only the matching pair succeeds.
            app.Type("請輸入8~12碼", "abc");
            app.Type("再次確認新密碼", "abc");
            Assert.Contains("請輸入8~12碼，須包含英文大小寫及數字", app.Tap("送出"));
            app.Run("answer 確認");
            app.Type("請輸入8~12碼", "Xyz98765");
            app.Type("再次確認新密碼", "Xyz98764");
            Assert.Contains("確認密碼不正確", app.Tap("送出"));
            app.Run("answer 確認");
            app.Type("再次確認新密碼", "Xyz98765");
            Assert.Contains("密碼修改成功", app.Tap("送出"));
        }

        [Fact]
        public void DeleteAccountNeedsEveryStatementThenTheMemberIsGone()
        {
            // A new member: the demo member still holds tickets.
            using var app = new AppSession();
            app.Register("0922333444");
            app.Tap("icon_bottomnavi_member");
            app.Tap("會員資料");
            Assert.StartsWith("== Page_5_8_1", app.Tap("申請刪除會員"));
            // With none of the five statements ticked, the request is refused; with all ticked, a
            // final warning asks for confirmation.
            Assert.Contains("尚有未勾選確認之項目", app.Tap("申請刪除會員"));
            app.Run("answer 確認");
            foreach (var statement in new[] { "無法復原", "無法登入", "一併失效", "已完成使用或退票", "操作不便" })
                app.Tap(statement);
            Assert.Contains("帳號刪除後無法復原", app.Tap("申請刪除會員"));
            Assert.Contains("已刪除會員", app.Run("answer 確認"));
            Assert.StartsWith("== Page_0_1_1", app.Run("answer 確認"));
            app.Tap("會員登入");
            app.Type("請輸入行動電話", "0922333444");
            app.Type("請輸入密碼", "Abc12345");
            // S001: the phone is no longer registered, so login goes to registration.
            Assert.StartsWith("== Page_0_3_1", app.Run("tap 2"));
        }

        [Fact]
        public void CustomerServiceCallsAndTheProblemReportIsSent()
        {
            using var app = Member();
            app.Tap("問題回報");
            // The hotline number opens a tel: intent, and resume returns to the app.
            Assert.Contains("tel:(02)5550-0100", app.Tap("(02)5550-0100"));
            app.Run("resume");
            Assert.StartsWith("== Page_5_7_6", app.Tap("App問題回報"));
            Assert.Contains("0912345678", app.Screen);
            // The report form comes filled with the member's phone, and sending without a category
            // or text is refused. The category picker is the element after its label.
            Assert.Contains("請完整輸入問題資訊", app.Tap("送出"));
            app.Run("tap " + (app.Number("請選擇您的問題類別") + 1));
            app.Run("answer APP操作");
            app.Type("請描述您的問題", "付款後畫面停住");
            Assert.Contains("您寶貴的建議已經發出", app.Tap("送出"));
            Assert.StartsWith("== Page_5_6_1", app.Run("answer 確認"));
        }

        [Fact]
        public void OthersMenuOpensAGuideAndAnAnswer()
        {
            using var app = Member();
            // The others menu is opened directly. 購票流程 shows the guide images, two backs return to
            // the menu, and element 4 of the FAQ page opens an answer.
            Assert.StartsWith("== Page_5_7_1", app.Open("Page_5_7_1"));
            Assert.StartsWith("== Page_5_7_2", app.Tap("使用導覽"));
            var guide = app.Tap("購票流程");
            Assert.StartsWith("== Page_5_7_2_Guide", guide);
            Assert.Contains("guide/img_", guide);
            app.Run("back");
            app.Run("back");
            Assert.StartsWith("== Page_5_7_3", app.Tap("常見問題"));
            Assert.Contains("發車前30分鐘以前", app.Run("tap 4"));
        }
    }
}
