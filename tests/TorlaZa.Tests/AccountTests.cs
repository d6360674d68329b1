using System.Threading.Tasks;
using Android.OS;
using Prism.Navigation;
using TorlaZa.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace TorlaZa.Tests
{
    [Collection("App")]
    public class AccountTests
    {
        // From the first launch's slides to the member login form.
        static void ToLoginForm(AppSession app)
        {
            app.Tap("略過");
            app.Tap("會員登入");
        }

        static string Login(AppSession app, string phone, string pwd)
        {
            app.Type("請輸入行動電話", phone);
            app.Type("請輸入密碼", pwd);
            return app.Tap("登入");
        }

        static string Verify(AppSession app, string phone)
        {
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
            app.Tap("從哪得知這個APP");
            app.Run("answer 親友推薦");
            app.Tap("with \"註冊\"");
        }

        static void Logout(AppSession app)
        {
            app.Tap("會員\"");
            app.Tap("登出");
            Assert.StartsWith("== Page_0_1_1", app.Run("answer 確認"));
        }

        static void Navigate(string uri, NavigationParameters parameters = null)
        {
            var navigation = ((Page_Base_ViewModel)((NavigationPage)Application.Current.MainPage).CurrentPage.BindingContext).NavigationService;
            Looper.MainLooper.Invoke(async () => await navigation.NavigateAsync(uri, parameters)).Wait();
        }

        [Fact]
        public void AMemberRegisteredInTheAppVerifiesBySmsAndLogsInWithThePhone()
        {
            using var app = new AppSession();
            app.Tap("略過");
            app.Tap("註冊");
            Register(app, "0955666777", "Qwe12345", "Qwe12345", "joe@example.com");
            Assert.StartsWith("== Page_0_1_8", app.Screen);
            Assert.Contains("驗證成功", Verify(app, "0955666777"));
            Assert.StartsWith("== Page_1_1_1", app.Tap("確認"));

            Logout(app);
            app.Tap("會員登入");
            Assert.StartsWith("== Page_1_1_1", Login(app, "0955666777", "Qwe12345"));
            Assert.Contains("轉運幣", app.Tap("會員\""));
        }
    }
}
