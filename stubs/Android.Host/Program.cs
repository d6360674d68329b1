// Stand-in for Android's launcher: `dotnet run --project stubs/Android.Host -- [tbswdt://host/seg...] [--push JSON]`
// starts the app's MainActivity and prints its screen on stdout; commands, one a line on stdin, act
// on it. What the app and the API stand-in write to the console goes to stderr, as logcat.
using System;
using System.IO;
using System.Text;
using Android.Host;
using TorlaZa.Droid;

var screen = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true };
Console.SetOut(Console.Error);
Console.InputEncoding = Encoding.UTF8;
using var launcher = new Launcher(() => new MainActivity());
screen.Write(launcher.Start(args, Console.Error));
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    screen.WriteLine("> " + line.Trim());
    screen.Write(launcher.Run(line));
}
