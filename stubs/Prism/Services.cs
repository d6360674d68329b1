// Stand-in for Prism.Services (Prism.Forms): dialogs raised on Application.MainPage, so the
// platform shows them and returns the answer.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Services
{
    /// <summary>
    /// Prism's interface also declares a DisplayActionSheetAsync overload that takes
    /// IActionSheetButton buttons, which this stub lacks.
    /// </summary>
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);
        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);
    }

    public class PageDialogService : IPageDialogService
    {
        static Page MainPage => Application.Current.MainPage;

        public Task DisplayAlertAsync(string title, string message, string cancelButton) =>
            MainPage.DisplayAlert(title, message, cancelButton);

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton) =>
            MainPage.DisplayAlert(title, message, acceptButton, cancelButton);

        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons) =>
            MainPage.DisplayActionSheet(title, cancelButton, destroyButton, otherButtons);
    }
}
