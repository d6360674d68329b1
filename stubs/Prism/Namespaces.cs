// Stand-in for Prism.AppModel, Prism.Events, Prism.Modularity and Prism.Logging: the project
// imports them; the only member used is Logger.Log, from a DEBUG-only line, which writes to the
// debug output.
namespace Prism.AppModel
{
    public interface IApplicationLifecycleAware
    {
        void OnResume();
        void OnSleep();
    }
}

namespace Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread,
    }
}

namespace Prism.Modularity
{
    public enum InitializationMode
    {
        WhenAvailable,
        OnDemand,
    }
}

namespace Prism.Logging
{
    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn,
    }

    public static class Logger
    {
        public static void Log(string message, Category category, string source) =>
            System.Diagnostics.Debug.WriteLine($"{category}: {message} ({source})");
    }
}
