// Stand-in for Android.OS (Mono.Android): Android does not run here. The device is a Pixel 5 on
// Android 13. Its main thread is a Looper on a thread of its own; the host posts work to it and waits
// for it to go idle.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void PutString(string key, string value) => values[key] = value;

        public string GetString(string key) => values.TryGetValue(key, out var value) ? value as string : null;

        public object Get(string key) => values.TryGetValue(key, out var value) ? value : null;

        public ICollection<string> KeySet() => values.Keys;

        public bool ContainsKey(string key) => values.ContainsKey(key);

        internal void Put(string key, object value) => values[key] = value;
    }

    public static class Build
    {
        public static string Manufacturer => "Google";

        public static string Model => "Pixel 5";

        public static class VERSION
        {
            public static string Release => "13";
        }
    }

    public static class Process
    {
        public static int MyPid() => Environment.ProcessId;

        /// <summary>
        /// Only the own pid does anything here, and it ends this process with exit code 0; on
        /// Android the pid of another process of the same user can be killed too.
        /// </summary>
        public static void KillProcess(int pid)
        {
            if (pid == MyPid())
                Environment.Exit(0);
        }
    }

    public sealed class Looper
    {
        [ThreadStatic] static Looper current;

        static readonly Lazy<Looper> main = new Lazy<Looper>(StartMain);

        readonly Queue<Action> queue = new Queue<Action>();
        int pending;

        public static Looper MainLooper => main.Value;

        // An exception that escapes work on this looper; unhandled, it is printed as Android logs it.
        public event Action<Exception> UncaughtException;

        public static Looper MyLooper() => current;

        public static void Prepare()
        {
            if (current != null)
                throw new Java.Lang.RuntimeException("Only one Looper may be created per thread");
            current = new Looper();
        }

        public static void Loop()
        {
            var me = current ?? throw new Java.Lang.RuntimeException("No Looper; Looper.prepare() wasn't called on this thread.");
            // Never returns here, since this stub has no way to quit a looper; Android's loop
            // returns once the looper is quit.
            while (true)
            {
                Action next;
                lock (me.queue)
                {
                    while (me.queue.Count == 0)
                        Monitor.Wait(me.queue);
                    next = me.queue.Dequeue();
                }
                try
                {
                    next();
                }
                catch (Exception e)
                {
                    // Unlike Android, where an exception escaping the main thread's work leaves
                    // Looper.loop and ends the app's process, the loop here reports it and goes on
                    // with the next item.
                    if (me.UncaughtException != null)
                        me.UncaughtException(e);
                    else
                        Console.Error.WriteLine($"FATAL EXCEPTION: {Thread.CurrentThread.Name}{Environment.NewLine}{e}");
                }
                lock (me.queue)
                {
                    if (--me.pending == 0)
                        Monitor.PulseAll(me.queue);
                }
            }
        }

        public void Post(Action action)
        {
            lock (queue)
            {
                queue.Enqueue(action);
                pending++;
                Monitor.PulseAll(queue);
            }
        }

        // Runs the work on this looper; the task ends when the work's own task does.
        public Task Invoke(Func<Task> work)
        {
            var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(async () =>
            {
                try
                {
                    await work();
                    done.SetResult();
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }

        // Waits until nothing is queued or running; false when the timeout came first.
        public bool WaitIdle(int millisecondsTimeout = Timeout.Infinite)
        {
            var deadline = Environment.TickCount64 + millisecondsTimeout;
            lock (queue)
            {
                while (pending > 0)
                {
                    var left = millisecondsTimeout == Timeout.Infinite ? Timeout.Infinite : (int)Math.Max(0, deadline - Environment.TickCount64);
                    if (!Monitor.Wait(queue, left) && left != Timeout.Infinite && pending > 0)
                        return false;
                }
                return true;
            }
        }

        static Looper StartMain()
        {
            Looper looper = null;
            using var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                Prepare();
                looper = current;
                SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(looper));
                ready.Set();
                Loop();
            }) { Name = "main", IsBackground = true };
            thread.Start();
            ready.Wait();
            return looper;
        }

        // Awaits on the main thread come back to it, as on Android.
        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper looper;

            public LooperSynchronizationContext(Looper looper) => this.looper = looper;

            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (current == looper)
                    d(state);
                else
                    looper.Invoke(() => { d(state); return Task.CompletedTask; }).Wait();
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
