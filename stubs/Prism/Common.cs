// Stand-in for Prism.Common (Prism.Core, Prism.Forms): the parameter list behind
// NavigationParameters, IPageAware, and the helpers that parse navigation URIs and call the
// navigation interfaces on a page and on its view model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Common
{
    public abstract class ParametersBase : IEnumerable<KeyValuePair<string, object>>
    {
        readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        protected ParametersBase() { }

        protected ParametersBase(string query)
        {
            if (string.IsNullOrWhiteSpace(query))
                return;
            foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var index = pair.IndexOf('=');
                if (index < 0)
                    Add(Uri.UnescapeDataString(pair), null);
                else
                    Add(Uri.UnescapeDataString(pair.Substring(0, index)), Uri.UnescapeDataString(pair.Substring(index + 1)));
            }
        }

        public object this[string key] => _entries.FirstOrDefault(e => string.Equals(e.Key, key, StringComparison.Ordinal)).Value;

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => _entries.Any(e => string.Equals(e.Key, key, StringComparison.Ordinal));

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IPageAware
    {
        Page Page { get; set; }
    }

    internal static class UriParsingHelper
    {
        public static Queue<string> GetUriSegments(string uri) =>
            new Queue<string>(uri.Split('/').Where(s => s.Length > 0));

        public static string GetSegmentName(string segment) => segment.Split('?')[0];

        /// <summary>
        /// The segment's query string, then every given parameter, tagged with the mode.
        /// </summary>
        public static NavigationParameters GetSegmentParameters(string segment, INavigationParameters parameters, NavigationMode mode)
        {
            var index = segment?.IndexOf('?') ?? -1;
            var segmentParameters = new NavigationParameters(index < 0 ? null : segment.Substring(index + 1)) { Mode = mode };
            if (parameters != null)
                foreach (var parameter in parameters)
                    segmentParameters.Add(parameter.Key, parameter.Value);
            return segmentParameters;
        }
    }

    internal static class PageUtilities
    {
        static void InvokeViewAndViewModelAction<T>(Page page, Action<T> action) where T : class
        {
            if (page is T view)
                action(view);
            if (page?.BindingContext is T viewModel && !ReferenceEquals(viewModel, page))
                action(viewModel);
        }

        public static void OnNavigatingTo(Page page, INavigationParameters parameters) =>
            InvokeViewAndViewModelAction<INavigatingAware>(page, v => v.OnNavigatingTo(parameters));

        public static void OnNavigatedTo(Page page, INavigationParameters parameters) =>
            InvokeViewAndViewModelAction<INavigatedAware>(page, v => v.OnNavigatedTo(parameters));

        public static void OnNavigatedFrom(Page page, INavigationParameters parameters) =>
            InvokeViewAndViewModelAction<INavigatedAware>(page, v => v.OnNavigatedFrom(parameters));

        public static NavigationPage GetNavigationPage(Page page) => page as NavigationPage ?? page?.Parent as NavigationPage;

        public static Page GetOnNavigatedToTargetFromChild(Page page) => page is NavigationPage navigationPage ? navigationPage.CurrentPage : page;

        /// <summary>
        /// The page that is shown once page's stack (or the modal stack) has been popped.
        /// </summary>
        public static Page GetOnNavigatedToTarget(Page page, bool modal)
        {
            var stack = modal ? page.Navigation.ModalStack : page.Navigation.NavigationStack;
            var target = stack.Count > 1 ? stack[stack.Count - 2] : modal ? Application.Current.MainPage : null;
            return GetOnNavigatedToTargetFromChild(target);
        }

        /// <summary>
        /// A page popped by the device (back button, or a pop the app made itself).
        /// </summary>
        public static void HandleSystemGoBack(Page previousPage, Page currentPage)
        {
            // Unlike Prism, the popped page is not destroyed afterwards, so IDestructible.Destroy
            // is never called on it or on its view model.
            var parameters = new NavigationParameters { Mode = NavigationMode.Back };
            OnNavigatedFrom(previousPage, parameters);
            OnNavigatedTo(GetOnNavigatedToTargetFromChild(currentPage), parameters);
        }
    }
}
