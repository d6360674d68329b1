/*
 * Drives a ticket page that fills three bound lists whenever AppearingCommand runs: a function
 * menu from DataCentre, banners from Request0409 and product cards from Request0813. Each list
 * item keeps its source record (Tag on menu items, Data on banners, ID on products), and the three
 * tap commands read those records back to decide where to navigate or which link to open. The tap
 * commands catch and discard every exception, so a bad record or link does nothing visible. No
 * loading happens in the constructor, so the lists stay empty until the page raises
 * AppearingCommand.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Utility.Toolbox;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// The title and both services are set in the constructor before any command can run, because
    /// the commands read NavigationService and PageDialogService when they execute.
    /// </summary>
    public class Page_2_0_0_ViewModel : Page_Base_ViewModel
    {
        private int _BannerPosition;
        public int BannerPosition { get { return _BannerPosition; } set { SetProperty(ref _BannerPosition, value); } }

        /// <summary>
        /// Each load replaces the whole collection through the setter instead of editing items, so
        /// SetProperty raises one change notification and the bound view rebuilds from the new
        /// list.
        /// </summary>
        private ObservableCollection<TabObject> _BannerList = new ObservableCollection<TabObject>();
        public ObservableCollection<TabObject> BannerList { get { return _BannerList; } set { SetProperty(ref _BannerList, value); } }

        private ObservableCollection<FunctionMenuObject> _MenuList = new ObservableCollection<FunctionMenuObject>();
        public ObservableCollection<FunctionMenuObject> MenuList { get { return _MenuList; } set { SetProperty(ref _MenuList, value); } }

        private ObservableCollection<ProductObject> _productTabs = new ObservableCollection<ProductObject>();
        public ObservableCollection<ProductObject> ProductTabs { get { return _productTabs; } set { SetProperty(ref _productTabs, value); } }
       
        public ICommand BannerCommand { get; set; }
        public ICommand FunctionMenuCommand { get; set; }
        public ICommand ProductCommand { get; set; }


        public Page_2_0_0_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService) 
        {
            Title = "交通票券";
            NavigationService = navigationService;
            PageDialogService = pageDialogService;

            // Each load has its own try, so a failure leaves only that list as it was. Any
            // failure shows one message after all loads have run.
            AppearingCommand = new DelegateCommand(async () => {
                // Shared by all three loads, so the alert further down appears at most once per
                // appearing even if every call fails.
                var failed = false;
                try
                {
                    var result = await PRISALIN.Support.DataCentre.Instance.BusMenuData(false);
                    // The source record is kept in Tag because FunctionMenuCommand reads kind, id,
                    // category_id and link from it.
                    MenuList = result.list.Select(s => new FunctionMenuObject { Icon = s.image, Title = s.name, Tag = s }).ToList().ToObservableCollection();
                }
                catch (Exception) { failed = true; }
                try
                {
                    var result0409 = await PRISALIN.Support.ApiCentre.Instance.Request0409(new ITB_O_0409 { type = "6" });
                    // Lists are replaced only when the result is "0"; any other code keeps the
                    // current items.
                    if (result0409.result == "0")
                    {
                        // Data keeps the raw banner record for BannerCommand, which reads type,
                        // link and deepLink from it. Image alone drives the display.
                        BannerList = result0409.list.Select(s => new TabObject { Data = s, Image = s.image }).ToList().ToObservableCollection();
                    }
                }
                catch (Exception) { failed = true; }
                try
                {
                    // The request is sent with no fields set.
                    var result0813 = await PRISALIN.Support.ApiCentre.Instance.Request0813(new ITB_O_0813() { });
                    if (result0813.result == "0")
                    {
                        // A price or point value of zero or less shows as empty text. The title
                        // follows ViewPoint, not ViewPrice, e.g. price 0 with points 200 gives "",
                        // "200" and the title.
                        ProductTabs = result0813.list.Select(s => new ProductObject
                        {
                            ID = s.id,
                            Image = s.image,
                            Name = s.title,
                            ViewPrice = s.ViewPrice > 0 ? s.ViewPrice.ToString() : "",
                            ViewPoint = s.ViewPoint > 0 ? s.ViewPoint.ToString() : "",
                            ViewTitle = s.ViewPoint > 0 ? s.ViewPriceTitle : ""
                        }).ToList().ToObservableCollection();
                    }
                }
                catch (Exception) { failed = true; }
                // Runs after all three loads, so lists that did load are already shown behind the
                // alert.
                if (failed)
                    await PageDialogService.DisplayAlertAsync("", "資料載入失敗，請稍後再試", "確認");
            });

            // The banner's type picks the action. "2" opens link through OpenUrl, "3" navigates by
            // deepLink, and "4" hands link to the device. Any other type does nothing.
            BannerCommand = new DelegateCommand<TabObject>(async (obj) => {
                try
                {
                    // A null obj throws here, and the catch swallows it.
                    var banner = obj.Data as ITB_O_0409R_Data;
                    // The as cast gives null when Data holds another type, and the banner is then
                    // ignored.
                    if (banner.IsNotNull())
                    {
                        if (banner.type == "2")
                        {
                            // An empty link is skipped here, unlike type "4" below.
                            if (!string.IsNullOrEmpty(banner.link))
                                OpenUrl(banner.link, "", true);
                        }
                        else if (banner.type == "3")
                        {
                            // The leading "/" makes these absolute Prism paths that rebuild the
                            // navigation stack from NavigationPage. Unknown deepLink values do
                            // nothing.
                            switch (banner.deepLink)
                            {
                                case "3":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_1_1");
                                    break;
                                case "4":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_3_1_1");
                                    break;
                                case "5":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1/Page_5_2_1");
                                    break;
                                case "7":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1");
                                    break;
                                case "8":
                                    // Members only: a user who is not logged in gets an alert and
                                    // is sent to Page_0_1_1 instead.
                                    if (!IsLogin)
                                    {
                                        await PageDialogService.DisplayAlertAsync("", "此功能為會員專屬服務，請登入會員", "確認");
                                        await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                                    }
                                    else
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1/Page_7_1_1");
                                    break;
                                case "9":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_0_0");
                                    break;
                                default:
                                    break;
                            }
                        }
                        else if (banner.type == "4")
                        {
                            // This type has no link check, so an empty or malformed link makes the
                            // Uri constructor throw into the catch.
                            Device.OpenUri(new Uri(banner.link));
                        }                        
                    }
                }
                catch (Exception) { }
            });

            // The lambda is synchronous and NavigateAsync is not awaited, so the command returns
            // before navigation finishes. The catch covers only exceptions thrown before each call
            // returns its task.
            FunctionMenuCommand = new DelegateCommand<object>((obj) => {
                try
                {
                    // A null or non-menu argument gives null here, and the tap is ignored.
                    var obj1 = obj as FunctionMenuObject;
                    if (obj1.IsNotNull())
                    {
                        // Menu items whose Tag is not this record type are ignored.
                        var obj2 = obj1.Tag as ITB_O_0315R_Data;
                        if (obj2.IsNotNull())
                        {
                            // The kind text picks the target. "購票" opens Page_2_1_1 with TypeID,
                            // "電商" opens Page_3_1_1 with category_id, and "外部" hands the link to
                            // the device.
                            switch (obj2.kind)
                            {
                                case "購票":
                                    var param = new NavigationParameters();
                                    // The record's id travels under the key "TypeID", e.g. id 12
                                    // becomes TypeID 12 for Page_2_1_1.
                                    param.Add("TypeID", obj2.id);
                                    NavigationService.NavigateAsync("Page_2_1_1", param);
                                    break;
                                case "電商":
                                    var param2 = new NavigationParameters();
                                    // Only category_id is passed, and the record's id is not sent
                                    // to Page_3_1_1.
                                    param2.Add("category_id", obj2.category_id);
                                    NavigationService.NavigateAsync("Page_3_1_1", param2);
                                    break;
                                case "外部":
                                    // The link is opened only when IsAny accepts it. A malformed
                                    // link still makes the Uri constructor throw into the catch
                                    // below.
                                    if (obj2.link.IsAny())
                                    {
                                        Device.OpenUri(new Uri(obj2.link));
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                catch (Exception) { }
            });

            // Unlike the menu command, this command awaits navigation, so failures during
            // navigation also reach its catch.
            ProductCommand = new DelegateCommand<object>(async (obj) => {
                try
                {
                    var data = obj as ProductObject;
                    // After the as cast this check only tests for null, so a null or non-product
                    // argument does nothing.
                    if(data is ProductObject)
                    {
                        var param = new NavigationParameters();
                        // The product's ID is sent under "id", and it arrives with the nested
                        // Page_3_1_2 navigation.
                        param.Add("id", data.ID);
                        // The relative path pushes Page_3_1_1 and then Page_3_1_2 onto the current
                        // stack, passing the id parameter along.
                        await NavigationService.NavigateAsync("Page_3_1_1/Page_3_1_2", param);
                    }
                }
                catch (Exception) { }
            });
        }
    }
}
