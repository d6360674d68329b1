/*
 * Drives the app's Android services through a running AppSession and checks what each leaves on
 * the host's screen dump or in its fakes. It covers root detection, the calendar and app-link
 * intents, analytics events, and the loading overlay across pause. Calls that touch views go
 * through OnMain so that they run on the main looper.
 */
using System;
using System.IO;
using System.Linq;
using Android.Content.PM;
using Android.OS;
using Firebase.Analytics;
using Toolbox.Interface;
using Xamarin.Forms;
using Xunit;

namespace TorlaZa.Tests
{
    [Collection("App")]
    public class AndroidDeviceTests
    {
        /// <summary>
        /// Wraps the synchronous action in an async lambda for Looper.Invoke and blocks on the
        /// task, so the next assertion sees what the action did.
        /// </summary>
        static void OnMain(Action action) => Looper.MainLooper.Invoke(async () => action()).Wait();

        // An "su" that answers as root: every request is refused before it leaves the device.
        [Fact]
        public void ARootedDeviceGetsNoAnswerFromTheServer()
        {
            using var app = new AppSession(a =>
            {
                // TORLAZA_HOME is this session's fresh data folder, set before prepare runs, so
                // the fake su lives only as long as the session.
                var folder = Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("TORLAZA_HOME"), "system", "xbin"));
                var su = Path.Combine(folder.FullName, "su");
                // The script reads one line, answers with a root id line, then reads once more.
                File.WriteAllText(su, "#!/bin/sh\nread line\necho 'uid=0(root) gid=0(root)'\nread line\n");
                // Without the owner's execute bit the script could not be run as a command.
                File.SetUnixFileMode(su, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            });
            Assert.True(DependencyService.Get<IDevice>().IsRoot);
            Assert.Contains("-- Toast \"本APP不支援ROOT設備\"", app.Tap("略過"));
        }

        [Fact]
        public void DeviceCalendarOpensTheCalendarsInsertScreen()
        {
            using var app = new AppSession();
            app.Guest();
            var ride = new CalendarEventModel { Title = "乘車提醒", WhereWhen = "臺北轉運站 08:00", Description = "1819", ExpireDate = new DateTime(2030, 1, 2, 0, 0, 0, DateTimeKind.Utc) };
            OnMain(() => DependencyService.Get<IDeviceCalendar>().AddAppointment(ride));
            // The event begins at ExpireDate in Unix milliseconds, 1893542400000, and ends 1000 ms
            // later; the description joins WhereWhen and Description with a space.
            Assert.Contains("behind: Activity android.intent.action.INSERT content://com.android.calendar/events title=乘車提醒 description=臺北轉運站 08:00 1819 beginTime=1893542400000 endTime=1893542401000", app.Run("screen"));
        }

        [Fact]
        public void AppLinkerOpensAnInstalledAppElseItsStorePage()
        {
            using var app = new AppSession();
            app.Guest();
            var linker = DependencyService.Get<IAppLinker>();
            OnMain(() => linker.AppLinkByUrl("umaji://wdt/cancel_booking?status=0", "com.umaji.app", "正在返回Umaji"));
            // The package is not installed yet, so after 2500 ms the store page for it is the
            // activity behind the app.
            Assert.Contains("behind: Activity android.intent.action.VIEW market://details?id=com.umaji.app", app.Run("wait 2500"));
            app.Run("resume");
            PackageManager.InstalledPackages.Add("com.umaji.app");
            try
            {
                OnMain(() => linker.AppLinkByUrl("umaji://wdt/cancel_booking?status=0", "com.umaji.app", "正在返回Umaji"));
                var screen = app.Run("screen");
                Assert.Contains("正在返回Umaji", screen);
                Assert.Contains("behind: Activity android.intent.action.VIEW umaji://wdt/cancel_booking?status=0 package com.umaji.app", screen);
            }
            finally
            {
                // InstalledPackages is static and shared, so the package is removed even when an
                // assertion fails.
                PackageManager.InstalledPackages.Remove("com.umaji.app");
            }
        }

        [Fact]
        public void AnalyticsLogsEventsUnderAFixedName()
        {
            using var app = new AppSession();
            DependencyService.Get<IGoogleAnalyticsService>().LogEvent("bus stop#12", "route", "1819");
            // Last() is the newest event recorded; the space and '#' in the name come out as
            // underscores.
            var logged = FirebaseAnalytics.GetInstance(null).Logged.Last();
            Assert.Equal("bus_stop_12", logged.Name);
            Assert.Equal("1819", logged.Parameters.GetString("route"));
        }

        [Fact]
        public void PauseClearsTheLoadingOverlayUnderTheCover()
        {
            using var app = new AppSession();
            app.Guest();
            OnMain(() => DependencyService.Get<ILodingPageService>().ShowLoadingPage());
            Assert.Contains("-- Dialog Page_Loading", app.Run("screen"));
            // Pausing swaps the loading dialog for the bg_opening cover; resuming leaves no dialog
            // at all.
            var screen = app.Run("pause");
            Assert.DoesNotContain("Page_Loading", screen);
            Assert.Contains("-- Dialog ContentPage Image bg_opening", screen);
            Assert.DoesNotContain("-- Dialog", app.Run("resume"));
        }
    }
}
