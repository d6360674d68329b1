using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Host;
using TorlaZa.Droid;
using TorlaZaApi;
using Xunit;

namespace TorlaZa.Tests
{
    // Xamarin.Forms state is static: the tests that run the app run one after another.
    [CollectionDefinition("App", DisableParallelization = true)]
    public class AppCollection { }

    /// <summary>
    /// The app started as the host starts it (MainActivity through the launcher), against its own API
    /// stand-in on a loopback port and its own data folder, driven with the host's commands.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        readonly string home = Path.Combine(Path.GetTempPath(), "torlaza-test-" + Guid.NewGuid().ToString("N"));
        Launcher launcher;

        public ApiServer Api { get; } = new ApiServer();

        public string Screen { get; private set; }

        public AppSession(params string[] args) : this(null, args) { }

        // prepare runs after the data folder and the API exist, before the app starts.
        public AppSession(Action<AppSession> prepare, params string[] args)
        {
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("TORLAZA_HOME", home);
            Environment.SetEnvironmentVariable("TORLAZA_API", Api.Start());
            prepare?.Invoke(this);
            launcher = new Launcher(() => new MainActivity());
            Screen = launcher.Start(args, TextWriter.Null);
        }

        /// <summary>Quits and launches again on the same data folder and API stand-in.</summary>
        public string Restart(params string[] args)
        {
            launcher.Dispose();
            launcher = new Launcher(() => new MainActivity());
            return Screen = launcher.Start(args, TextWriter.Null);
        }

        public string Run(string command) => Screen = launcher.Run(command);

        /// <summary>The number the screen gives the first actionable line holding text.</summary>
        public int Number(string text)
        {
            var line = Screen.Split('\n').FirstOrDefault(l => l.Contains(text) && Regex.IsMatch(l, @"^\s*\[\d+\]"));
            Assert.True(line != null, $"no actionable \"{text}\" on\n{Screen}");
            return int.Parse(Regex.Match(line, @"\[(\d+)\]").Groups[1].Value);
        }

        public string Tap(string text) => Run("tap " + Number(text));

        public string Type(string text, string value) => Run($"type {Number(text)} {value}");

        /// <summary>Past the first launch's slides and the login landing, to home as a guest.</summary>
        public string Guest()
        {
            Tap("略過");
            return Tap("下次再登入");
        }

        /// <summary>Past the first launch's slides, signed in by phone as the stand-in's demo member.</summary>
        public string SignIn()
        {
            Tap("略過");
            Tap("會員登入");
            Type("請輸入行動電話", "0912345678");
            Type("請輸入密碼", "Abc12345");
            return Tap("登入");
        }

        /// <summary>Past the first launch's slides, a new member registered and verified by the SMS code.</summary>
        public string Register(string phone)
        {
            Tap("略過");
            Tap("註冊");
            Type("請輸入行動電話", phone);
            Type("請輸入8~12碼", "Abc12345");
            Type("確認密碼", "Abc12345");
            Type("請輸入Email", "new@example.com");
            Tap("從哪得知");
            Run("answer 其他");
            Tap("with \"註冊\"");
            Type("請輸入簡訊認證碼", Api.LastSmsCode(phone));
            Tap("驗證");
            return Tap("確認");
        }

        public void Dispose()
        {
            launcher.Dispose();
            Api.Stop();
            try { Directory.Delete(home, true); } catch (IOException) { }
        }
    }
}
