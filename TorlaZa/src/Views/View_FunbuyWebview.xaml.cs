using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_FunbuyWebview : ContentView
    {
        /// <summary>
        /// Two-way binding with no change callback, and the default is false; the layout reacts in
        /// OnPropertyChanged instead.
        /// </summary>
        public static readonly BindableProperty NavigationBarVisibleProperty = BindableProperty.Create(
            nameof(NavigationBarVisible), typeof(bool), typeof(View_FunbuyWebview), defaultBindingMode: BindingMode.TwoWay, propertyChanged: null);

        public bool NavigationBarVisible
        {
            get => (bool)GetValue(NavigationBarVisibleProperty);
            set => SetValue(NavigationBarVisibleProperty, value);
        }

        public static readonly BindableProperty BottomBarVisibleProperty = BindableProperty.Create(
            nameof(BottomBarVisible), typeof(bool), typeof(View_FunbuyWebview), defaultBindingMode: BindingMode.TwoWay, propertyChanged: null);

        public bool BottomBarVisible
        {
            get => (bool)GetValue(BottomBarVisibleProperty);
            set => SetValue(BottomBarVisibleProperty, value);
        }

        public View_FunbuyWebview()
        {
            InitializeComponent();
        }

        private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            try
            {
                // Every navigation is reported here before the host check, whatever its URL.
                PRISALIN.Support.DataCentre.Instance.OnPageWebNavigation(e.Url);

                if (e.Url.Contains("www.funbuy24.com"))
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        gridLoading.IsVisible = false;
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        private void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            try
            {
                // Only a URL holding both the host and this query fragment shows the overlay; any
                // other navigation leaves it as it is.
                if (e.Url.Contains("www.funbuy24.com") && e.Url.Contains("&n=tsg&t="))
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        gridLoading.IsVisible = true;

                        // Hides the overlay after a delay in case no completed navigation to the
                        // host hides it first.
                        DelayUnLoading();
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        private void DelayUnLoading()
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Waits 7000 ms on iOS and 9000 ms elsewhere. Each call starts its own timer,
                    // so overlapping navigations each end with a hide.
                    await System.Threading.Tasks.Task.Delay(Device.RuntimePlatform == Device.iOS ? 7000 : 9000);
                    gridLoading.IsVisible = false;
                });
            }
            catch (Exception)
            {
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            try
            {
                if (propertyName == NavigationBarVisibleProperty.PropertyName)
                {
                    // Row 0 takes the "titleBarHeight" resource size in absolute units when
                    // visible, and collapses to 0 otherwise.
                    gridContentBase.RowDefinitions[0].Height = NavigationBarVisible ? new GridLength(PRISALIN.Support.DataCentre.Instance.GetStaticResourceSize("titleBarHeight"), GridUnitType.Absolute) : new GridLength(0, GridUnitType.Absolute);
                }
                else if (propertyName == BottomBarVisibleProperty.PropertyName)
                {
                    viewsBottomBar.IsVisible = BottomBarVisible;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
