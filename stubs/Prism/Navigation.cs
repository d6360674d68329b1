// Stand-in for Prism.Navigation (Prism.Forms 7.1): URI navigation over Xamarin.Forms pages.
// "/A/B" replaces Application.MainPage, "A/B" pushes on the page's NavigationPage (modally when it
// has none), "../A" pushes A and takes the page off the stack, "A?k=v" adds k to A's parameters.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Behaviors;
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public enum NavigationMode
    {
        Back,
        New,
    }

    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);
        bool ContainsKey(string key);
        object this[string key] { get; }
    }

    public class NavigationParameters : ParametersBase, INavigationParameters
    {
        public NavigationParameters() { }

        public NavigationParameters(string query) : base(query) { }

        internal NavigationMode? Mode { get; set; }
    }

    public static class INavigationParametersExtensions
    {
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters) =>
            (parameters as NavigationParameters)?.Mode ?? throw new ArgumentNullException(nameof(parameters), "NavigationMode is not available");
    }

    public interface INavigationResult
    {
        bool Success { get; }
        Exception Exception { get; }
    }

    public class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }
        public Exception Exception { get; set; }
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigatingAware
    {
        void OnNavigatingTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware, INavigatingAware { }

    public interface INavigationService
    {
        Task<INavigationResult> GoBackAsync();
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);
        Task<INavigationResult> NavigateAsync(string name);
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);
    }

    /// <summary>
    /// The application's instance has no Page; each page made here gets its own instance bound to it.
    /// </summary>
    public class PageNavigationService : INavigationService, IPageAware
    {
        const string RemovePageSegment = "..";

        /// <summary>
        /// True while a service pushes or pops, so that NavigationPageSystemGoBackBehavior leaves
        /// those pops to it.
        /// </summary>
        internal static bool Navigating { get; private set; }

        readonly IContainerProvider _container;

        public PageNavigationService(IContainerProvider container)
        {
            _container = container;
        }

        public Page Page { get; set; }

        public Task<INavigationResult> GoBackAsync() => GoBackAsync(null);

        public async Task<INavigationResult> GoBackAsync(INavigationParameters parameters)
        {
            try
            {
                return await GoBack(Page ?? Application.Current.MainPage, parameters);
            }
            catch (Exception ex)
            {
                return new NavigationResult { Exception = ex };
            }
        }

        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null);

        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters)
        {
            try
            {
                var segments = UriParsingHelper.GetUriSegments(name);
                if (name.StartsWith("/") || Page == null)
                    await ProcessNavigationForAbsoluteUri(segments, parameters);
                else
                    await ProcessNavigation(Page, segments, parameters);
                return new NavigationResult { Success = true };
            }
            catch (Exception ex)
            {
                return new NavigationResult { Exception = ex };
            }
        }

        async Task<INavigationResult> GoBack(Page page, INavigationParameters parameters)
        {
            var segmentParameters = UriParsingHelper.GetSegmentParameters(null, parameters, NavigationMode.Back);
            var navigationPage = PageUtilities.GetNavigationPage(page);
            var modal = (navigationPage == null || navigationPage.Navigation.NavigationStack.Count < 2) && page.Navigation.ModalStack.Count > 0;
            var previousPage = PageUtilities.GetOnNavigatedToTarget(page, modal);
            // Unlike Prism, no IConfirmNavigation check runs before this pop, and the popped page
            // is not destroyed after it.
            var poppedPage = await Run(() => modal ? page.Navigation.PopModalAsync() : page.Navigation.PopAsync());
            if (poppedPage == null)
                return new NavigationResult { Exception = new InvalidOperationException("There is no page to go back to.") };

            PageUtilities.OnNavigatedFrom(page, segmentParameters);
            PageUtilities.OnNavigatedTo(previousPage, segmentParameters);
            return new NavigationResult { Success = true };
        }

        async Task ProcessNavigationForAbsoluteUri(Queue<string> segments, INavigationParameters parameters)
        {
            var segment = segments.Dequeue();
            var page = CreatePageFromSegment(segment);
            if (page is NavigationPage navigationPage)
                await PushOnNavigationPage(navigationPage, navigationPage, segments, parameters);

            // The old MainPage and its modal stack are not destroyed here, as Prism does after it
            // replaces MainPage.
            await DoNavigateAction(Page ?? Application.Current.MainPage, segment, page, parameters, () =>
            {
                Application.Current.MainPage = page;
                return Task.FromResult(page);
            });

            // A root that is not a NavigationPage shows the rest modally.
            await ProcessNavigation(page, segments, parameters);
        }

        async Task ProcessNavigation(Page currentPage, Queue<string> segments, INavigationParameters parameters)
        {
            if (segments.Count == 0)
                return;
            if (segments.Peek() == RemovePageSegment)
            {
                await ProcessNavigationForRemovePageSegments(currentPage, segments, parameters);
                return;
            }

            var navigationPage = PageUtilities.GetNavigationPage(currentPage);
            if (navigationPage != null)
            {
                await PushOnNavigationPage(navigationPage, currentPage, segments, parameters);
                return;
            }

            var segment = segments.Dequeue();
            var page = CreatePageFromSegment(segment);
            if (page is NavigationPage newNavigationPage)
                await PushOnNavigationPage(newNavigationPage, newNavigationPage, segments, parameters);
            await DoNavigateAction(currentPage, segment, page, parameters, async () =>
            {
                await currentPage.Navigation.PushModalAsync(page);
                return page;
            });
            await ProcessNavigation(page, segments, parameters);
        }

        /// <summary>
        /// Each ".." takes one more page, from currentPage down, off the stack once the rest of
        /// the URI has been pushed; with nothing after them it goes back.
        /// </summary>
        async Task ProcessNavigationForRemovePageSegments(Page currentPage, Queue<string> segments, INavigationParameters parameters)
        {
            var navigationPage = PageUtilities.GetNavigationPage(currentPage)
                ?? throw new InvalidOperationException("'../' is only supported within a NavigationPage.");
            var stack = navigationPage.Navigation.NavigationStack;
            var index = currentPage == navigationPage ? stack.Count - 1 : IndexOf(stack, currentPage);
            var pagesToRemove = new List<Page>();
            while (segments.Count > 0 && segments.Peek() == RemovePageSegment)
            {
                segments.Dequeue();
                if (index < 0)
                    throw new InvalidOperationException("'../' goes past the first page.");
                pagesToRemove.Add(stack[index--]);
            }

            if (segments.Count == 0)
            {
                foreach (var page in pagesToRemove.GetRange(1, pagesToRemove.Count - 1))
                    navigationPage.Navigation.RemovePage(page);
                await GoBack(pagesToRemove[0], parameters);
                return;
            }

            await PushOnNavigationPage(navigationPage, currentPage, segments, parameters);
            foreach (var page in pagesToRemove)
                navigationPage.Navigation.RemovePage(page);
        }

        /// <summary>
        /// Pushes the last segment, then puts the others beneath it, as Prism builds a deep link.
        /// </summary>
        async Task PushOnNavigationPage(NavigationPage navigationPage, Page currentPage, Queue<string> segments, INavigationParameters parameters)
        {
            var fromPage = PageUtilities.GetOnNavigatedToTargetFromChild(currentPage) ?? currentPage;
            var pending = new Stack<string>(segments);
            segments.Clear();
            Page above = null;
            while (pending.Count > 0)
            {
                var segment = pending.Pop();
                var page = CreatePageFromSegment(segment);
                var before = above;
                await DoNavigateAction(fromPage, segment, page, parameters, async () =>
                {
                    if (before == null)
                        await navigationPage.PushAsync(page);
                    else
                        navigationPage.Navigation.InsertPageBefore(page, before);
                    return page;
                });
                above = page;
            }
        }

        static async Task DoNavigateAction(Page fromPage, string toSegment, Page toPage, INavigationParameters parameters, Func<Task<Page>> navigationAction)
        {
            var segmentParameters = UriParsingHelper.GetSegmentParameters(toSegment, parameters, NavigationMode.New);
            // Unlike Prism, fromPage is not asked through IConfirmNavigation before the navigation
            // goes on.
            PageUtilities.OnNavigatingTo(toPage, segmentParameters);
            await Run(navigationAction);
            PageUtilities.OnNavigatedFrom(fromPage, segmentParameters);
            PageUtilities.OnNavigatedTo(toPage, segmentParameters);
        }

        static async Task<Page> Run(Func<Task<Page>> action)
        {
            Navigating = true;
            try
            {
                return await action();
            }
            finally
            {
                Navigating = false;
            }
        }

        /// <summary>
        /// Makes the page registered under the segment's name and sets its view model, built with
        /// an INavigationService bound to the page, as its BindingContext.
        /// </summary>
        Page CreatePageFromSegment(string segment)
        {
            var page = (Page)_container.Resolve(typeof(object), UriParsingHelper.GetSegmentName(segment));
            // Only this behavior is attached; Prism's page behavior factory also adds others,
            // including one on every page.
            if (page is NavigationPage navigationPage)
                navigationPage.Behaviors.Add(new NavigationPageSystemGoBackBehavior());

            var viewModelType = ViewModelLocationProvider.GetViewModelType(page.GetType());
            if (viewModelType != null)
            {
                var navigationService = (INavigationService)_container.Resolve(typeof(INavigationService));
                ((IPageAware)navigationService).Page = page;
                page.BindingContext = _container.Resolve(viewModelType, (typeof(INavigationService), navigationService));
            }
            return page;
        }

        static int IndexOf(IReadOnlyList<Page> stack, Page page)
        {
            for (var i = 0; i < stack.Count; i++)
                if (stack[i] == page)
                    return i;
            return -1;
        }
    }
}
