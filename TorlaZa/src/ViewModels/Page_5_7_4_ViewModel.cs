/*
 * Member-benefits page view model. It only stores the services, sets the title and installs an
 * empty appearing command.
 */
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_5_7_4_ViewModel : Page_Base_ViewModel
    {
        public Page_5_7_4_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "會員權益";

            AppearingCommand = new DelegateCommand(async () =>
            {
               
            });
        }

    }
}
