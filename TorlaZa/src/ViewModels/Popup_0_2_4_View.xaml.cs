/*
 * Popup view model that only stores the injected navigation and dialog services and adds no state
 * or commands.
 */
using Prism.Navigation;
using Prism.Services;

namespace TorlaZa.ViewModels
{
    public class Popup_0_2_4_ViewModel : Page_Base_ViewModel
    {
        public Popup_0_2_4_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
        }
    }
}
