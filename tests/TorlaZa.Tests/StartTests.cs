/*
 * Checks app start-up: the screens shown on first and later launches, and that every page the app
 * registers can be opened by navigation.
 */
using System.Collections.Generic;
using System.Reflection;
using Android.OS;
using Prism.Ioc;
using Xamarin.Forms;
using Xunit;

namespace TorlaZa.Tests
{
    [Collection("App")]
    public class StartTests
    {
        class Names : IContainerRegistry
        {
            public List<string> Pages = new List<string>();
            public void RegisterInstance(System.Type type, object instance) { }
            public void RegisterSingleton(System.Type from, System.Type to) { }
            public void Register(System.Type from, System.Type to) { }
            /// <summary>
            /// Only Page types registered under a name are collected, leaving out NavigationPage.
            /// </summary>
            public void Register(System.Type from, System.Type to, string name) { if (typeof(Page).IsAssignableFrom(to) && name != "NavigationPage") Pages.Add(name); }
        }

        [Fact]
        public void FirstLaunchShowsTheSlidesAndALaterOneGoesThroughPageMain()
        {
            using var app = new AppSession();
            Assert.StartsWith("== Page_Introduction", app.Screen);
            Assert.StartsWith("== Page_0_1_1", app.Tap("略過"));
            Assert.StartsWith("== Page_1_1_1", app.Tap("下次再登入"));

            // No member signed in: PageMain sends the later launch to the login landing.
            Assert.StartsWith("== Page_0_1_1", app.Restart());
        }

        [Fact]
        public void EveryRegisteredPageOpensThroughNavigation()
        {
            using var app = new AppSession();
            app.Guest();
            var names = new Names();
            // The private RegisterTypes is run on the Android main looper and waited on, so
            // registration happens on the UI thread.
            Looper.MainLooper.Invoke(async () => typeof(App).GetMethod("RegisterTypes", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Application.Current, new object[] { names })).Wait();
            // The count is fixed at 81, so registering or removing a page means updating it.
            Assert.Equal(81, names.Pages.Count);
            var failed = new List<string>();
            foreach (var name in names.Pages)
            {
                // PageMain routes on by itself (to the login landing, with no member signed in).
                var screen = Record.Exception(() => app.Open("/NavigationPage/Page_1_1_1/" + name))?.Message ?? app.Screen;
                // For PageMain the prefix is just "== ", so any screen passes, since it moves on
                // by itself.
                if (!screen.StartsWith("== " + (name == "PageMain" ? "" : name)))
                    failed.Add(name + ": " + screen.Split('\n')[0]);
            }
            Assert.Empty(failed);
        }
    }
}
