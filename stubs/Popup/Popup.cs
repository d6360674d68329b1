// Stand-in for Rg.Plugins.Popup.Popup (Android): Init before the first push, and whether a popup
// is showing when the back button is pressed.
using System;
using Android.Content;
using Android.OS;
using Rg.Plugins.Popup.Services;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        internal static bool IsInitialized { get; private set; }

        public static void Init(Context context, Bundle bundle)
        {
            IsInitialized = true;
        }

        // Reports whether a popup is showing. Closing it, or going back when none is, is the
        // caller's part: MainActivity pops the top popup, else runs base.OnBackPressed itself.
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            return PopupNavigation.Instance.PopupStack.Count > 0;
        }
    }
}
