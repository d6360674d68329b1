using System;
using System.Collections.Generic;
using System.Diagnostics;
using TorlaZa.ViewModels;
using Xamarin.Forms;

namespace TorlaZa.Views
{
    /// <summary>
    /// Base of every page. Pages draw their own NavigationBar, so the system bar is hidden, and
    /// the view model's appearing and disappearing commands run from here.
    /// </summary>
    public class PageBase : ContentPage
    {
        public PageBase()
        {
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext is Page_Base_ViewModel vm)
            {
                vm.IsCurrentPage = true;
                vm.AppearingCommand?.Execute(null);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (BindingContext is Page_Base_ViewModel vm)
            {
                vm.IsCurrentPage = false;
                vm.DisappearingCommand?.Execute(null);
            }
        }

        /// <summary>
        /// Whether the page is only passed through on the way to another.
        /// </summary>
        public bool IsThrough { get; set; }

        /// <summary>
        /// A page's own work on appearing, with its navigation parameters.
        /// </summary>
        public virtual void AppearingPage(IDictionary<string, object> parameters)
        {
        }

        /// <summary>
        /// A page with a paged view marks the item now at position.
        /// </summary>
        protected virtual void UpdateIndicators(int position)
        {
        }

        /// <summary>
        /// A size from the page's resources, else the application's (stored as double by
        /// App.SetupSize).
        /// </summary>
        public double GetStaticResourceSize(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return Convert.ToDouble(value);
            return Convert.ToDouble(Application.Current.Resources[key]);
        }

        public void IssueLogWriteLine(string message)
        {
            Debug.WriteLine($"[{GetType().Name}] {message}");
        }

        public void ExcLogWriteLine(Exception ex)
        {
            Debug.WriteLine($"[{GetType().Name}] {ex}");
        }
    }
}
