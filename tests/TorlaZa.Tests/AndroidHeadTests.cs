/*
 * Launches the whole app through AppSession and checks start-up and navigation from the screen
 * dump. It covers restoring a signed-in member, a token the server rejects, a forced update, and
 * resource sizes computed from the display. It also covers deep links given at launch or while
 * running, push messages, and the back button. Resource and FirstLabel read Xamarin.Forms state on
 * the main looper, because elements and resources belong to that thread. A line such as "==
 * Page_2_7_1  (Page_1_1_1 > Page_2_7_1)" names the top page followed by its navigation stack.
 */
using Activity = Android.App.Activity;
using Android.OS;
using Android.Provider;
using Xamarin.Forms;
using Xunit;

namespace TorlaZa.Tests
{
    [Collection("App")]
    public class AndroidHeadTests
    {
        // Past the slides and the login landing, signed in as the seed's demo member: home.

        static double Resource(string key)
        {
            object value = null;
            // Application resources are read on the main looper; IsType both checks that the value
            // is a double and unboxes it.
            Looper.MainLooper.Invoke(async () => value = Application.Current.Resources[key]).Wait();
            return Assert.IsType<double>(value);
        }

        static Label FirstLabel(string text)
        {
            Label found = null;
            // Depth-first over logical children from MainPage; only the first match is kept, and
            // null is returned when no label has that text.
            void Walk(Element e)
            {
                if (found == null && e is Label l && l.Text == text)
                    found = l;
                foreach (var child in ((IElementController)e).LogicalChildren)
                    Walk(child);
            }
            Looper.MainLooper.Invoke(async () => Walk(Application.Current.MainPage)).Wait();
            return found;
        }

        [Fact]
        public void LaterLaunchRestoresTheSignedInMemberThroughPageMainToHome()
        {
            using var app = new AppSession();
            // Page_1_1_1 is home; Restart reuses the same data folder and API, so the saved member
            // skips the login button.
            Assert.StartsWith("== Page_1_1_1", app.SignIn());

            var screen = app.Restart();
            Assert.StartsWith("== Page_1_1_1", screen);
            Assert.DoesNotContain("登入會員", screen);
        }

        [Fact]
        public void ATokenTheServerNoLongerKnowsSendsTheMemberToTheLoginLanding()
        {
            using var app = new AppSession();
            app.SignIn();
            // A second server starts with its own empty state, so it does not know the token the
            // first one issued.
            using var other = new TorlaZaApi.ApiServer();
            // The relaunch reads TORLAZA_API at start, so it talks to the new server; the next
            // AppSession sets the variable again.
            System.Environment.SetEnvironmentVariable("TORLAZA_API", other.Start());
            var screen = app.Restart();
            Assert.StartsWith("== Page_0_1_1", screen);
            Assert.Contains("用戶資訊失效", screen);
        }

        [Fact]
        public void ANewerVersionOnTheServerSendsTheUserToTheStoreFirst()
        {
            using var app = new AppSession(a =>
            {
                // Reflection on the API server's settings sets the version it reports to "1.1"
                // before the app first asks.
                var settings = a.Backend("_set");
                settings.GetType().GetField("appVersion").SetValue(settings, "1.1");
            });
            Assert.Contains("-- Alert \"版本過期\"", app.Tap("略過"));
            Assert.Contains("啟動GooglePlay下載", app.Run("answer 確認"));
            // Confirming the alert opens the store page for the package, which appears behind the
            // app after 2500 ms; resume brings the app back.
            Assert.Contains("behind: Activity android.intent.action.VIEW market://details?id=ANDROID_PACKAGE_ID", app.Run("wait 2500"));
            app.Run("resume");
            // Start-up goes on five seconds after the alert.
            Assert.StartsWith("== Page_0_1_1", app.Run("wait 3000"));
        }

        // 1080 px at density 2.75 is 392.7 wide: spaces follow the width, fonts the width over the font scale.
        [Fact]
        public void SetupSizeWritesSpacesFromTheWidthAndFontsFromTheFontScale()
        {
            using var app = new AppSession();
            var width = 1080 / 2.75;
            // Worked: 392.727 / 14 = 28.05, rounded to 28; for spaceSizeMicroX0Point5, 392.727 /
            // 26 × 0.5 = 7.55, rounded to 8.
            Assert.Equal(System.Math.Round(width / 14), Resource("spaceSizeLarge"));
            Assert.Equal(System.Math.Round(width / 26 * 0.5), Resource("spaceSizeMicroX0Point5"));
            // 392.727 / 18 = 21.82 gives 22; titleBarHeight is the same quotient × 2.4 = 52.36,
            // not rounded, so it is compared to 3 decimals.
            Assert.Equal(System.Math.Round(width / 18), Resource("fontSizeMedium"));
            Assert.Equal(width / 18 * 2.4, Resource("titleBarHeight"), 3);
            var resolver = ((Activity)Forms.Context).ContentResolver;
            try
            {
                // The font scale is a system setting read at start, so the app must restart to
                // pick it up.
                Settings.System.PutFloat(resolver, Settings.System.FontScale, 1.5f);
                app.Restart();
                Assert.Equal(System.Math.Round(width / 14), Resource("spaceSizeLarge"));
                // Spaces stay at 28 while fonts shrink: 28.05 / 1.5 = 18.70, rounded to 19.
                Assert.Equal(System.Math.Round(width / 14 / 1.5), Resource("fontSizeLarge"));
                // The slides read them: the skip label's font is the resource it names.
                Assert.Equal(Resource("fontSizeSmall"), FirstLabel("略過").FontSize);
            }
            finally
            {
                // The scale is reset to 1 for the tests that come after, whether or not the
                // assertions passed.
                Settings.System.PutFloat(resolver, Settings.System.FontScale, 1f);
            }
        }

        [Fact]
        public void ColdLinksLandWherePageMainSendsThem()
        {
            // The link is a launch argument, so it arrives cold, before any member exists.
            using var app = new AppSession("tbswdt://ticket/TK404");
            // First launch: the slides carry the link on to PageMain, which with no member goes to the login landing.
            Assert.StartsWith("== Page_Introduction", app.Screen);
            app.SignIn();
            // A cold link with a member signed in opens its page over home, so home stays at the
            // bottom of the stack.
            Assert.StartsWith("== Page_2_7_1  (Page_1_1_1 > Page_2_7_1)", app.Restart("tbswdt://lnp/1/T1/100/TX1"));
            Assert.StartsWith("== Page_3_1_8  (Page_1_1_1 > Page_3_1_8)", app.Restart("tbswdt://lnp/2/T1/100?transactionId=TX1"));
            // Three segments and no query once crashed OnCreate.
            Assert.StartsWith("== Page_2_6_1  (Page_1_1_1 > Page_2_6_1)", app.Restart("tbswdt://lnp/3/T1/100"));
            // The ticket link passes through Page_6_1_2 before Page_6_5_1.
            Assert.StartsWith("== Page_6_5_1  (Page_1_1_1 > Page_6_1_2 > Page_6_5_1)", app.Restart("tbswdt://ticket/TK404"));
            // Too few segments and unknown hosts start the app as a plain launch does.
            Assert.StartsWith("== Page_1_1_1\n", app.Restart("tbswdt://jko/1"));
            Assert.StartsWith("== Page_1_1_1\n", app.Restart("tbswdt://nowhere/a/b"));
        }

        [Fact]
        public void WarmLinksGoThroughTheApplinkMessage()
        {
            using var app = new AppSession();
            app.SignIn();
            // The "link" command delivers the link to the running app, unlike the Restart links
            // above.
            Assert.StartsWith("== Page_2_7_1  (Page_1_1_1 > Page_2_7_1)", app.Run("link tbswdt://jko/1/S404"));
            // An lnp order of an unknown type gives a toast that names the type, and no page is
            // opened.
            Assert.Contains("-- Toast \"無法處理的訂單類別 Type=[9]\"", app.Run("link tbswdt://lnp/9/T1/100/TX1"));
            // The station segments are percent-encoded; the search page must show both stations
            // and the date taken from the link.
            var search = app.Run("link tbswdt://umaji/order/%E8%87%BA%E5%8C%97%E8%BD%89%E9%81%8B%E7%AB%99/%E8%87%BA%E4%B8%AD%E8%BD%89%E9%81%8B%E7%AB%99/C01/2030-01-02%2008%3A00/U1");
            Assert.StartsWith("== Page_2_1_2  (Page_1_1_1 > Page_2_1_1 > Page_2_1_2)", search);
            Assert.Contains("臺北轉運站 → 臺中轉運站", search);
            Assert.Contains("2030/01/02", search);
            var refund = app.Run("link tbswdt://umaji/refund/C01/S404/T404/U1");
            Assert.StartsWith("== Page_6_1_2  (Page_1_1_1 > Page_6_1_2)", refund);
            // The alert title is empty and its message carries the code from the link; answering
            // 確認 clears it.
            Assert.Contains("-- Alert \"\" \"實聯登記完成（Q1）", app.Run("link tbswdt://covidreg/Q1"));
            app.Run("answer 確認");
            Assert.StartsWith("== Page_1_1_1\n", app.Run("link tbswdt://nowhere/a"));
        }

        [Fact]
        public void PushesOpenThePageTheirTypeNames()
        {
            // Cold: push_type alone reaches PageMain, which has no route for a string: home.
            using var app = new AppSession();
            app.SignIn();
            // "--push" with a JSON payload starts the app as a launch from a notification.
            Assert.StartsWith("== Page_1_1_1\n", app.Restart("--push", "{\"type\":\"4\"}"));
            // Warm: push_data reaches the home page's "AndroidNotifyAction".
            Assert.StartsWith("== Page_3_1_1  (Page_1_1_1 > Page_3_1_1)", app.Run("push {\"title\":\"t\",\"body\":\"b\",\"type\":\"4\",\"link\":\"\"}"));
            // The type-5 push opens two pages, Page_5_1_1 and then Page_5_2_1 over it.
            Assert.StartsWith("== Page_5_2_1  (Page_1_1_1 > Page_5_1_1 > Page_5_2_1)", app.Run("push {\"type\":\"5\"}"));
            Assert.StartsWith("== Page_1_3_1  (Page_1_1_1 > Page_1_3_1)", app.Run("push {\"type\":\"2\",\"link\":\"A01\"}"));
            // Page_1_3_1 is still on the stack from the previous push, and a link that looks like
            // a URL opens a WebView over it.
            var web = app.Run("push {\"type\":\"2\",\"link\":\"http://127.0.0.1:1/news\"}");
            Assert.StartsWith("== Page_WebView  (Page_1_1_1 > Page_1_3_1 > Page_WebView)", web);
        }

        // Every navigation home makes another home view model: only the newest routes the tap.
        [Fact]
        public void APushActsOnceHoweverOftenHomeWasOpened()
        {
            using var app = new AppSession();
            app.Guest();
            // The two pushes open home twice, so more than one home view model exists before the
            // handler below is counted.
            app.Run("push {\"type\":\"1\"}");
            app.Run("push {\"type\":\"1\"}");
            var navigations = 0;
            // The handler counts only MainPage changes, so a push routed by more than one home
            // view model would count more than 1.
            Looper.MainLooper.Invoke(async () => Application.Current.PropertyChanged += (s, e) => navigations += e.PropertyName == "MainPage" ? 1 : 0).Wait();
            Assert.StartsWith("== Page_2_1_1  (Page_1_1_1 > Page_2_1_1)", app.Run("push {\"type\":\"3\"}"));
            Assert.Equal(1, navigations);
        }

        [Fact]
        public void PushForMembersOnlyAsksAGuestToSignIn()
        {
            using var app = new AppSession();
            app.Guest();
            // Type 8 is for members only; a guest gets the prompt, and confirming leads to the
            // login landing Page_0_1_1.
            Assert.Contains("此功能為會員專屬服務", app.Run("push {\"type\":\"8\"}"));
            Assert.StartsWith("== Page_0_1_1", app.Run("answer 確認"));
        }

        [Fact]
        public void BackClosesThePopupThenPopsThenLeavesForTheHomeScreen()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Tap("旅運探索");
            app.Tap("太陽餅禮盒");
            Assert.Contains("Popup_3_1_3", app.Tap("選擇規格"));
            // The first back closes the popup and leaves its page, Page_3_1_2, where it was.
            var screen = app.Run("back");
            Assert.StartsWith("== Page_3_1_2  (Page_1_1_1 > Page_3_1_1 > Page_3_1_2)", screen);
            Assert.DoesNotContain("Popup_3_1_3", screen);
            Assert.StartsWith("== Page_3_1_1  (Page_1_1_1 > Page_3_1_1)", app.Run("back"));
            // This back pops to home, and the next one at home leaves for the launcher's HOME
            // intent, with the bg_opening cover shown.
            app.Run("back");
            screen = app.Run("back");
            Assert.Contains("-- Activity android.intent.action.MAIN [android.intent.category.HOME]", screen);
            Assert.Contains("-- Dialog ContentPage Image bg_opening", screen);
            screen = app.Run("resume");
            Assert.StartsWith("== Page_1_1_1\n", screen);
            Assert.DoesNotContain("-- Dialog", screen);
        }
    }
}
