// Stand-in for Rg.Plugins.Popup.Services.PopupNavigation: one popup stack for the app. A pushed
// popup joins the app (Parent) and appears at once; a removed one stays on the stack until the
// dispatcher's next turn, as during the real disappearing animation, so a second pop of the same
// page joins the first.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }

    public static class PopupNavigation
    {
        static IPopupNavigation instance;

        public static IPopupNavigation Instance => instance ??= new PopupNavigationImpl();

        [Obsolete("Use PopupNavigation.Instance.PopupStack")]
        public static IReadOnlyList<PopupPage> PopupStack => Instance.PopupStack;
    }

    class PopupNavigationImpl : IPopupNavigation
    {
        readonly List<PopupPage> popupStack = new List<PopupPage>();
        readonly Dictionary<PopupPage, Task> removing = new Dictionary<PopupPage, Task>();

        public IReadOnlyList<PopupPage> PopupStack => popupStack;

        /// <summary>
        /// The animate argument is ignored and the page shows at once, unlike Rg.Plugins.Popup,
        /// which plays the page's appearing animation when animate is true.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (!Popup.IsInitialized)
                throw new InvalidOperationException("You MUST call Rg.Plugins.Popup.Popup.Init(context, bundle) prior to using it.");
            if (popupStack.Contains(page))
                throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");

            popupStack.Add(page);
            page.Parent = Application.Current;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (popupStack.Count == 0)
                throw new IndexOutOfRangeException("No Page in PopupStack");
            return RemovePageAsync(popupStack.Last(), animate);
        }

        public Task PopAllAsync(bool animate = true)
        {
            if (popupStack.Count == 0)
                throw new IndexOutOfRangeException("No Page in PopupStack");
            return Task.WhenAll(popupStack.ToList().Select(page => RemovePageAsync(page, animate)));
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
                throw new NullReferenceException("Page can not be null");
            if (!popupStack.Contains(page))
                throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
            if (removing.TryGetValue(page, out var pending))
                return pending;

            var removed = new TaskCompletionSource<bool>();
            removing[page] = removed.Task;
            Device.BeginInvokeOnMainThread(() =>
            {
                popupStack.Remove(page);
                removing.Remove(page);
                page.SendDisappearing();
                page.Parent = null;
                removed.SetResult(true);
            });
            return removed.Task;
        }
    }
}
