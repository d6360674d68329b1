/*
 * Backs a cart page with two commands: closing, which reuses the base class's back navigation, and
 * opening Page_3_3_2 relative to the current page.
 */
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Windows.Input;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;

namespace TorlaZa.ViewModels
{
    public class Page_3_2_1_ViewModel : Page_Base_ViewModel
    {
        #region Command Member
        public ICommand CloseCommand { get; set; }
        public ICommand OrderStatusCommand { get; set; }
        #endregion Command Member

        #region Private Member

        #endregion Private Member

        #region 建構
        #region Constructor
        public Page_3_2_1_ViewModel(
            INavigationService navigationService
            , IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "購物車";

            #region Init

            #endregion Init

            #region Command

            // Runs BackCommand only when it reports it can execute, so closing does nothing when
            // back navigation is unavailable.
            CloseCommand = new DelegateCommand(() =>
            {
                if (this.BackCommand.CanExecute(null))
                {
                    this.BackCommand.Execute(null);
                }
            });

            #region OrderStatusCommand
            // The relative path pushes Page_3_3_2 onto the current stack; navigation exceptions
            // are not caught here.
            OrderStatusCommand = new DelegateCommand(async () =>
            {
                await NavigationService.NavigateAsync("Page_3_3_2");
            });
            #endregion OrderStatusCommand

            #endregion Command
        }
        #endregion Constructor
        #endregion 建構
    }
}
