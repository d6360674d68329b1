using Utility.Toolbox.Extensions;
using Prism.AppModel;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PRISALIN.Support;
#if false // namespaces this app does not have
using Utility.Toolbox.Support;
#endif
using TorlaZa.Models;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Intro slides shown on first launch. Skipping clears the first-launch flag and resets the
    /// stack to the main page, passing on any pending "Action".
    /// </summary>
    public class Page_Introduction_ViewModel : Page_Base_ViewModel
    {
        private ObservableCollection<MenuObject> _IntroductionList = new ObservableCollection<MenuObject>();
        public ObservableCollection<MenuObject> IntroductionList
        {
            get { return _IntroductionList; }
            set { SetProperty(ref _IntroductionList, value); }
        }

        public System.Windows.Input.ICommand SkipCommand { get; set; }

        public object NavigateParameter { get; set; }

        public Page_Introduction_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base()
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            AppearingCommand = new Prism.Commands.DelegateCommand<object>(obj =>
            {
                try
                {
                    // The slide list is rebuilt on every appearance. A new collection replaces the
                    // old one so the binding picks up a new instance. The five slides show in list
                    // order.
                    IntroductionList = new ObservableCollection<MenuObject>(new List<MenuObject>()
                    {
                        new MenuObject(){Icon="img_intro1"},
                        new MenuObject(){Icon="img_intro2"},
                        new MenuObject(){Icon="img_intro3"},
                        new MenuObject(){Icon="img_intro4"},
                        new MenuObject(){Icon="img_intro5"},
                    });
                }
                catch (Exception)
                {
                }
            });
            SkipCommand = new Prism.Commands.DelegateCommand<object>(async obj =>
            {
                try
                {
                    // The flag is cleared before navigating, so even if navigation throws, the
                    // intro is not shown on the next launch.
                    PRISALIN.Support.Settings.FirstLaunch = false;
                    if (NavigateParameter != null)
                    {
                        var navigationParameters = new NavigationParameters();
                        navigationParameters.Add("Action", NavigateParameter);
                        // The absolute "/NavigationPage/PageMain" path replaces the whole stack,
                        // so back cannot return to the intro.
                        await NavigationService.NavigateAsync("/NavigationPage/PageMain", navigationParameters);
                        return;
                    }
                    await NavigationService.NavigateAsync("/NavigationPage/PageMain");
                }
                catch (Exception)
                {
                }
            });
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                // A null "Action" value is ignored, and any earlier value is kept.
                if (parameters.ContainsKey("Action"))
                {
                    var tmpObj = parameters["Action"];
                    if (tmpObj != null)
                    {
                        NavigateParameter = tmpObj;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
