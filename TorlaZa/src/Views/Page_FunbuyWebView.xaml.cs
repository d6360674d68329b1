using Toolbox.Controls;
#if false // namespaces this app does not have
using TorlaZa.Helpers;
using Utility.Toolbox.Controls;
#endif
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Navigation;

#if false // namespaces this app does not have
using Utility.Module.Net.Response.Result.Data.LTaxi;
#endif
using TorlaZa.ViewModels;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_FunbuyWebView : PageBase
    {
        public Page_FunbuyWebView()
        {
            InitializeComponent();

            var view = new View_FunbuyWebview();
            // These paths resolve once the view, as page content, inherits the page's
            // BindingContext.
            view.SetBinding(View_FunbuyWebview.NavigationBarVisibleProperty, "NavigationBarVisible");
            view.SetBinding(View_FunbuyWebview.BottomBarVisibleProperty, "BottomBarVisible");

            // Replaces the XAML placeholder Label, queued on the main thread.
            Device.BeginInvokeOnMainThread(() => 
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ScrollView scrbase = new ScrollView();
                    // A vertical ScrollView lets content grow unbounded, so the view's height
                    // tracks the scroll view's to fill the screen.
                    scrbase.SizeChanged += (s, e) =>
                    {
                        view.HeightRequest = scrbase.Height;
                    };
                    scrbase.Content = view;
                    Content = scrbase;
                }
                else
                Content = view;
            });
        }
    }
}
