/*
 * Guide menu. Every appearance rebuilds the list of eleven guide topics, each pairing a title with
 * an ordered list of image names. Tapping a topic passes that TabObject to Page_5_7_2_Guide under
 * the key "Data". That page turns the names into image URLs and uses the title as its own.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_5_7_2_ViewModel : Page_Base_ViewModel
    {
        private ObservableCollection<TabObject> _List = new ObservableCollection<TabObject>();
        public ObservableCollection<TabObject> List
        {
            get
            {
                return _List;
            }
            set
            {
                SetProperty(ref _List, value);
            }
        }

        public ICommand TapCommand { set; get; }

        public Page_5_7_2_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "使用導覽";

            AppearingCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // The whole collection is replaced on each appearance, and entries appear in
                    // this order. Each string is a bare file name. The guide page appends ".png"
                    // to it and prefixes the upload folder, so every name must match a file there.
                    List = new ObservableCollection<TabObject>
                    {
                        new TabObject{Title="註冊流程",Data=new List<string>{ "img_register1","img_register2","img_register3","img_register4","img_register5","img_register6","img_register7"} },
                        new TabObject{Title="購票流程",Data=new List<string>{"img_ticket1","img_ticket2","img_ticket3","img_ticket4","img_ticket5","img_ticket6","img_ticket7","img_ticket8","img_ticket9","img_ticket10" } },
                        new TabObject{Title="退票流程",Data=new List<string>{"img_refundticket1","img_refundticket2" ,"img_refundticket3" ,"img_refundticket4" ,"img_refundticket5"} },
                        new TabObject{Title="分票流程",Data=new List<string>{"img_splitticket1","img_splitticket2" ,"img_splitticket3" ,"img_splitticket4" ,"img_splitticket5" ,"img_splitticket6" } },
                        new TabObject{Title="領分票流程",Data=new List<string>{"img_collectticket1","img_collectticket2" ,"img_collectticket3" } },
                        new TabObject{Title="換票流程",Data=new List<string>{"img_swapticket1","img_swapticket2" ,"img_swapticket3" ,"img_swapticket4" ,"img_swapticket5" ,"img_swapticket6" ,"img_swapticket7" ,"img_swapticket8" ,"img_swapticket9" ,"img_swapticket10" } },
                        new TabObject{Title="下載搭乘證明",Data=new List<string>{"img_getprove1","img_getprove2","img_getprove3","img_getprove4"} },
                        new TabObject{Title="手動登車驗票",Data=new List<string>{"img_manualboarding1","img_manualboarding2","img_manualboarding3","img_manualboarding4"} },
                        new TabObject{Title="查看訂單狀態流程",Data=new List<string>{ "img_checkOrder1","img_checkOrder2","img_checkOrder3","img_checkOrder4" } },
                        new TabObject{Title="退貨流程",Data=new List<string>{ "img_return1","img_return2" ,"img_return3" ,"img_return4" ,"img_return5" ,"img_return6" ,"img_return7" } },
                        new TabObject{Title="訂購商品流程",Data=new List<string>{ "img_shopping1","img_shopping2","img_shopping3","img_shopping4","img_shopping5","img_shopping6","img_shopping7" ,"img_shopping8" } },
                  };

                }
                catch (Exception)
                {

                }
            });

            TapCommand = new DelegateCommand<TabObject>(async (data) =>
            {
                try
                {
                    var param = new NavigationParameters();
                    // The key "Data" must match the key Page_5_7_2_Guide reads in OnNavigatedTo.
                    // If a null item is passed, that page leaves its list empty.
                    param.Add("Data", data);
                    await NavigationService.NavigateAsync("Page_5_7_2_Guide", param);
                }
                catch (Exception)
                {

                }
            });
        }


    }
}
