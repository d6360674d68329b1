using Acr.UserDialogs;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
#if false // namespaces this app does not have
using TorlaZa.CustomControls;
#endif
using TorlaZa.Models;
using TorlaZa.Views;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Search form for coach trips: stations, date and time, companies, amenities and sort order.
    /// It builds the condition passed to the results page.
    /// </summary>
    public class Page_2_1_1_ViewModel : Page_Base_ViewModel
    {
        #region +++++ Command +++++

        public ICommand MapNavigationCommand { get; set; }
        public ICommand SendSearchCommand { get; set; }
        public ICommand SetFromCommand { get; set; }
        public ICommand SetToCommand { get; set; }
        public ICommand SwapCommand { get; set; }
        public ICommand SetDateCommand { get; set; }
        public ICommand SetTimeCommand { get; set; }
        public ICommand SetBusCompanyCommand { get; set; }
        public ICommand FilterBusCheckedCommand { get; set; }
        public ICommand FilterSelectAllCommand { get; set; }
        public ICommand FilterConfirmCommand { get; set; }
        public ICommand CheckBoxCommand { get; set; }

        #endregion

        #region +++++ Propertys +++++

        /// <summary>
        /// BusType
        /// </summary>
        public string TypeID { get; set; } = "";

        /// <summary>
        /// 搭乘日期
        /// </summary>
        private string _DateString = "";

        /// <summary>
        /// 搭乘時間
        /// </summary>
        private string _TimeString = "";

        /// <summary>
        /// 商家列表
        /// </summary>
        private string _BusComps = "所有業者";

        /// <summary>
        /// 搭乘日期
        /// </summary>
        public DateTime FilterDate
        {
            set
            {
                SetProperty(ref this._FilterDate, value);

                // Shows only the abbreviated weekday name in the current culture, not the full
                // date.
                DateString = value.ToString("ddd");
            }
            get { return this._FilterDate; }
        }

        public string DateString
        {
            set { SetProperty(ref this._DateString, value); }
            get
            {
                return this._DateString;
            }
        }

        /// <summary>
        /// 搭乘時間
        /// </summary>
        public TimeSpan FilterTime
        {
            set
            {
                SetProperty(ref this._FilterTime, value);

                // The "hh" specifier on a TimeSpan is the hours component, 0 to 23, padded to two
                // digits. So 14:05 shows as "14:05 ~", meaning from that time onward.
                TimeString = value.ToString("hh\\:mm") + " ~";
            }
            get { return this._FilterTime; }
        }

        public string TimeString
        {
            set { SetProperty(ref this._TimeString, value); }
            get
            {
                return this._TimeString;
            }
        }

        /// <summary>
        /// 指定乘車商
        /// </summary>
        public string BusComps
        {
            set { SetProperty(ref this._BusComps, value); }
            get
            {
                return this._BusComps;
            }
        }

        /// <summary>
        /// 搭乘環境-->WIFI
        /// </summary>
        public bool FilterWIFI
        {
            set { SetProperty(ref this._FilterWIFI, value); }
            get { return this._FilterWIFI; }
        }

        /// <summary>
        /// 搭乘環境-->USB充電
        /// </summary>
        public bool FilterUSB
        {
            set { SetProperty(ref this._FilterUSB, value); }
            get { return this._FilterUSB; }
        }

        /// <summary>
        /// 搭乘環境-->廁所
        /// </summary>
        public bool FilterWC
        {
            set { SetProperty(ref this._FilterWC, value); }
            get { return this._FilterWC; }
        }

        /// <summary>
        /// 預設指定乘車商id
        /// </summary>
        public string DefaultCompID { get; set; }

        public StationSelection BeginStationData
        {
            set { SetProperty(ref _BeginStationData, value); }
            get
            {
                return _BeginStationData;
            }
        }

        public StationSelection EndStationData
        {
            set { SetProperty(ref _EndStationData, value); }
            get { return _EndStationData; }
        }

        /// <summary>
        /// 出發地
        /// </summary>
        public string StartPoint
        {
            // Built as area and station joined by "&". It is empty on both sides when nothing is
            // chosen.
            get { return BeginStationData.AreaName + "&" + BeginStationData.StationName; }
        }

        /// <summary>
        /// 目的地
        /// </summary>
        public string Destnation
        {
            get { return EndStationData.AreaName + "&" + EndStationData.StationName; }
        }

        public ObservableCollection<BusCompany_FilterCellViewData> BusProviderList
        {
            set { SetProperty(ref _BusProviderList, value); }
            get { return _BusProviderList; }
        }

        public bool ShowFilter
        {
            set { SetProperty(ref _ShowFilter, value); }
            get { return _ShowFilter; }
        }

        public bool FilterSelectAll
        {
            set { SetProperty(ref _FilterSelectAll, value); }
            get { return _FilterSelectAll; }
        }

        public bool FilterByPrice
        {
            set { SetProperty(ref _FilterByPrice, value); }
            get { return _FilterByPrice; }
        }

        public bool FilterByTime
        {
            set { SetProperty(ref _FilterByTime, value); }
            get { return _FilterByTime; }
        }

        public bool IsFilterSeat
        {
            set { SetProperty(ref _IsFilterSeat, value); }
            get { return _IsFilterSeat; }
        }

        #endregion

        #region +++++ Variable +++++

        /// <summary>
        /// The silver city and station text is only what the page shows before a choice is made.
        /// AreaName and StationName start empty, so StartPoint is just "&amp;" until the user picks
        /// a station or one is passed in. An empty AreaPrefix replaces the class default.
        /// </summary>
        private StationSelection _BeginStationData = new StationSelection
        {
            AreaPrefix = "",
            ViewArea = new FormattedString()
            {
                Spans =
                {
                    new Span
                    {
                        Text = "臺北市",
                        TextColor = Color.Silver
                    }
                }
            },
            ViewStation = new FormattedString()
            {
                Spans =
                {
                    new Span
                    {
                        Text = "臺北轉運站",
                        TextColor = Color.Silver,
                        FontSize = PRISALIN.Support.DataCentre.Instance.BasicFont * 20

                    }
                }
            }
        };

        private StationSelection _EndStationData = new StationSelection
        {
            AreaPrefix = "",
            ViewArea = new FormattedString()
            {
                Spans =
                {
                    new Span
                    {
                        Text = "高雄市",
                        TextColor = Color.Silver
                    }
                }
            },
            ViewStation = new FormattedString()
            {
                Spans =
                {
                    new Span
                    {
                        Text = "高雄站",
                        TextColor = Color.Silver,
                        FontSize = PRISALIN.Support.DataCentre.Instance.BasicFont * 20
                    }
                }
            }
        };

        /// <summary>
        /// 出發日期
        /// </summary>
        private DateTime _FilterDate;

        /// <summary>
        /// 乘車時間
        /// </summary>
        private TimeSpan _FilterTime;

        /// <summary>
        /// 搭乘環境-->WIFI
        /// </summary>
        private bool _FilterWIFI;

        /// <summary>
        /// 搭乘環境-->USB充電
        /// </summary>
        private bool _FilterUSB;

        /// <summary>
        /// 搭乘環境-->廁所
        /// </summary>
        private bool _FilterWC;

        /// <summary>
        /// 客運公司清單
        /// </summary>
        private ObservableCollection<BusCompany_FilterCellViewData> _BusProviderList = new ObservableCollection<BusCompany_FilterCellViewData>();

        /// <summary>
        /// 客運公司彈出視窗
        /// </summary>
        private bool _ShowFilter;

        /// <summary>
        /// 客運公司全選
        /// </summary>
        private bool _FilterSelectAll;

        /// <summary>
        /// 依票價排序
        /// </summary>
        private bool _FilterByPrice;

        /// <summary>
        /// 依出發時間排序
        /// </summary>
        private bool _FilterByTime = true;

        /// <summary>
        /// 顯示有座位班次
        /// </summary>
        private bool _IsFilterSeat;

        #endregion

        public Page_2_1_1_ViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService)
        {
            //設定Title
            this.Title = "搜尋";
            // Both date and time come from the same "now plus 10 minutes". At 23:55 this gives
            // tomorrow's date with 00:05, so the default never points at a moment already past.
            this.FilterDate = DateTime.Now.AddMinutes(10).Date;
            this.FilterTime = DateTime.Now.AddMinutes(10).TimeOfDay;
            // 存取nav與dialog物件
            this.NavigationService = navigationService;
            this.PageDialogService = pageDialogService;

            this.AppearingCommand = new DelegateCommand<object>(async obj =>
            {
                try
                {
                    //取車商資料
                    var busList = await PRISALIN.Support.DataCentre.Instance.BusCompanyList();

                    #region //建列表

                    await Task.Delay(500);

                    // Without a preset company, every company of this type starts ticked and the
                    // label reads "所有業者".
                    if (string.IsNullOrEmpty(DefaultCompID))
                    {
                        // Keeps only companies whose type_id contains the current TypeID.
                        this.BusProviderList = GetFilterCellViewData(busList.list.Where(f => f.type_id.Contains(TypeID)).Select(s => new BusCompany_FilterCellData
                        {
                            id = s.id,
                            logo = s.logo,
                            name = s.name,
                            IsSelect = true
                        }).ToList());

                        this.BusComps = "所有業者";
                    }
                    else
                    {
                        // With a preset company, only that one starts ticked and its name becomes
                        // the label.
                        this.BusProviderList = GetFilterCellViewData(busList.list.Where(f => f.type_id.Contains(TypeID)).Select(s => new BusCompany_FilterCellData
                        {
                            id = s.id,
                            logo = s.logo,
                            name = s.name,
                            IsSelect = s.id == DefaultCompID
                        }).ToList());

                        this.BusComps = busList.list.FirstOrDefault(f => f.id == DefaultCompID).name;
                        // Cleared after use, so the next appearance falls back to all companies
                        // unless a new CompID arrives.
                        DefaultCompID = "";
                    }

                    this.FilterSelectAll = true;
                    
                    #endregion
                }
                catch (Exception ef)
                {
                }
            });

            // 點操作說明
            this.MapNavigationCommand = new DelegateCommand<object>(obj =>
            {
                try
                {
                    // A transition is already running; ignore repeated taps.
                    if (this.IsNavigationBusy)
                    {
                        return;//表示正在轉場跳頁中
                    }
                    this.IsNavigationBusy = true;

                    this.NavigationService.NavigateAsync("Page_2_0_1",
                        new NavigationParameters { { "TypeID", TypeID } });
                }
                catch (Exception Ex)
                {
                }
            });

            // 點客運確認
            this.FilterConfirmCommand = new DelegateCommand<string>((obj) =>
            {
                try
                {
                    var itemList = GetFilterCellData(BusProviderList.ToList());

                    // Leaves the popup open and the label unchanged until at least one company is
                    // ticked.
                    if (!itemList.Any(a => a.IsSelect))
                    {
                        PRISALIN.Support.DataCentre.Instance.ToastMessage("請選擇只少一家客運公司");
                        return;
                    }

                    this.ShowFilter = false;

                    // The label shows "所有業者" when every company is ticked. Otherwise it lists the
                    // ticked names joined by "、" with "客運" removed, so "甲客運" and "乙客運" become
                    // "甲、乙".
                    if (itemList.All(a => a.IsSelect))
                        this.BusComps = "所有業者";
                    else if (itemList.All(a => !a.IsSelect))
                        this.BusComps = "請選擇業者";
                    else
                        this.BusComps = string.Join("、", itemList.Where(f => f.IsSelect).Select(s => s.name.Replace("客運", "")));
                }
                catch (Exception Ex)
                {
                }
            });

            // 點選取客運
            this.FilterSelectAllCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                    // Flips the select-all flag first, then copies the new value to every filled
                    // slot in every row.
                    this.FilterSelectAll = !FilterSelectAll;

                    foreach (var item in BusProviderList)
                    {
                        if (item.Data_0 != null)
                            item.Data_0.IsSelect = FilterSelectAll;

                        if (item.Data_1 != null)
                            item.Data_1.IsSelect = FilterSelectAll;

                        if (item.Data_2 != null)
                            item.Data_2.IsSelect = FilterSelectAll;
                    }
                }
                catch (Exception Ex)
                {
                }
            });

            // 客運選取
            this.FilterBusCheckedCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                    var itemList = GetFilterCellData(BusProviderList.ToList());

                    // True only when no company is unticked. An empty list counts as all selected.
                    this.FilterSelectAll = !itemList.Any(s => !s.IsSelect);
                }
                catch (Exception Ex)
                {
                }
            });

            // 點查詢
            this.SendSearchCommand = new DelegateCommand<object>(async (obj) =>
            {
                try
                {
                    // Removing the separator leaves an empty string only when both area and
                    // station are blank. An area with no station, such as "臺北市&", still passes
                    // this check.
                    if (string.IsNullOrEmpty(StartPoint.Replace("&", "")) || string.IsNullOrEmpty(Destnation.Replace("&", "")))
                    {
                        DependencyService.Get<Toolbox.Interface.IDevice>().ToastMessage("請輸入出發地與目的地", true);

                        return;
                    }

                    if (!this.IsNavigationBusy)
                    {
                        var busList = await PRISALIN.Support.DataCentre.Instance.BusCompanyList();

                        List<string> serviceIds = new List<string>();

                        if (FilterWIFI)
                            serviceIds.Add("WIFI");

                        if (FilterUSB)
                            serviceIds.Add("USB");

                        if (FilterWC)
                            serviceIds.Add("WC");

                        var condition = new ITB_O_0303_ViewData
                        {
                            begStnName = StartPoint.Replace("&", "/"),
                            endStnName = Destnation.Replace("&", "/"),
                            timeDT = new DateTime(FilterDate.Year, FilterDate.Month, FilterDate.Day, FilterTime.Hours, FilterTime.Minutes, 0),
                            compIds = GetFilterCellData(BusProviderList.ToList()).Where(f => f.IsSelect).Select(s => s.id).ToList(),
                            serviceIds = serviceIds,
                            sort = "P",
                        };

                        // Also stored centrally, so it can be read without the navigation
                        // parameters.
                        PRISALIN.Support.DataCentre.Instance.TicketSearchCondition = condition;

                        NavigationParameters ps = new NavigationParameters();
                        // The key is spelled "Conditon"; the results page has to read it under
                        // that exact spelling.
                        ps.Add("Conditon", condition);
                        ps.Add("FilterByPrice", this.FilterByPrice);
                        ps.Add("FilterByTime", this.FilterByTime);
                        ps.Add("IsFilterSeat", this.IsFilterSeat);
                        ps.Add("TypeID", this.TypeID);

                        // Set before navigating, so a second tap while the page changes does
                        // nothing.
                        this.IsNavigationBusy = true;
                        await this.NavigationService.NavigateAsync("Page_2_1_2", ps);
                    }
                }
                catch (Exception Ex)
                {
                }
            });

            // 設定出發車站
            this.SetFromCommand = new DelegateCommand<string>(async (type) =>
            {
                try
                {
                    // "0" picks the area, "1" picks a station within the chosen area, and "2"
                    // clears both.
                    if (type == "0")
                    {
                        // With a destination set, the departure list is fetched for that
                        // destination only; otherwise the full list is fetched.
                        if (string.IsNullOrEmpty(Destnation.Replace("&", "")))
                        {
                            this.ShowLoading();

                            var data = await PRISALIN.Support.ApiCentre.Instance.Request0302(TypeID, "", "");

                            this.HideLoading();

                            BeginStationData.StationDataList = PRISALIN.Support.DataCentre.Instance.ParseStationAreaList(data.begList);
                        }
                        else
                        {
                            this.ShowLoading();

                            var data = await PRISALIN.Support.ApiCentre.Instance.Request0302(TypeID, "", Destnation);

                            this.HideLoading();

                            BeginStationData.StationDataList = PRISALIN.Support.DataCentre.Instance.ParseStationAreaList(data.begList);
                        }

                        if (BeginStationData.StationDataList.Any())
                        {
                            var result = UserDialogs.Instance.ActionSheet(new ActionSheetConfig
                            {
                                Options = BeginStationData.StationDataList.Keys.Select(s => new ActionSheetOption(s, () =>
                                {
                                    // Choosing a new area drops the old station, then opens the
                                    // station picker for that area right away.
                                    BeginStationData.AreaName = s;
                                    BeginStationData.StationName = string.Empty;

                                    SetFromCommand.Execute("1");

                                })).ToList(),

                                Cancel = new ActionSheetOption("取消"),
                            });
                        }
                        else
                        {
                            PRISALIN.Support.DataCentre.Instance.ToastMessage("查無出發點車站");
                        }
                    }
                    else if (type == "1")
                    {
                        // The station picker opens only when an area is set and the last fetched
                        // list has it as a key. Otherwise the call does nothing.
                        if (!string.IsNullOrEmpty(BeginStationData.AreaName) &&
                            BeginStationData.StationDataList.ContainsKey(BeginStationData.AreaName))
                        {
                            var result = UserDialogs.Instance.ActionSheet(new ActionSheetConfig
                            {
                                Options = BeginStationData.StationDataList[BeginStationData.AreaName].Select(s => new ActionSheetOption(s, () =>
                                {
                                    BeginStationData.StationName = s;
                                })).ToList(),

                                Cancel = new ActionSheetOption("取消"),
                            });
                        }
                    }
                    else if (type == "2")
                    {
                        BeginStationData.AreaName = string.Empty;
                        BeginStationData.StationName = string.Empty;
                    }
                }
                catch (Exception ef)
                {
                }
            });

            // 設定到達車站
            this.SetToCommand = new DelegateCommand<string>(async (type) =>
            {
                try
                {
                    // Mirror of SetFromCommand: "0" picks the area, "1" the station and "2" clears
                    // both.
                    if (type == "0")
                    {
                        // With a departure point set, only destinations for it are fetched.
                        if (string.IsNullOrEmpty(StartPoint.Replace("&", "")))
                        {
                            this.ShowLoading();

                            var data = await PRISALIN.Support.ApiCentre.Instance.Request0302(TypeID, "", "");

                            this.HideLoading();

                            EndStationData.StationDataList = PRISALIN.Support.DataCentre.Instance.ParseStationAreaList(data.endList);
                        }
                        else
                        {
                            this.ShowLoading();

                            var data = await PRISALIN.Support.ApiCentre.Instance.Request0302(TypeID, StartPoint, "");

                            this.HideLoading();

                            EndStationData.StationDataList = PRISALIN.Support.DataCentre.Instance.ParseStationAreaList(data.endList);
                        }

                        if (EndStationData.StationDataList.Any())
                        {
                            var result = UserDialogs.Instance.ActionSheet(new ActionSheetConfig
                            {
                                Options = EndStationData.StationDataList.Keys.Select(s => new ActionSheetOption(s, () =>
                                {
                                    // Choosing a new area drops the old station and opens the
                                    // station picker straight away.
                                    EndStationData.AreaName = s;
                                    EndStationData.StationName = string.Empty;

                                    SetToCommand.Execute("1");

                                })).ToList(),

                                Cancel = new ActionSheetOption("取消"),
                            });
                        }
                        else
                        {
                            PRISALIN.Support.DataCentre.Instance.ToastMessage("查無目的地車站");
                        }
                    }
                    else if (type == "1")
                    {
                        if (!string.IsNullOrEmpty(EndStationData.AreaName) &&
                            EndStationData.StationDataList.ContainsKey(EndStationData.AreaName))
                        {
                            var result = UserDialogs.Instance.ActionSheet(new ActionSheetConfig
                            {
                                Options = EndStationData.StationDataList[EndStationData.AreaName].Select(s => new ActionSheetOption(s, () =>
                                {
                                    EndStationData.StationName = s;
                                })).ToList(),

                                Cancel = new ActionSheetOption("取消"),
                            });
                        }
                    }
                    else if (type == "2")
                    {
                        EndStationData.AreaName = string.Empty;
                        EndStationData.StationName = string.Empty;
                    }
                }
                catch (Exception ef)
                {
                }
            });

            // 設定出發日期
            this.SetDateCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                    // Dates can be picked from today up to 60 days ahead. Cancelling keeps the
                    // current date.
                    UserDialogs.Instance.DatePrompt(new DatePromptConfig
                    {
                        OkText = "確認",
                        CancelText = "取消",
                        IsCancellable = true,
                        MinimumDate = DateTime.Today,
                        MaximumDate = DateTime.Today.AddDays(60),
                        Title = "乘車日期",
                        OnAction = result =>
                        {
                            if (result.Ok)
                            {
                                FilterDate = result.SelectedDate;
                            }
                        },
                    });
                }
                catch (Exception ex)
                {
                }
            });

            // 設定乘車時間
            this.SetTimeCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                    TimePromptConfig config = new TimePromptConfig();

                    // Earlier times are blocked only when the chosen date is today. For any later
                    // date the whole day is open.
                    if (FilterDate.Date == DateTime.Today.Date)
                    {
                        // Minutes since midnight, for example 14:30 gives 870.
                        config.MinimumMinutesTimeOfDay = (int)DateTime.Now.TimeOfDay.TotalMinutes;
                    }
                    // The picker always opens at now plus 10 minutes, not at the current
                    // FilterTime.
                    config.SelectedTime = DateTime.Now.AddMinutes(10).TimeOfDay;
                    config.OkText = "確認";
                    config.CancelText = "取消";
                    config.IsCancellable = true;
                    config.MinuteInterval = 5;
                    config.Use24HourClock = true;
                    config.Title = "乘車時間";
                    config.OnAction = result =>
                    {
                        if (result.Ok)
                        {
                            FilterTime = result.SelectedTime;
                        }
                    };

                    UserDialogs.Instance.TimePrompt(config);
                }
                catch (Exception ex)
                {
                }
            });

            // 設定商家選項
            this.SetBusCompanyCommand = new DelegateCommand<object>(async (obj) =>
            {
                try
                {
                    await Task.Delay(100);

                    this.ShowFilter = true;
                }
                catch (Exception ex)
                {
                }
            });

            // 交換出發地、目的地
            this.SwapCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                    // Swaps only the chosen names. Setting them also rebuilds each side's labels
                    // through StationSelection.OnPropertyChanged.
                    var areaNameBK = BeginStationData.AreaName;
                    var stationNameBK = BeginStationData.StationName;

                    BeginStationData.AreaName = EndStationData.AreaName;
                    BeginStationData.StationName = EndStationData.StationName;
                    EndStationData.AreaName = areaNameBK;
                    EndStationData.StationName = stationNameBK;
                }
                catch (Exception ex)
                {
                }
            });

            // 搜尋排列
            this.CheckBoxCommand = new DelegateCommand<string>((obj) =>
            {
                try
                {
                    switch (obj)
                    {
                        case "FilterByPrice":
                            // Because of the pairing in OnPropertyChanged, these two boxes act
                            // like radio buttons. Tapping the checked one unchecks it and checks
                            // the other, so the user can never end up with neither sort order. The
                            // initial state has time on and price off.
                            this.FilterByPrice = !this.FilterByPrice;

                            break;

                        case "FilterByTime":
                            this.FilterByTime = !this.FilterByTime;

                            break;

                        case "IsFilterSeat":
                            this.IsFilterSeat = !this.IsFilterSeat;

                            break;
                    }
                }
                catch (Exception ex)
                {
                }
            });
        }

        /// <summary>
        /// 屬性改變事件
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            
            try
            {
                // Keeps the two sort flags opposite, so exactly one of price or departure-time
                // ordering is on. Setting FilterByPrice makes FilterByTime its negation. That
                // change comes back here and assigns FilterByPrice the value it already has, which
                // ends the chain as long as SetProperty stays quiet for unchanged values.
                if (propertyName == "FilterByPrice")
                {
                    this.FilterByTime = !this.FilterByPrice;
                }
                else if (propertyName == "FilterByTime")
                {
                    this.FilterByPrice = !this.FilterByTime;
                }
            }
            catch (Exception ef)
            {
            }
        }
        
        /// <summary>
        /// 取得客運來源
        /// </summary>
        /// <param name="dataList"></param>
        /// <returns></returns>
        private ObservableCollection<BusCompany_FilterCellData> GetFilterCellData(List<BusCompany_FilterCellViewData> dataList)
        {
            var result = new ObservableCollection<BusCompany_FilterCellData>();
            try
            {
                // Flattens the three-per-row layout back into one list in row order, skipping
                // empty slots. The items are the same objects the cells bind to, so their IsSelect
                // reflects what the user has ticked.
                foreach (var item in dataList)
                {
                    if (item.Data_0 != null)
                        result.Add(item.Data_0);

                    if (item.Data_1 != null)
                        result.Add(item.Data_1);

                    if (item.Data_2 != null)
                        result.Add( item.Data_2);
                }
            }
            catch (Exception ef)
            {
                // On any failure the caller gets an empty collection, never a partial one.
                result = new ObservableCollection<BusCompany_FilterCellData>();
            }

            return result;
        }

        /// <summary>
        /// 取得客運顯示資料
        /// </summary>
        /// <param name="dataList"></param>
        /// <returns></returns>
        private ObservableCollection<BusCompany_FilterCellViewData> GetFilterCellViewData(List<BusCompany_FilterCellData> dataList)
        {
            var result = new ObservableCollection<BusCompany_FilterCellViewData>();
            try
            {

                foreach (var item in dataList)
                {
                    // Packs the flat company list into rows of three cells for the filter popup. A
                    // new row starts when the list is empty or the last row's third slot is
                    // filled. For example, 7 companies give rows [0,1,2], [3,4,5] and [6,-,-].
                    // Only the last row can have empty slots.
                    if (result.Count < 1 || result.LastOrDefault().Data_2 != null)
                    {
                        var addItem = new BusCompany_FilterCellViewData { Data_0 = item };
                        result.Add(addItem);
                    }
                    else if (result.LastOrDefault().Data_1 == null)
                    {
                        result.LastOrDefault().Data_1 = item;
                    }
                    else if (result.LastOrDefault().Data_2 == null)
                    {
                        result.LastOrDefault().Data_2 = item;
                    }
                }
            }
            catch (Exception ef)
            {
                // On any failure the popup gets no rows rather than a partly built grid.
                result = new ObservableCollection<BusCompany_FilterCellViewData>();
            }

            return result;
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            
            // TypeID is read on every arrival, whatever the navigation mode.
            if (parameters.ContainsKey("TypeID"))
            {
                if (parameters["TypeID"] is string)
                    this.TypeID = (string)parameters["TypeID"];
            }

            // On a fresh navigation, the departure and the destination are each applied on their
            // own when present. The first area and station pair parsed from PositionName is used.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                //從其他跳入
                if (parameters.ContainsKey("StartingPointData"))
                {
                    var val = parameters["StartingPointData"] as PotitionData;

                    if (val is PotitionData)
                    {
                        if (PRISALIN.Support.DataCentre.Instance.ParseStationArea(val.PositionName).Any())
                        {
                            BeginStationData.AreaName = PRISALIN.Support.DataCentre.Instance.ParseStationArea(val.PositionName).FirstOrDefault().Key;
                            BeginStationData.StationName = PRISALIN.Support.DataCentre.Instance.ParseStationArea(val.PositionName).FirstOrDefault().Value;
                        }
                    }
                }

                if (parameters.ContainsKey("DestinationData"))
                {
                    var val = parameters["DestinationData"] as PotitionData;
                    
                    if (val is PotitionData)
                    {
                        if (PRISALIN.Support.DataCentre.Instance.ParseStationArea(val.PositionName).Any())
                        {
                            EndStationData.AreaName = PRISALIN.Support.DataCentre.Instance.ParseStationArea(val.PositionName).FirstOrDefault().Key;
                            EndStationData.StationName = PRISALIN.Support.DataCentre.Instance.ParseStationArea(val.PositionName).FirstOrDefault().Value;
                        }
                    }
                }
            }
            else
            {
                // When returning to this page, the stations are applied only if both the departure
                // and the destination are present.
                if (parameters.ContainsKey("StartingPointData"))
                {
                    var val = parameters["StartingPointData"] as PotitionData;

                    if (val != null)
                    {
                        if (parameters.ContainsKey("DestinationData"))
                        {
                            var val2 = parameters["DestinationData"] as PotitionData;

                            if (val2 != null)
                            {
                                if (PRISALIN.Support.DataCentre.Instance.ParseStationArea(val.PositionName).Any())
                                {
                                    BeginStationData.AreaName = PRISALIN.Support.DataCentre.Instance.ParseStationArea(val.PositionName).FirstOrDefault().Key;
                                    BeginStationData.StationName = PRISALIN.Support.DataCentre.Instance.ParseStationArea(val.PositionName).FirstOrDefault().Value;
                                }

                                if (PRISALIN.Support.DataCentre.Instance.ParseStationArea(val2.PositionName).Any())
                                {
                                    EndStationData.AreaName = PRISALIN.Support.DataCentre.Instance.ParseStationArea(val2.PositionName).FirstOrDefault().Key;
                                    EndStationData.StationName = PRISALIN.Support.DataCentre.Instance.ParseStationArea(val2.PositionName).FirstOrDefault().Value;
                                }
                            }
                        }
                    }
                }

                // A preset company is only taken on return navigation. It is used and then cleared
                // the next time the page appears.
                if (parameters.ContainsKey("CompID"))
                {
                    if (parameters["CompID"] is string)
                        this.DefaultCompID = (string)parameters["CompID"];
                }
            }
        }

        #region +++++ Model +++++

        /// <summary>
        /// Holds one side of the trip (departure or destination): the chosen names, their
        /// placeholders and the labels drawn from them.
        /// </summary>
        public class StationSelection : BaseBindableClass
        {
            private FormattedString _ViewArea = "";
            public FormattedString ViewArea
            {
                set { SetProperty(ref this._ViewArea, value); }
                get { return _ViewArea; }
            }

            private FormattedString _ViewStation = "";
            public FormattedString ViewStation
            {
                set { SetProperty(ref this._ViewStation, value); }
                get { return _ViewStation; }
            }

            public string AreaPrefix { set; get; } = "從";

            private string _AreaName = "";
            public string AreaName
            {
                set { SetProperty(ref this._AreaName, value); }
                get { return _AreaName; }
            }

            private string _StationName = "";
            public string StationName
            {
                set { SetProperty(ref this._StationName, value); }
                get { return _StationName; }
            }

            private string _AreaDefault = "";
            public string AreaDefault
            {
                set { SetProperty(ref this._AreaDefault, value); }
                get { return _AreaDefault; }
            }

            private string _StationDefault = "";
            public string StationDefault
            {
                set { SetProperty(ref this._StationDefault, value); }
                get { return _StationDefault; }
            }

            /// <summary>
            /// Maps area name to its station names, as fetched by the last area lookup for this
            /// side.
            /// </summary>
            public Dictionary<string, List<string>> StationDataList = new Dictionary<string, List<string>>();

            protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
            {
                base.OnPropertyChanged(args);

                try
                {
                    if (args.PropertyName == "AreaName")
                    {
                        // Rebuilds the area label whenever AreaName changes. A chosen name is
                        // drawn in black; otherwise AreaDefault is shown in silver. Names of up to
                        // 4 characters use the full size. Longer names shrink so the label keeps
                        // roughly the width of 4 characters.
                        if (!string.IsNullOrEmpty(AreaName))
                            ViewArea = new FormattedString()
                            {
                                Spans =
                                {
                                    new Span
                                    {
                                        // With BasicFont at 1, a 6-character name gets 20 * 4 / 6
                                        // ≈ 13.3 instead of 20. An empty default has length 0, so
                                        // it takes the first branch and never divides by zero.
                                        Text = AreaName,
                                        TextColor = Color.Black,
                                        FontSize = AreaName.Length <= 4 ? PRISALIN.Support.DataCentre.Instance.BasicFont * 20 : (PRISALIN.Support.DataCentre.Instance.BasicFont * 20 * 4) / AreaName.Length
                                    }
                                }
                            };
                        else
                            ViewArea = new FormattedString()
                            {
                                Spans =
                                {
                                    new Span
                                    {
                                        Text = AreaDefault,
                                        TextColor = Color.Silver,
                                        FontSize = AreaDefault.Length <= 4 ? PRISALIN.Support.DataCentre.Instance.BasicFont * 20 : (PRISALIN.Support.DataCentre.Instance.BasicFont * 20 * 4) / AreaDefault.Length
                                    }
                                }
                            };
                    }
                    else if (args.PropertyName == "StationName")
                    {
                        // Same scheme for the station label, with a 7-character threshold.
                        if (!string.IsNullOrEmpty(StationName))
                            ViewStation = new FormattedString()
                            {
                                Spans =
                                {
                                    new Span
                                    {
                                        // With BasicFont at 1, a 10-character station name gets 20
                                        // * 7 / 10 = 14.
                                        Text = StationName,
                                        TextColor = Color.Black,
                                        FontSize = StationName.Length <= 7 ? PRISALIN.Support.DataCentre.Instance.BasicFont * 20 : (PRISALIN.Support.DataCentre.Instance.BasicFont * 20 * 7) / StationName.Length
                                    }
                                }
                            };
                        else
                            ViewStation = new FormattedString()
                            {
                                Spans =
                                {
                                    new Span
                                    {
                                        Text = StationDefault,
                                        TextColor = Color.Silver,
                                        FontSize = StationDefault.Length <= 7 ? PRISALIN.Support.DataCentre.Instance.BasicFont * 20 : (PRISALIN.Support.DataCentre.Instance.BasicFont * 20 * 7) / StationDefault.Length
                                    }
                                }
                            };
                    }
                    else if (args.PropertyName == "DefaultArea")
                    {
                        if (!string.IsNullOrEmpty(AreaName))
                            ViewArea = new FormattedString()
                            {
                                Spans =
                                {
                                    new Span
                                    {
                                        Text = AreaName,
                                        TextColor = Color.Black,
                                        FontSize = AreaName.Length <= 4 ? PRISALIN.Support.DataCentre.Instance.BasicFont * 20 : (PRISALIN.Support.DataCentre.Instance.BasicFont * 20 * 4) / AreaName.Length
                                    }
                                }
                            };
                        else
                            ViewArea = new FormattedString()
                            {
                                Spans =
                                {
                                    new Span
                                    {
                                        Text = AreaDefault,
                                        TextColor = Color.Silver,
                                        FontSize = AreaDefault.Length <= 4 ? PRISALIN.Support.DataCentre.Instance.BasicFont * 20 : (PRISALIN.Support.DataCentre.Instance.BasicFont * 20 * 4) / AreaDefault.Length
                                    }
                                }
                            };
                    }
                    else if (args.PropertyName == "DefaultStation")
                    {
                        if (!string.IsNullOrEmpty(StationName))
                            ViewStation = new FormattedString()
                            {
                                Spans =
                                {
                                    new Span
                                    {
                                        Text = StationName,
                                        TextColor = Color.Black,
                                        FontSize = StationName.Length <= 7 ? PRISALIN.Support.DataCentre.Instance.BasicFont * 20 : (PRISALIN.Support.DataCentre.Instance.BasicFont * 20 * 7) / StationName.Length
                                    }
                                }
                            };
                        else
                            ViewStation = new FormattedString()
                            {
                                Spans =
                                {
                                    new Span
                                    {
                                        Text = StationDefault,
                                        TextColor = Color.Silver,
                                        FontSize = StationDefault.Length <= 7 ? PRISALIN.Support.DataCentre.Instance.BasicFont * 20 : (PRISALIN.Support.DataCentre.Instance.BasicFont * 20 * 7) / StationDefault.Length
                                    }
                                }
                            };
                    }
                }
                catch (Exception Ex)
                {
                }
            }
        }

        #endregion
    }
}
