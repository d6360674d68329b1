// Stand-in for Rg.Plugins.Popup.Popup (Android): Init before the first push, and the back button
// handed to the top popup.
using System;
using System.Linq;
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

        // With a popup showing, the top popup gets the back press and is removed unless its
        // OnBackButtonPressed keeps it; otherwise backPressedHandler runs. Returns whether a popup
        // was showing.
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var popupNavigation = PopupNavigation.Instance;
            if (popupNavigation.PopupStack.Count > 0)
            {
                var lastPage = popupNavigation.PopupStack.Last();
                if (!lastPage.SendBackButtonPressed())
                    popupNavigation.RemovePageAsync(lastPage);
                return true;
            }

            backPressedHandler?.Invoke();
            return false;
        }
    }
}
