/*
 * Backs a tabbed station page. On appearance it loads a list of bus companies and the transit
 * information, and keeps each so that later appearances skip the network. The Index navigation
 * parameter picks the starting tab and the title. Taps are routed by item type: a company
 * MenuObject goes to Page_4_1_2 under BusCompany, a floor record goes to Page_4_2_2 under
 * FloorIndex, and a transit record opens its link through the base OpenUrl. Each refresh method
 * swallows its own errors and reports success as a bool.
 */
using PRISALIN.Support;
using Newtonsoft.Json;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_4_1_1_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// Starts empty rather than null, so RefreshBusCompany can test it with Any(). A list that
        /// holds items is treated as already loaded.
        /// </summary>
        private ObservableCollection<MenuObject> _BusCompanyList = new ObservableCollection<MenuObject>();
        public ObservableCollection<MenuObject> BusCompanyList
        {
            get { return _BusCompanyList; }
            set { SetProperty(ref _BusCompanyList, value); }
        }

        /// <summary>
        /// Defaults to 2, the tab that OnNavigatedTo titles under case 2, until an Index parameter
        /// overrides it.
        /// </summary>
        private int _TabPosition = 2;
        public int TabPosition
        {
            get { return _TabPosition; }
            set { SetProperty(ref _TabPosition, value); }
        }

        private ITB_O_0205R _StationFloorData;
        public ITB_O_0205R StationFloorData
        {
            get { return _StationFloorData; }
            set { SetProperty(ref _StationFloorData, value); }
        }

        private ITB_O_0207R _TransportInfoData;
        public ITB_O_0207R TransportInfoData
        {
            get { return _TransportInfoData; }
            set { SetProperty(ref _TransportInfoData, value); }
        }

        public System.Windows.Input.ICommand FloorCommand { get; set; }
        public System.Windows.Input.ICommand BusCompanyCommand { get; set; }
        public System.Windows.Input.ICommand TransportInfoCommand { get; set; }

        public Page_4_1_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base()
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            // Loads the two data sets one after the other under one loading overlay, changing its
            // text between the steps. Both refresh methods return early once their data is
            // present, so only the first appearance makes requests.
            AppearingCommand = new Prism.Commands.DelegateCommand<object>(async obj =>
            {
                try
                {
                    ShowLoading("取得業者公司資訊...");
                    await RefreshBusCompany();
                    DataCentre.Instance.ChangeLoadingText("取得轉乘資訊內容...");
                    await RefreshTransportInfo();
                    HideLoading();
                }
                catch (Exception)
                {
                    HideLoading();
                }
            });
            FloorCommand = new Prism.Commands.DelegateCommand<object>(obj =>
            {
                try
                {
                    // The as-cast filters out taps on anything but a floor record, and other
                    // objects do nothing.
                    var _data = obj as ITB_O_0205R_Data;
                    if (_data != null)
                    {
                        var navigationParameters = new NavigationParameters();
                        // Page_4_2_2 reads this same key, casts it back to ITB_O_0205R_Data and
                        // requests the details by its id.
                        navigationParameters.Add("FloorIndex", _data);
                        NavigationService.NavigateAsync("Page_4_2_2", navigationParameters);
                    }
                }
                catch (Exception)
                {
                }
            });
            BusCompanyCommand = new Prism.Commands.DelegateCommand<object>(obj =>
            {
                try
                {
                    if (obj is MenuObject)
                    {
                        var navigationParameters = new NavigationParameters();
                        // The whole MenuObject is passed, and Page_4_1_2 uses its ID to fetch the
                        // company profile.
                        navigationParameters.Add("BusCompany", obj);
                        NavigationService.NavigateAsync("Page_4_1_2", navigationParameters);
                    }
                }
                catch (Exception)
                {
                }
            });
            TransportInfoCommand = new Prism.Commands.DelegateCommand<object>(obj =>
            {
                try
                {
                    var _data = obj as ITB_O_0207R_Data;
                    if (_data != null)
                    {
                        OpenUrl(_data.link, _data.name);
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // A missing or non-int Index leaves TabPosition and Title as they were. For example,
            // Index 0 selects tab 0 with the case 0 title, while Index 1 or 5 falls to the default
            // title.
            if (parameters.ContainsKey("Index"))
            {
                var tmpObj = parameters["Index"];
                if (tmpObj is int)
                {
                    var intData = (int)tmpObj;
                    TabPosition = intData;
                    string title;
                    switch (intData)
                    {
                        case 2:
                            title = "行程報名";
                            break;
                        case 0:
                            title = "合作夥伴";
                            break;
                        default:
                            title = "臺北轉運站";
                            break;
                    }
                    Title = title;
                }
            }
        }

        public async Task<bool> RefreshBusCompany()
        {
            try
            {
                // Works as a cache. Once the list holds any item, no request is made, so this view
                // model instance never reloads the list.
                if (BusCompanyList.Any()) { return true; }
                var response = await DataCentre.Instance.BusCompanyList(false);
                // Each API item becomes a MenuObject with its id, logo and name copied over and
                // the raw item kept in Tag. A new collection replaces the old one, so the setter
                // raises a change for the binding. A null response or a null list throws here, and
                // the method returns false.
                BusCompanyList = response.list.Select(s => new MenuObject()
                {
                    ID = s.id,
                    Icon = s.logo,
                    Title = s.name,
                    Tag = s
                }).ToList().ToObservableCollection();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> RefreshStationFloorInfo()
        {
            try
            {
                // Null means the data is not loaded yet. A loaded value is kept, and a failed
                // request leaves it null, so the next call tries again.
                if (StationFloorData != null) { return true; }
                StationFloorData = await ApiCentre.Instance.Request0205();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> RefreshTransportInfo()
        {
            try
            {
                // Uses the same cache rule as the floor data: only a null value triggers
                // Request0207.
                if (TransportInfoData != null) { return true; }
                TransportInfoData = await ApiCentre.Instance.Request0207();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
