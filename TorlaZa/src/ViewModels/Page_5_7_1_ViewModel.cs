using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;
#if false // namespaces this app does not have
using Utility.Toolbox.Interface;
#endif
using Toolbox.Interface;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_5_7_1_ViewModel : Page_Base_ViewModel
    {
        private ObservableCollection<MenuObject> _MenuList = new ObservableCollection<MenuObject>();
        public ObservableCollection<MenuObject> MenuList
        {
            get
            {
                return _MenuList;
            }
            set
            {
                SetProperty(ref _MenuList, value);
            }
        }


        private string _Version = "";
        public string Version
        {
            get
            {
                return _Version;
            }
            set
            {
                SetProperty(ref _Version, value);
            }
        }

        public ICommand TapCommand { set; get; }

        public Page_5_7_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "其他";

            AppearingCommand = new DelegateCommand(async () =>
            {
                // Rebuilt on every appearance, replacing the bound collection. Each Index string
                // must match a case in TapCommand.
                MenuList = new ObservableCollection<MenuObject>
                {
                   new MenuObject{Icon="icon_member_other_info",Title="使用導覽",Index="0"},
                   new MenuObject{Icon="icon_member_other_qa",Title="常見問題",Index="1"},
                   new MenuObject{Icon="icon_member_other_member",Title="使用條款",Index="2"},
                };

                // The device version gets a "Ver. " prefix. The test-server label is appended only
                // when the runtime server mode is Dev.
                Version = "Ver. " + DependencyService.Get<IDevice>().Version + (ApiCentre.RuntimeServerMode == ApiCentre.ServerMode.DEVELOP ? " 測試機" : "");
            });

            TapCommand = new DelegateCommand<MenuObject>(async (obj) =>
            {
                // Indexes with no matching case do nothing. A null menu item throws here.
                switch (obj.Index)
                {
                    case "0":
                        await NavigationService.NavigateAsync("Page_5_7_2");
                        break;
                    case "1":
                        await NavigationService.NavigateAsync("Page_5_7_3");
                        break;
                    case "2":
                        await NavigationService.NavigateAsync("Page_0_3_3");
                        break;
                    case "4":
                        await NavigationService.NavigateAsync("Page_5_7_6");
                        break;
                    default:
                        break;
                }
            });
        }

    }
}
