using Android.App;
using Android.Graphics.Drawables;
using Android.Views;
using Plugin.CurrentActivity;
using Toolbox.Interface;
using TorlaZa.Droid.Toolbox.Implement;
using TorlaZa.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(LodingPageService))]

namespace TorlaZa.Droid.Toolbox.Implement
{
    /// <summary>
    /// 等待畫面：以原生Dialog全螢幕顯示Forms的等待頁，蓋在所有頁面與Popup之上
    /// </summary>
    public class LodingPageService : ILodingPageService
    {
        private Android.Views.View _nativeView;
        private Dialog _dialog;
        private bool _isInitialized;

        /// <summary>
        /// 建立等待畫面，未指定頁面時使用Page_Loading
        /// </summary>
        public bool InitLoadingPage(ContentPage loadingIndicatorPage = null)
        {
            // The page is sized from MainPage, so nothing can be built before the app has one;
            // false lets the caller try again on its next ShowLoading.
            var mainPage = Xamarin.Forms.Application.Current?.MainPage;
            if (mainPage == null)
                return false;

            var page = loadingIndicatorPage ?? new Page_Loading();
            // The page is never pushed: parenting it to MainPage gives it the app's resources and
            // the layout gives it a size before its renderer is made.
            page.Parent = mainPage;
            page.Layout(new Rectangle(0, 0, mainPage.Width, mainPage.Height));
            _nativeView = page.GetOrCreateRenderer().View;

            _dialog = new Dialog(CrossCurrentActivity.Current.Activity);
            _dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            // Only HideLoadingPage or ClearLoading remove it, never the back key.
            _dialog.SetCancelable(false);
            _dialog.SetContentView(_nativeView);

            var window = _dialog.Window;
            window.SetLayout(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.MatchParent);
            // The page draws its own dimmed background.
            window.ClearFlags(WindowManagerFlags.DimBehind);
            window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));

            _isInitialized = true;
            return true;
        }

        /// <summary>
        /// 顯示等待畫面
        /// </summary>
        public void ShowLoadingPage()
        {
            if (!_isInitialized && !InitLoadingPage())
                return;
            _dialog.Show();
        }

        /// <summary>
        /// 隱藏等待畫面
        /// </summary>
        public void HideLoadingPage()
        {
            _dialog?.Hide();
        }

        /// <summary>
        /// 立即移除顯示中的等待畫面，回傳是否有移除
        /// </summary>
        public bool ClearLoading()
        {
            if (_dialog == null || !_dialog.IsShowing)
                return false;
            _dialog.Hide();
            return true;
        }
    }

    internal static class PlatformExtension
    {
        /// <summary>
        /// 取得元素的Renderer，沒有時以目前的Activity建立
        /// </summary>
        public static IVisualElementRenderer GetOrCreateRenderer(this VisualElement bindable)
        {
            var renderer = Platform.GetRenderer(bindable);
            if (renderer == null)
            {
                renderer = Platform.CreateRendererWithContext(bindable, CrossCurrentActivity.Current.Activity);
                Platform.SetRenderer(bindable, renderer);
            }
            return renderer;
        }
    }
}
