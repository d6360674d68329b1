/*
 * Drives the member account flows end to end through AppSession: each test opens a fresh session,
 * taps and types by visible text, answers dialogs with "answer" commands and checks the text the
 * session hands back, whose first line "== Page_x" names the page showing. SMS codes and temporary
 * passwords are read back through app.Api.LastSmsCode, so verification needs no phone. The tests
 * cover phone login and its result codes, registration and its checks, the forgotten-password
 * reset, Google, LINE and Facebook sign-in, the rebind notice and the terms pages.
 */
using System.Text.RegularExpressions;
using Android.OS;
using Prism.Navigation;
using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace TorlaZa.Tests
{
    /// <summary>
    /// Joins the xUnit "App" collection, whose tests run one at a time rather than in parallel, as
    /// they all drive the static Application.Current and the main looper.
    /// </summary>
    [Collection("App")]
    public class AccountTests
    {
        // From the first launch's slides to the member login form.
        static void ToLoginForm(AppSession app)
        {
            app.Tap("略過");
            app.Tap("會員登入");
        }

        /// <summary>
        /// Returns what the final Tap returns, which callers match for the page reached or the
        /// error shown.
        /// </summary>
        static string Login(AppSession app, string phone, string pwd)
        {
            app.Type("請輸入行動電話", phone);
            app.Type("請輸入密碼", pwd);
            return app.Tap("with \"");
        }

        static string Verify(AppSession app, string phone)
        {
            // The code is the last one the test backend sent to that phone, so it must follow the
            // registration or login that sent it.
            app.Type("請輸入簡訊認證碼", app.Api.LastSmsCode(phone));
            return app.Tap("驗證");
        }

        static void Register(AppSession app, string phone, string pwd, string confirm, string email)
        {
            app.Type("請輸入行動電話", phone);
            app.Type("請輸入8~12碼", pwd);
            // A blank button lies over each of these two fields until it is tapped.
            app.Run("tap " + (app.Number("確認密碼") + 1));
            app.Type("確認密碼", confirm);
            app.Run("tap " + (app.Number("請輸入Email") + 1));
            app.Type("請輸入Email", email);
            // The element numbered just before the referral-code field raises a dialog, answered
            // here with 親友推薦.
            app.Run("tap " + (app.Number("請輸入推薦碼") - 1));
            app.Run("answer 親友推薦");
            // The result of this tap is not returned; callers read app.Screen afterwards.
            app.Tap("with \"註冊\"");
        }

        static void Logout(AppSession app)
        {
            app.Tap("會員\"");
            app.Tap("登出");
            // Logging out must end on the landing page once the confirm dialog is answered.
            Assert.StartsWith("== Page_0_1_1", app.Run("answer 確認"));
        }

        // The landing's LINE and Facebook commands: no shown button runs them on Android.
        static string Run(AppSession app, string command)
        {
            // Reaches the landing page's view model through the NavigationPage at the root, so the
            // cast throws if the main page is anything else.
            var landing = (Page_0_1_1_ViewModel)((NavigationPage)Application.Current.MainPage).CurrentPage.BindingContext;
            // The command is looked up by property name, e.g. "LineLoginCommand"; a wrong name
            // makes GetProperty return null and the GetValue call throw.
            var run = (System.Windows.Input.ICommand)typeof(Page_0_1_1_ViewModel).GetProperty(command).GetValue(landing);
            // Executed on the main looper and waited on before the screen is dumped.
            Looper.MainLooper.Invoke(async () => run.Execute(null)).Wait();
            return app.Run("screen");
        }

        [Fact]
        public void AMemberRegisteredInTheAppVerifiesBySmsAndLogsInWithThePhone()
        {
            using var app = new AppSession();
            app.Tap("略過");
            app.Tap("註冊");
            Register(app, "0955666777", "Qwe12345", "Qwe12345", "joe@example.com");
            // Registering goes straight to the SMS verification page, before any login.
            Assert.StartsWith("== Page_0_1_8", app.Screen);
            Assert.Contains("驗證成功", Verify(app, "0955666777"));
            Assert.StartsWith("== Page_1_1_1", app.Tap("確認"));

            // The member just created must log in again with the same phone and password after
            // logging out.
            Logout(app);
            app.Tap("會員登入");
            Assert.StartsWith("== Page_1_1_1", Login(app, "0955666777", "Qwe12345"));
            Assert.Contains("轉運幣", app.Tap("會員\""));
        }

        [Fact]
        public void LoginResultCodesLeadToTheirPages()
        {
            using var app = new AppSession();
            ToLoginForm(app);
            // The wrong-password message must appear exactly once in the returned text, and the
            // form stays open.
            Assert.Single(Regex.Matches(Login(app, "0912345678", "Wrong123"), "帳號或密碼錯誤"));
            Assert.StartsWith("== Page_0_1_2", app.Screen);
            // S005: a malformed phone stays on the form.
            Assert.Contains("手機號碼格式錯誤", Login(app, "0912", "Abc12345"));
            Assert.StartsWith("== Page_0_1_2", app.Screen);
            // S001: an unknown phone goes to registration.
            Assert.StartsWith("== Page_0_3_1", Login(app, "0933000111", "Abc12345"));
            // The phone is now registered but unverified; two backs return to where Login can type
            // again.
            Register(app, "0933000111", "Abc12345", "Abc12345", "amy@example.com");
            app.Tap("icon_header_back");
            app.Tap("icon_header_back");
            // S002: an unverified phone goes to its SMS code, the one sent at registration.
            Assert.StartsWith("== Page_0_1_8", Login(app, "0933000111", "Abc12345"));
            Verify(app, "0933000111");
            Assert.StartsWith("== Page_1_1_1", app.Tap("確認"));
        }

        [Fact]
        public void AGoogleAccountCompletesWithAPhoneAndThenSignsInStraightAway()
        {
            using var app = new AppSession();
            app.Tap("略過");
            // Cancelled: no account given.
            Assert.StartsWith("== Page_0_1_1", app.Tap("Google"));
            app.Run("signin amy@gmail.com");
            // Once signin has named an account, the same tap reaches the phone-binding form,
            // prefilled with that address.
            Assert.Contains("此帳號尚未綁定手機", app.Tap("Google"));
            Assert.Contains("Entry \"amy@gmail.com\"", app.Screen);
            app.Type("請輸入行動電話", "0922333444");
            // Sending before the source of the app is chosen raises an alert, which is answered
            // before 網路搜尋 is picked from the sheet.
            Assert.Contains("請選擇從哪得知這個APP", app.Tap("送出"));
            app.Run("answer 確認");
            app.Tap("從哪得知這個APP");
            app.Run("answer 網路搜尋");
            Assert.StartsWith("== Page_0_1_8", app.Tap("送出"));
            // A wrong code shows 驗證碼錯誤 and keeps the page open for the right one, typed by Verify
            // next.
            Assert.Contains("驗證碼錯誤", app.Type("請輸入簡訊認證碼", "000000") + app.Tap("驗證"));
            Verify(app, "0922333444");
            Assert.StartsWith("== Page_1_1_1", app.Tap("確認"));

            Logout(app);
            // Now bound to a phone, the same Google account skips the form and lands on the member
            // page.
            app.Run("signin amy@gmail.com");
            Assert.StartsWith("== Page_1_1_1", app.Tap("Google"));
            Logout(app);
            // S042: the account has no password yet; registering the phone sets one.
            app.Tap("會員登入");
            Assert.StartsWith("== Page_0_3_1", Login(app, "0922333444", "Abc12345"));
            // The registration form comes prefilled with the phone that was typed at login.
            Assert.Contains("Entry \"0922333444\"", app.Screen);
        }

        [Fact]
        public void AForgottenPasswordIsReplacedByATemporaryOneThatMustBeReset()
        {
            using var app = new AppSession();
            ToLoginForm(app);
            app.Tap("忘記密碼");
            app.Type("請輸入行動電話", "0912345678");
            app.Type("請輸入Email", "other@example.com");
            // Phone and email must belong to the same member; a mismatch shows its message exactly
            // once.
            Assert.Single(Regex.Matches(app.Tap("送出"), "手機號碼與電子信箱不符"));
            app.Type("請輸入Email", "demo@example.com");
            Assert.Contains("臨時密碼已發送", app.Tap("送出"));
            Assert.Contains("重設密碼", app.Tap("前往登入"));
            // S003: the temporary password leads to the reset form.
            Assert.StartsWith("== Page_0_2_3", Login(app, "0912345678", app.Api.LastSmsCode("0912345678")));
            app.Type("請輸入8~12碼", "Xyz98765");
            // The confirmation differs from the new password by its last digit, so this send is
            // refused with an alert.
            app.Type("確認密碼", "Xyz98766");
            Assert.Contains("Alert", app.Tap("送出"));
            app.Run("answer 確認");
            app.Type("確認密碼", "Xyz98765");
            Assert.Contains("重設密碼成功", app.Tap("送出"));
            Assert.StartsWith("== Page_0_1_1", app.Tap("確認"));
            app.Tap("會員登入");
            // The new password has replaced the temporary one for later logins.
            Assert.StartsWith("== Page_1_1_1", Login(app, "0912345678", "Xyz98765"));
        }

        [Fact]
        public void RegistrationChecksItsFieldsAndRefusesARegisteredPhone()
        {
            using var app = new AppSession();
            app.Tap("略過");
            app.Tap("註冊");
            Register(app, "0955666777", "Qwe12345", "Qwe12344", "joe@example.com");
            Assert.Contains("Alert \"密碼錯誤\" \"確認密碼不正確\"", app.Screen);
            app.Run("answer 確認");
            // qwerty12 has an allowed length yet is refused, while Qwe12345 passes in the other
            // tests, so the check asks for more than 8 to 12 characters.
            Register(app, "0955666777", "qwerty12", "qwerty12", "joe@example.com");
            Assert.Contains("Alert \"密碼錯誤\" \"請輸入8~12碼", app.Screen);
            app.Run("answer 確認");
            // 0912345678 is the member the login and reset tests also use, so it is already
            // registered.
            Register(app, "0912345678", "Qwe12345", "Qwe12345", "joe@example.com");
            Assert.Contains("此手機號碼已註冊", app.Screen);
        }

        [Fact]
        public void TheTermsMenuOpensTheRulesAndEachCarriersContract()
        {
            using var app = new AppSession();
            app.Tap("略過");
            app.Tap("註冊");
            Assert.StartsWith("== Page_0_3_3", app.Tap("會員條款"));
            // Each rules entry opens a web page, checked by its path.
            Assert.Contains("/useRule.do", app.Tap("APP使用規章"));
            app.Tap("icon_header_back");
            Assert.Contains("/ticketInstruction.do", app.Tap("網路購票須知"));
            app.Tap("icon_header_back");
            Assert.Contains("/privacy.do", app.Tap("隱私權條款"));
            app.Tap("icon_header_back");
            // The carrier contract lists the carriers first, each opening its contract page by its
            // own compId.
            Assert.Contains("南星客運", app.Tap("業者運送契約"));
            Assert.Contains("/contract.do?compId=C02", app.Tap("南星客運"));
            // Back from a contract returns to the carrier list, and back again to the terms menu.
            Assert.Contains("東海客運", app.Tap("icon_header_back"));
            Assert.StartsWith("== Page_0_3_3", app.Tap("icon_header_back"));
        }

        [Fact]
        public void TheRebindNoticeLeadsToATemporaryPasswordForThePhone()
        {
            using var app = new AppSession();
            app.Tap("略過");
            // The rebind notice is opened directly with the Phone and Email it is passed; its next
            // step shows that phone prefilled.
            Assert.Contains("關閉 Facebook 與 Google", app.Open("Page_0_2_2", new NavigationParameters { { "Phone", "0912345678" }, { "Email", "demo@example.com" } }));
            Assert.Contains("帳號綁定", app.Tap("下一步"));
            Assert.Contains("Entry \"0912345678\"", app.Screen);
            Assert.Contains("臨時密碼已發送", app.Tap("送出"));
        }

        [Fact]
        public void LineAndFacebookSignInThroughTheirWebPages()
        {
            using var app = new AppSession();
            app.Tap("略過");
            // LINE's command opens its OAuth authorize page in a WebView; signin completes it, and
            // an unbound LINE account goes to the binding form Page_0_1_7.
            Assert.Contains("WebView https://access.line.me/oauth2/v2.1/authorize?", Run(app, "LineLoginCommand"));
            Assert.StartsWith("== Page_0_1_7", app.Run("signin lin"));
            app.Type("請輸入行動電話", "0912345678");
            app.Type("請輸入Email", "demo@example.com");
            app.Tap("從哪得知這個APP");
            app.Run("answer 其他");
            app.Tap("送出");
            Verify(app, "0912345678");
            Assert.StartsWith("== Page_1_1_1", app.Tap("確認"));
            Logout(app);
            // The second LINE sign-in is already bound to the phone and lands on the member page.
            Run(app, "LineLoginCommand");
            Assert.StartsWith("== Page_1_1_1", app.Run("signin lin"));
            Logout(app);
            Assert.Contains("WebView https://www.facebook.com/dialog/oauth?", Run(app, "FacebookCommand"));
            // The email from Facebook shows prefilled on the form that follows.
            Assert.Contains("Entry \"fb@example.com\"", app.Run("signin fb@example.com"));
        }
    }
}
