using Xamarin.Essentials;

namespace PRISALIN.Support
{
    /// <summary>
    /// Values kept on the device between launches.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// True until the introduction has been skipped once.
        /// </summary>
        public static bool FirstLaunch
        {
            get => Preferences.Get(nameof(FirstLaunch), true);
            set => Preferences.Set(nameof(FirstLaunch), value);
        }

        public static string MemberToken
        {
            get => Preferences.Get(nameof(MemberToken), "");
            set => Preferences.Set(nameof(MemberToken), value ?? "");
        }

        /// <summary>
        /// The last invoice choice, as the JSON of an InvoiceDataObj.
        /// </summary>
        public static string InvoiceTemplate
        {
            get => Preferences.Get(nameof(InvoiceTemplate), "");
            set => Preferences.Set(nameof(InvoiceTemplate), value ?? "");
        }

        public static bool CameraPermisionSet
        {
            get => Preferences.Get(nameof(CameraPermisionSet), false);
            set => Preferences.Set(nameof(CameraPermisionSet), value);
        }
    }
}
