// Stand-in for Java.Lang and Java.IO (Mono.Android): there is no Java VM here, so objects carry no
// Java peer, and the device runs only the programs found in its system folders (system/bin,
// system/xbin under its data folder): none, su included, unless someone puts them there.
using System.IO;
using System.Text;

namespace Java.Lang
{
    public class Object : System.IDisposable
    {
        public void Dispose() => Dispose(true);

        protected virtual void Dispose(bool disposing) { }
    }

    public interface ICharSequence
    {
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value) => this.value = value;

        public override string ToString() => value;
    }

    public sealed class Class
    {
        internal Class(string name) => Name = name;

        public string Name { get; }
    }

    public class Exception : System.Exception
    {
        public Exception(string message) : base(message) { }

        // java.io.IOException for Java.IO.IOException.
        public Class Class => new Class(GetType().Namespace.ToLowerInvariant() + "." + GetType().Name);
    }

    public class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message) { }
    }

    public abstract class Process : Object
    {
        public abstract Stream OutputStream { get; }

        public abstract Stream InputStream { get; }
    }

    public sealed class Runtime : Object
    {
        static readonly Runtime runtime = new Runtime();

        public static Runtime GetRuntime() => runtime;

        public Process Exec(string command)
        {
            foreach (var folder in new[] { "system/bin", "system/xbin" })
            {
                // The whole command string, arguments included, is used as a single file name.
                // Java splits the string at spaces and passes the remaining words to the program
                // as arguments.
                var file = Path.Combine(Android.Content.Context.DataFolder, folder, command);
                if (File.Exists(file))
                    return new Started(System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(file)
                    {
                        UseShellExecute = false,
                        RedirectStandardInput = true,
                        RedirectStandardOutput = true
                    }));
            }
            throw new Java.IO.IOException($"Cannot run program \"{command}\": error=2, No such file or directory");
        }

        sealed class Started : Process
        {
            readonly System.Diagnostics.Process process;

            public Started(System.Diagnostics.Process process) => this.process = process;

            public override Stream OutputStream => process.StandardInput.BaseStream;

            public override Stream InputStream => process.StandardOutput.BaseStream;
        }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class DataOutputStream : Java.Lang.Object
    {
        readonly Stream stream;

        public DataOutputStream(Stream stream) => this.stream = stream;

        // Each char is written as its low byte, as Java does.
        public void WriteBytes(string s)
        {
            foreach (var c in s)
                stream.WriteByte((byte)c);
        }

        public void Flush() => stream.Flush();
    }

    public class DataInputStream : Java.Lang.Object
    {
        readonly Stream stream;

        public DataInputStream(Stream stream) => this.stream = stream;

        public string ReadLine()
        {
            var line = new StringBuilder();
            int b;
            // A lone '\r' is dropped here and does not end the line, so "a\rb\n" reads as "ab".
            // Java's readLine ends a line at '\r', at '\n' or at "\r\n".
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
                if (b != '\r')
                    line.Append((char)b);
            return b < 0 && line.Length == 0 ? null : line.ToString();
        }
    }
}
