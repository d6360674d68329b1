/*
 * Checks Page_Base_ViewModel.VerifyResponse against fake navigation, dialog and device services
 * that record what they are asked to do. Navigation stores the paths it receives, Dialogs stores
 * each message and answers confirmations with Answer, and Device is a DispatchProxy that records
 * toast messages. The single test feeds responses one after another to the same view model, so its
 * later assertions count what earlier calls have already recorded.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using PRISALIN.Support;
using Prism.Navigation;
using Prism.Services;
using Toolbox.Interface;
using TorlaZa.Models;
using TorlaZa.ViewModels;
using Xunit;

namespace TorlaZa.Tests
{
    public class PageBaseViewModelTests
    {
        class Navigation : INavigationService
        {
            public List<string> Paths = new List<string>();
            /// <summary>
            /// Every navigation call completes at once with a null result.
            /// </summary>
            public Task<INavigationResult> GoBackAsync() => Task.FromResult<INavigationResult>(null);
            public Task<INavigationResult> GoBackAsync(INavigationParameters parameters) => GoBackAsync();
            public Task<INavigationResult> NavigateAsync(string name) { Paths.Add(name); return GoBackAsync(); }
            public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters) => NavigateAsync(name);
        }

        class Dialogs : IPageDialogService
        {
            public List<string> Messages = new List<string>();
            public bool Answer = true;
            public Task DisplayAlertAsync(string title, string message, string cancelButton) { Messages.Add(message); return Task.CompletedTask; }
            public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton) { Messages.Add(message); return Task.FromResult(Answer); }
            /// <summary>
            /// Action sheets always resolve to their cancel button.
            /// </summary>
            public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons) => Task.FromResult(cancelButton);
        }

        public class Device : DispatchProxy
        {
            /// <summary>
            /// The list is static, so the test clears it before use.
            /// </summary>
            public static List<string> Toasts = new List<string>();
            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (method.Name == nameof(IDevice.ToastMessage))
                    Toasts.Add(args[0] is ResponseBase response ? response.message : (string)args[0]);
                // Value-type results get their default, while void and reference results, Task
                // included, get null.
                return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? System.Activator.CreateInstance(method.ReturnType) : null;
            }
        }

        [Fact]
        public async Task VerifyResponseAcceptsSuccessOffersLoginOnTokenAndLeavesOtherFailuresToTheCaller()
        {
            // The proxy stands in for the device service on the shared DataCentre.
            DataCentre.Instance.Device = DispatchProxy.Create<IDevice, Device>();
            Device.Toasts.Clear();
            var navigation = new Navigation();
            var dialogs = new Dialogs();
            var vm = new Page_Base_ViewModel { NavigationService = navigation, PageDialogService = dialogs };

            Assert.True(await vm.VerifyResponse(new ResponseBase { result = "0" }, true));
            Assert.Empty(dialogs.Messages);
            Assert.Empty(Device.Toasts);

            // With the token check on, result "904" shows one dialog and sends the user to the
            // login landing.
            Assert.False(await vm.VerifyResponse(new ResponseBase { result = "904", message = "token expired" }, true));
            Assert.Equal(new[] { "您的帳號已被重複登入" }, dialogs.Messages);
            Assert.Equal(new[] { "/NavigationPage/Page_0_1_1" }, navigation.Paths);

            // The callers show any other failure themselves; without checkToken, the token too.
            Assert.False(await vm.VerifyResponse(new ResponseBase { result = "S004", message = "密碼錯誤" }, true));
            Assert.False(await vm.VerifyResponse(new ResponseBase { result = "904", message = "token expired" }));
            Assert.Empty(Device.Toasts);
            // Only the dialog from the "904" check is recorded, so neither later failure produced
            // a dialog or a toast.
            Assert.Single(dialogs.Messages);
        }
    }
}
