using System.Linq;
using System.Text.RegularExpressions;
using Android.OS;
using Prism.Navigation;
using TorlaZa.Models;
using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace TorlaZa.Tests
{
    [Collection("App")]
    public class ShopTests
    {
        // Past the slides, signed in as the demo member, at home.
        static AppSession Member()
        {
            var app = new AppSession();
            app.Tap("略過");
            app.Tap("會員登入");
            app.Type("請輸入行動電話", "0912345678");
            app.Type("請輸入密碼", "Abc12345");
            app.Tap("登入");
            return app;
        }

        // Navigation by a registered name, as Prism does it, from the page shown.
        static string Open(AppSession app, string uri, NavigationParameters parameters = null)
        {
            var navigation = ((Page_Base_ViewModel)((NavigationPage)Application.Current.MainPage).CurrentPage.BindingContext).NavigationService;
            Looper.MainLooper.Invoke(async () => await navigation.NavigateAsync(uri, parameters ?? new NavigationParameters())).Wait();
            return app.Run("screen");
        }

        // Taps the first numbered line after the line holding text.
        static string TapAfter(AppSession app, string text)
        {
            var lines = app.Screen.Split('\n').SkipWhile(l => !l.Contains(text));
            var line = lines.Skip(1).First(l => Regex.IsMatch(l, @"^\s*\[\d+\]"));
            return app.Run("tap " + Regex.Match(line, @"\[(\d+)\]").Groups[1].Value);
        }

        // From home: opens the product of the category shown first, picks its first option, adds one.
        static void AddToCart(AppSession app, string product, string category = null)
        {
            app.Tap("旅運探索");
            if (category != null)
                TapAfter(app, category);
            app.Tap(product);
            app.Tap("加入購物車");
            app.Tap("加入購物車");
        }

        // From the cart: confirms, keeps the recipient, donates the invoice, pays by LINE Pay; the sale's number.
        static string Checkout(AppSession app)
        {
            app.Tap("結帳");
            app.Tap("確認訂購人資訊");
            app.Tap("開立發票");
            app.Tap("發票捐贈");
            app.Tap("確認");
            TapAfter(app, "LINE Pay");
            return Regex.Match(app.Screen, @"saleRecNo=(\w+)").Groups[1].Value;
        }

        [Fact]
        public void Explore()
        {
            using var app = Member();
            System.IO.File.WriteAllText("/tmp/g_explore.txt", "");
            void L(string x) => System.IO.File.AppendAllText("/tmp/g_explore.txt", x + "\n");
            AddToCart(app, "太陽餅禮盒");
            app.Tap("icon_cart");
            var sale = Checkout(app);
            L(app.Screen);
            L(Open(app, "/NavigationPage/Page_1_1_1/Page_3_2_1"));
            L(app.Tap("訂單"));
            L(app.Run("tap 2"));
            L(app.Tap("取消訂單"));
            L(app.Run("answer 確認"));
            L(app.Run("answer 確認"));
            L(app.Tap("確認"));
            L(app.Tap("取消"));
            L(Open(app, "/NavigationPage/Page_1_1_1/Page_3_2_3", new NavigationParameters { { "CompanyID", "M02" } }));
            L(app.Run("tap 1"));
            L(Open(app, "/NavigationPage/Page_1_1_1/Page_3_3_4", new NavigationParameters { { "OrderDetail", new ITB_O_0812R { company_id = "M01", sale_rec_no = sale } } }));
            app.Api.MarkPaid(sale);
            L(Open(app, "/NavigationPage/Page_1_1_1/Page_3_3_4", new NavigationParameters { { "OrderDetail", new ITB_O_0812R { company_id = "M01", sale_rec_no = sale } } }));
            L(Open(app, "/NavigationPage/Page_1_1_1/Popup_3_1_7"));
        }
    }
}
