using PRISALIN.Support;
using System;
#if false // namespaces this app does not have
using TorlaZa.Command;
#endif
using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_WebView : PageBase
    {
        public Page_WebView()
        {
            this.InitializeComponent();
            this.Appearing += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Hides any processing overlay left from an earlier success navigation
                    // whenever the page is shown again.
                    this.gridLoading.IsVisible = false;
                });
            };
            this.BindingContextChanged += (sb, eb) =>
            {
                try
                {
                    // Other binding contexts keep the XAML defaults: bottom bar hidden, title row
                    // at full height.
                    if (this.BindingContext is Page_WebView_ViewModel viewModel)
                    {
                        this.viewsBottomBar.IsVisible = viewModel.BottomBarVisible;
                        this.gridContentBase.RowDefinitions[0].Height = viewModel.NavigationBarVisible ? new GridLength(GetStaticResourceSize("titleBarHeight")) : new GridLength(0.01);
                        this.imgAnime.Source = viewModel.LoadingImageSource;
                        viewModel.PropertyChanged += (s, e) =>
                        {
                            try
                            {
                                // PropertyChanged may fire off the UI thread, so layout changes
                                // are marshalled to the main thread.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    if (e.PropertyName == nameof(viewModel.BottomBarVisible))
                                    {
                                        this.viewsBottomBar.IsVisible = viewModel.BottomBarVisible;
                                    }
                                    if (e.PropertyName == nameof(viewModel.NavigationBarVisible))
                                    {
                                        this.gridContentBase.RowDefinitions[0].Height = viewModel.NavigationBarVisible ? new GridLength(GetStaticResourceSize("titleBarHeight")) : new GridLength(0);
                                    }
                                });
                            }
                            catch (Exception)
                            {
                            }
                        };
                    }
                }
                catch (Exception)
                {
                }
            };
        }

        private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            try 
            {
                // Every finished navigation is reported, including ones that then trigger the
                // overlay.
                DataCentre.Instance.OnPageWebNavigation(e.Url);
                if (e.Url.Contains("/Success?") || e.Url.Contains("tbswdt://"))
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.gridLoading.IsVisible = true;
                    });
                }
            }
            catch (Exception) 
            {
            }
        }

        private void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so this page never closes that way.
            return true;
        }
    }
}
