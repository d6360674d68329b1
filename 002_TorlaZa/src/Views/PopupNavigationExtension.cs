using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace TorlaZa.Views
{
    public static class PopupNavigationExtension
    {
        /// <summary>
        /// True when a popup of type T is already shown, so it is not pushed twice.
        /// </summary>
        public static Task<bool> IsHave<T>(this IPopupNavigation navigation) where T : PopupPage
        {
            return Task.FromResult(navigation.PopupStack.Any(page => page is T));
        }
    }
}
