/*
 * Loading-overlay contract: initialize with an optional page, show, hide and clear; initialize and
 * clear return bool results.
 */
namespace Toolbox.Interface {
    public interface ILodingPageService {
        bool InitLoadingPage(Xamarin.Forms.ContentPage loadingIndicatorPage = null);
        void ShowLoadingPage();
        void HideLoadingPage();
        bool ClearLoading();
    }
}
