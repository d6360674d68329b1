// Stand-in for Android's launcher: `dotnet run --project stubs/Android.Host -- [tbswdt://host/seg...] [--push JSON]`
// starts the app's MainActivity and prints its screen; commands, one a line on stdin, act on it.
using System;
using System.Text;
using Android.Host;
using TorlaZa.Droid;

Console.OutputEncoding = Encoding.UTF8;
Console.InputEncoding = Encoding.UTF8;
using var launcher = new Launcher(() => new MainActivity());
Console.Write(launcher.Start(args, Console.Error));
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    Console.WriteLine("> " + line.Trim());
    Console.Write(launcher.Run(line));
}
