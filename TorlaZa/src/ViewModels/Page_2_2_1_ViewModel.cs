/*
 * Drives a bus-ticket search form used when exchanging an existing ticket: it holds the origin and
 * destination, ride date and time, amenity filters and a price-or-time ordering choice, and
 * exposes them to the view as bindable properties and commands. Arriving with an OldTicketData
 * parameter loads that company's stations through Request0313, pre-fills both ends from the ticket
 * and preloads the area-to-station lists through Request0302. Each end is picked in two steps:
 * step "0" fetches areas and shows an action sheet, and choosing an area re-runs the command with
 * "1" to list that area's stations. SendSearchCommand packs everything into an
 * ITB_O_0303_ViewData, keeps it on DataCentre and navigates to Page_2_2_2. The nested
 * StationSelection rebuilds its coloured display text whenever its area or station name changes.
 */
using Acr.UserDialogs;
using PRISALIN.Support;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using TorlaZa.Models;
using TorlaZa.Views;
using Toolbox.Interface;
using Xamarin.Auth;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// 搜尋條件
    /// </summary>
    public class Page_2_2_1_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// 指令 - 前往地圖
        /// </summary>
        public ICommand MapNavigationCommand { get; set; }
        /// <summary>
        /// 指令 - 送出查詢
        /// </summary>
        public ICommand SendSearchCommand { get; set; }
        /// <summary>
        /// 指令 - 設置出發地
        /// </summary>
        public ICommand SetFromCommand { get; set; }
        /// <summary>
        /// 指令 - 設置目的地
        /// </summary>
        public ICommand SetToCommand { get; set; }
        /// <summary>
        /// 指令 - 起迄點互換
        /// </summary>
        public ICommand SwapCommand { get; set; }
        /// <summary>
        /// 指令 - 設定日期
        /// </summary>
        public ICommand SetDateCommand { get; set; }
        /// <summary>
        /// 指令 - 設置時間
        /// </summary>
        public ICommand SetTimeCommand { get; set; }

        /// <summary>
        /// 指令 - 排序選項
        /// </summary>
        public ICommand CheckBoxCommand { get; set; }
        /// <summary>
        /// 乘車日期
        /// </summary>
        private DateTime _FilterDate;
        /// <summary>
        /// 乘車日期
        /// </summary>
        public DateTime FilterDate
        {
            get { return this._FilterDate; }
            set
            {
                base.SetProperty(ref this._FilterDate, value, "FilterDate");
                // DateString is rewritten every time the setter runs, whether or not SetProperty
                // saw a new value; "ddd" yields the current culture's abbreviated weekday name for
                // the chosen day.
                this.DateString = value.ToString("ddd");
            }
        }
        /// <summary>
        /// Starts empty and is filled by the FilterDate setter, which the constructor calls before
        /// any binding reads it.
        /// </summary>
        private string _DateString = "";
        public string DateString
        {
            get { return this._DateString; }
            set
            {
                base.SetProperty(ref this._DateString, value, "DateString");
            }
        }
        /// <summary>
        /// 乘車時間
        /// </summary>
        private TimeSpan _FilterTime;
        /// <summary>
        /// 乘車時間
        /// </summary>
        public TimeSpan FilterTime
        {
            get { return this._FilterTime; }
            set
            {
                base.SetProperty(ref this._FilterTime, value, "FilterTime");
                // The colon is escaped because TimeSpan custom formats require literal characters
                // to be escaped; hh is the hours component, so 9 h 5 min becomes "09:05 ~".
                this.TimeString = value.ToString("hh\\:mm") + " ~";
            }
        }
        /// <summary>
        /// Derived display text for FilterTime, kept in step only by the FilterTime setter.
        /// </summary>
        private string _TimeString = "";
        public string TimeString
        {
            get { return this._TimeString; }
            set
            {
                base.SetProperty(ref this._TimeString, value, "TimeString");
            }
        }
        /// <summary>
        /// 客運類型ID
        /// </summary>
        public string TypeID { get; set; } = "";
        /// <summary>
        /// 客運業者
        /// </summary>
        private string _BusComps = "所有業者";
        /// <summary>
        /// 客運業者
        /// </summary>
        public string BusComps
        {
            // Label for the operator filter; set to the all-operators text, to the default
            // company's name in AppearingCommand, or to the old ticket's BusName in OnNavigatedTo.
            get { return this._BusComps; }
            set
            {
                base.SetProperty(ref this._BusComps, value, "BusComps");
            }
        }
        /// <summary>
        /// Wi-Fi選項
        /// </summary>
        private bool _FilterWIFI = false;
        /// <summary>
        /// Wi-Fi選項
        /// </summary>
        public bool FilterWIFI
        {
            // When true, SendSearchCommand adds "WIFI" to the condition's serviceIds; the USB and
            // WC flags below work the same way.
            get { return this._FilterWIFI; }
            set
            {
                base.SetProperty(ref this._FilterWIFI, value, "FilterWIFI");
            }
        }
        /// <summary>
        /// USB選項
        /// </summary>
        private bool _FilterUSB = false;
        /// <summary>
        /// USB選項
        /// </summary>
        public bool FilterUSB
        {
            get { return this._FilterUSB; }
            set
            {
                base.SetProperty(ref this._FilterUSB, value, "FilterUSB");
            }
        }
        /// <summary>
        /// WC選項
        /// </summary>
        private bool _FilterWC = false;
        /// <summary>
        /// WC選項
        /// </summary>
        public bool FilterWC
        {
            get { return this._FilterWC; }
            set
            {
                base.SetProperty(ref this._FilterWC, value, "FilterWC");
            }
        }
        /// <summary>
        /// 注意事項
        /// </summary>
        private FormattedString _Message = new FormattedString()
        {
            Spans =
                {
                    new Span() { Text = "換票注意事項:\n", TextColor = Color.Red },
                    new Span() { Text = "換票僅限相同業者票證互換。\n", TextColor = Color.Red },
                    new Span() { Text = "每張車票有第1次免費換票。\n", TextColor = Color.Red },
                    new Span() { Text = "第2(含)次換票每張收取10元手續費。\n", TextColor = Color.Black },
                    new Span() { Text = "換票流程:\n", TextColor = Color.Black },
                    new Span() { Text = "1.請將票證叫出並按下換票鍵。\n", TextColor = Color.Black },
                    new Span() { Text = "2.請依據流程新購1張車票。\n", TextColor = Color.Red },
                    new Span() { Text = "3.換票不保證成功，須看新票劵是否購買成功。\n", TextColor = Color.Black },
                    new Span() { Text = "4.第2步驟完成後，系統會自動將原票劵退票並全額退費。\n", TextColor = Color.Red },
                    new Span() { Text = "5.換票須於票面時間1小時前完成。\n", TextColor = Color.Red },
                    new Span() { Text = "6.換票失敗，原票證會鎖定12分鐘，需解鎖後再重新執行換票流程。\n", TextColor = Color.Black },
                    new Span() { Text = "7.換票失敗後如欲退票需於票面時間30分鐘前完成。", TextColor = Color.Black },
                }
        };

        /// <summary>
        /// 注意事項
        /// </summary>
        public FormattedString Message { get { return this._Message; } set { base.SetProperty(ref this._Message, value); } }

        /// <summary>
        /// Read once by AppearingCommand to preselect a single company, then reset to empty so
        /// later appearances select every company.
        /// </summary>
        public string DefaultCompID { get; set; }
        /// <summary>
        /// 起點
        /// </summary>
        private StationSelection _BeginStationData = new StationSelection()
        {
            AreaPrefix = "",
            ViewArea = new FormattedString() { Spans = { new Span() { Text = "臺北市", TextColor = Color.Silver } } },
            ViewStation = new FormattedString() { Spans = { new Span() { Text = "臺北轉運站", TextColor = Color.Silver, FontSize = DataCentre.Instance.BasicFont * 20 } } },
        };
        /// <summary>
        /// 起點
        /// </summary>
        public StationSelection BeginStationData
        {
            // Starts with silver placeholder spans for area and station while AreaName and
            // StationName are empty, so StartPoint is just "&" until a choice is made.
            get { return this._BeginStationData; }
            set
            {
                base.SetProperty(ref this._BeginStationData, value, "BeginStationData");
            }
        }
        /// <summary>
        /// 終點
        /// </summary>
        private StationSelection _EndStationData = new StationSelection()
        {
            AreaPrefix = "",
            ViewArea = new FormattedString() { Spans = { new Span() { Text = "高雄市", TextColor = Color.Silver } } },
            ViewStation = new FormattedString() { Spans = { new Span() { Text = "高雄站", TextColor = Color.Silver, FontSize = DataCentre.Instance.BasicFont * 20 } } }
        };
        /// <summary>
        /// 終點
        /// </summary>
        public StationSelection EndStationData
        {
            // Same shape as BeginStationData; its AreaName and StationName form Destnation as
            // "area&station".
            get { return this._EndStationData; }
            set
            {
                base.SetProperty(ref this._EndStationData, value, "EndStationData");
            }
        }
        /// <summary>
        /// 出發站點
        /// </summary>
        public string StartPoint { get { return this.BeginStationData.AreaName + "&" + this.BeginStationData.StationName; } }
        /// <summary>
        /// 目的站點
        /// </summary>
        public string Destnation { get { return this.EndStationData.AreaName + "&" + this.EndStationData.StationName; } }
        /// <summary>
        /// 客運業者列表
        /// </summary>
        private ObservableCollection<BusCompany_FilterCellViewData> _BusProviderList = new ObservableCollection<BusCompany_FilterCellViewData>();
        /// <summary>
        /// 客運業者列表
        /// </summary>
        public ObservableCollection<BusCompany_FilterCellViewData> BusProviderList
        {
            // Rows of up to three company cells built by GetFilterCellViewData; the whole
            // collection is replaced on each appearance instead of being edited in place.
            set
            {
                base.SetProperty(ref this._BusProviderList, value);
            }
            get
            {
                return this._BusProviderList;
            }
        }
        /// <summary>
        /// 篩選選項-全選
        /// </summary>
        private bool _FilterSelectAll;
        /// <summary>
        /// 篩選選項-全選
        /// </summary>
        public bool FilterSelectAll
        {
            // Set to true by AppearingCommand after every rebuild of BusProviderList, in both the
            // default-company and all-companies branches.
            get
            {
                return this._FilterSelectAll;
            }
            set
            {
                base.SetProperty(ref this._FilterSelectAll, value, "FilterSelectAll");
            }
        }
        /// <summary>
        /// 篩選選項-價錢
        /// </summary>
        private bool _FilterByPrice;
        /// <summary>
        /// 篩選選項-價錢
        /// </summary>
        public bool FilterByPrice
        {
            // Kept opposite to FilterByTime by OnPropertyChanged; passed to Page_2_2_2 as a
            // navigation parameter and not written into the search condition.
            get
            {
                return this._FilterByPrice;
            }
            set
            {
                base.SetProperty(ref this._FilterByPrice, value, "FilterByPrice");
            }
        }
        /// <summary>
        /// Defaults to true while _FilterByPrice defaults to false, so the pair starts out
        /// consistent with the rule OnPropertyChanged enforces.
        /// </summary>
        private bool _FilterByTime = true;
        /// <summary>
        /// 篩選選項-時間
        /// </summary>
        public bool FilterByTime
        {
            get
            {
                return this._FilterByTime;
            }
            set
            {
                base.SetProperty(ref this._FilterByTime, value, "FilterByTime");
            }
        }
        /// <summary>
        /// 湊滿為止
        /// </summary>
        private bool _IsFilterSeat;
        /// <summary>
        /// 湊滿為止
        /// </summary>
        public bool IsFilterSeat
        {
            // Toggled only through CheckBoxCommand and handed to Page_2_2_2 as the "IsFilterSeat"
            // parameter.
            get
            {
                return this._IsFilterSeat;
            }
            set
            {
                base.SetProperty(ref this._IsFilterSeat, value, "IsFilterSeat");
            }
        }
        /// <summary>
        /// 換票
        /// </summary>
        private Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData _OldTicketData;
        /// <summary>
        /// 換票
        /// </summary>
        public Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData OldTicketData
        {
            // Set in OnNavigatedTo from the "OldTicketData" parameter; its CompID becomes the only
            // company id in the search condition.
            get
            {
                return this._OldTicketData;
            }
            set
            {
                base.SetProperty(ref this._OldTicketData, value, "OldTicketData");
            }
        }
        /// <summary>
        /// 業者站點
        /// </summary>
        public ITB_O_0313R CompBusStations { get; set; }

        /// <summary>
        /// 條件建構者
        /// </summary>
        /// <param name="navigationService"></param>
        /// <param name="pageDialogService"></param>
        public Page_2_2_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base()
        {
            // All commands are built here as lambdas that capture this view model, so they read
            // and write its live properties when executed.
            this.Title = "搜尋";

            // Date and time both come from now plus ten minutes; at 23:55 that is 00:05 the next
            // day, so FilterDate becomes tomorrow and FilterTime 00:05.
            this.FilterDate = DateTime.Now.AddMinutes(10).Date;
            this.FilterTime = DateTime.Now.AddMinutes(10).TimeOfDay;

            // Kept on the base view model so the navigation commands below can use it.
            this.NavigationService = navigationService;
            this.PageDialogService = pageDialogService;

            // Runs each time the page appears: loads the company list, then rebuilds the operator
            // grid from companies whose type_id contains TypeID, three per row.
            this.AppearingCommand = new DelegateCommand<object>(async (obj) =>
            {
                var busList = await DataCentre.Instance.BusCompanyList();

                // A half-second pause after the company list arrives; the grid and labels are
                // assigned only after it.
                await Task.Delay(500);

                // With no default company, every listed company is marked selected and the label
                // shows the all-operators text.
                if (string.IsNullOrEmpty(this.DefaultCompID))
                {
                    this.BusProviderList = this.GetFilterCellViewData(busList.list.Where(f => f.type_id.Contains(this.TypeID)).Select(s => new BusCompany_FilterCellData() { id = s.id, logo = s.logo, name = s.name, IsSelect = true }).ToList());
                    this.BusComps = "所有業者";
                }
                else
                {
                    // Only the company whose id equals DefaultCompID starts selected; the rest are
                    // listed but unselected.
                    this.BusProviderList = this.GetFilterCellViewData(busList.list.Where(f => f.type_id.Contains(this.TypeID)).Select(s => new BusCompany_FilterCellData() { id = s.id, logo = s.logo, name = s.name, IsSelect = s.id == this.DefaultCompID }).ToList());
                    // The label is looked up in the full company list, not only in the companies
                    // filtered by TypeID.
                    this.BusComps = busList.list.Where(f => f.id == this.DefaultCompID).FirstOrDefault().name;
                    // Clearing the id makes the next appearance take the all-selected branch.
                    this.DefaultCompID = "";
                }

                this.FilterSelectAll = true;
            });

            // Opens Page_2_0_1 with the current TypeID; when that page navigates back,
            // OnNavigatedTo reads StartingPointData and DestinationData from the back-navigation
            // parameters.
            this.MapNavigationCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                    // IsNavigationBusy blocks a second tap from starting another navigation while
                    // one is in progress.
                    if (!this.IsNavigationBusy)
                    {
                        this.IsNavigationBusy = true;
                        // The returned task is not awaited, so the catch below only sees
                        // exceptions thrown before NavigateAsync hands back its task.
                        NavigationService.NavigateAsync("Page_2_0_1", new NavigationParameters() { { "TypeID", this.TypeID } });
                    }
                }
                catch (Exception ex)
                {
                }
            });

            // Validates the two ends, builds the search condition from the form and navigates to
            // the results page with the condition and the ordering flags.
            this.SendSearchCommand = new DelegateCommand<object>(async (obj) =>
            {
                try
                {
                    // StartPoint and Destnation are "area&station", so removing "&" leaves an
                    // empty string only when both parts are empty; an area with no station, "X&",
                    // passes as "X".
                    if (string.IsNullOrEmpty(this.StartPoint.Replace("&", "")) || string.IsNullOrEmpty(this.Destnation.Replace("&", "")))
                    {
                        // The toast goes through the platform IDevice service from
                        // DependencyService, and the command returns without navigating.
                        DependencyService.Get<IDevice>().ToastMessage("請輸入出發地與目的地", true);
                        return;
                    }
                    if (!this.IsNavigationBusy)
                    {
                        //附加設備
                        List<string> serviceIDs = new List<string>();
                        // Services are added in the fixed order WIFI, USB, WC; ticking Wi-Fi and
                        // WC gives ["WIFI","WC"], and ticking nothing gives an empty list.
                        if (this.FilterWIFI) serviceIDs.Add("WIFI");
                        if (this.FilterUSB) serviceIDs.Add("USB");
                        if (this.FilterWC) serviceIDs.Add("WC");

                        // compIds holds only the old ticket's company, so OldTicketData must
                        // already be set; otherwise reading CompID throws inside the try and the
                        // search is dropped. sort is always "P", while the price/time choice
                        // travels separately. timeDT takes the day from FilterDate and only hours
                        // and minutes from FilterTime, so 14:35:27 becomes 14:35:00.
                        ITB_O_0303_ViewData conditon = new ITB_O_0303_ViewData()
                        {
                            begStnName = this.StartPoint,
                            endStnName = this.Destnation,
                            compIds = new List<string>() { this.OldTicketData.CompID },
                            serviceIds = serviceIDs,
                            sort = "P",
                            timeDT = new DateTime(this.FilterDate.Year, this.FilterDate.Month, this.FilterDate.Day, this.FilterTime.Hours, this.FilterTime.Minutes, 0)
                        };
                        // The same condition object is also kept on the DataCentre singleton, in
                        // addition to being passed as a navigation parameter.
                        DataCentre.Instance.TicketSearchCondition = conditon;

                        // Parameter keys are matched by string, so the names here, including
                        // "Conditon", are used exactly as written.
                        var _conData = new NavigationParameters()
                        {
                            { "Conditon",conditon },
                            { "FilterByPrice", this.FilterByPrice },
                            { "FilterByTime", this.FilterByTime },
                            { "IsFilterSeat",this.IsFilterSeat },
                            { "OldTicketData" , OldTicketData },
                            {"TypeID",this.TypeID}
                        };

                        // The busy flag is set just before the awaited navigation, after
                        // validation has passed.
                        this.IsNavigationBusy = true;
                        await NavigationService.NavigateAsync("Page_2_2_2", _conData);
                    }
                }
                catch (Exception ex)
                {
                }
            });

            // The string argument selects a step for the origin: "0" lists areas, "1" lists
            // stations of the chosen area, "2" clears the origin; any other value does nothing.
            this.SetFromCommand = new DelegateCommand<string>(async (type) =>
            {
                try
                {
                    // Step "0": when a destination is set it is passed as the third argument to
                    // Request0302; the returned begList is cut down to entries also in
                    // CompBusStations.begList and grouped by ParseStationAreaList into an
                    // area-to-stations dictionary.
                    if (type == "0")
                    {
                        //起點-地區列表
                        if (string.IsNullOrEmpty(this.Destnation.Replace("&", "")))
                        {
                            this.ShowLoading();
                            var runData = await ApiCentre.Instance.Request0302(this.TypeID, "", "");
                            // Loading is hidden as soon as the request returns; if the request
                            // throws, the catch at the end hides it instead.
                            this.HideLoading();
                            // CompBusStations is set only by OnNavigatedTo when an old ticket
                            // arrives; if it is still null, this filter throws and the catch shows
                            // the failure toast.
                            this.BeginStationData.StationDataList = DataCentre.Instance.ParseStationAreaList(runData.begList.Where(f => this.CompBusStations.begList.Contains(f)).ToList());
                        }
                        else
                        {
                            this.ShowLoading();
                            var runData = await ApiCentre.Instance.Request0302(this.TypeID, "", this.Destnation);
                            this.HideLoading();
                            this.BeginStationData.StationDataList = DataCentre.Instance.ParseStationAreaList(runData.begList.Where(f => this.CompBusStations.begList.Contains(f)).ToList());
                        }
                        // An empty dictionary means no area survived the company filter, so a
                        // toast is shown instead of an empty sheet.
                        if (this.BeginStationData.StationDataList.Any())
                        {
                            // One action-sheet option per area key; cancelling the sheet leaves
                            // the current origin untouched.
                            ActionSheetConfig uic = new ActionSheetConfig()
                            {
                                Options = this.BeginStationData.StationDataList.Keys.Select(s =>
                                {
                                    return new ActionSheetOption(s, new Action(() =>
                                    {
                                        // Setting AreaName makes StationSelection rebuild
                                        // ViewArea, and clearing StationName rebuilds ViewStation,
                                        // so the old station is never shown under a new area.
                                        this.BeginStationData.AreaName = s;
                                        this.BeginStationData.StationName = string.Empty;

                                        // Chains straight into step "1" so the station sheet opens
                                        // right after an area is picked; step "1" contains no
                                        // await, so it runs to completion inside this call.
                                        this.SetFromCommand.Execute("1");
                                    }));
                                }).ToList(),
                                Cancel = new ActionSheetOption("取消")
                            };
                            UserDialogs.Instance.ActionSheet(uic);
                        }
                        else
                        {
                            DataCentre.Instance.ToastMessage("查無出發點車站", false);
                        }
                    }
                    else if (type == "1")
                    {
                        //起點-車站列表
                        if (!string.IsNullOrEmpty(this.BeginStationData.AreaName) && this.BeginStationData.StationDataList.ContainsKey(this.BeginStationData.AreaName))
                        {
                            // Step "1" shows a sheet only when an area is chosen and present in
                            // StationDataList; otherwise it silently does nothing, so step "0" or
                            // the preload in OnNavigatedTo must have filled the list first.
                            ActionSheetConfig uic = new ActionSheetConfig()
                            {
                                Options = this.BeginStationData.StationDataList[this.BeginStationData.AreaName].Select(s =>
                                {
                                    return new ActionSheetOption(s, new Action(() =>
                                    {
                                        // Picking a station changes only StationName; the area
                                        // stays as chosen.
                                        this.BeginStationData.StationName = s;
                                    }));
                                }).ToList(),
                                Cancel = new ActionSheetOption("取消")
                            };
                            UserDialogs.Instance.ActionSheet(uic);
                        }
                    }
                    else if (type == "2")
                    {
                        // Step "2" empties both names, so StartPoint becomes "&" and
                        // SendSearchCommand rejects the search until a new origin is picked.
                        this.BeginStationData.AreaName = string.Empty;
                        this.BeginStationData.StationName = string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in a step may leave the loading indicator from ShowLoading on
                    // screen, so it is hidden before the generic failure toast.
                    this.HideLoading();
                    DataCentre.Instance.ToastMessage("查詢失敗，請稍後再試", false);
                }
            });

            // Mirror of SetFromCommand for the destination: it uses endList and
            // CompBusStations.endList, and when an origin is set it passes StartPoint as
            // Request0302's second argument.
            this.SetToCommand = new DelegateCommand<string>(async (type) =>
            {
                try
                {
                    if (type == "0")
                    {
                        //終點-地區列表
                        if (string.IsNullOrEmpty(this.StartPoint.Replace("&", "")))
                        {
                            this.ShowLoading();
                            var runData = await ApiCentre.Instance.Request0302(this.TypeID, "", "");
                            this.HideLoading();
                            this.EndStationData.StationDataList = DataCentre.Instance.ParseStationAreaList(runData.endList.Where(f => this.CompBusStations.endList.Contains(f)).ToList());
                        }
                        else
                        {
                            this.ShowLoading();
                            // StartPoint is sent in its "area&station" form, for example "A&B".
                            var runData = await ApiCentre.Instance.Request0302(this.TypeID, this.StartPoint, "");
                            this.HideLoading();
                            this.EndStationData.StationDataList = DataCentre.Instance.ParseStationAreaList(runData.endList.Where(f => this.CompBusStations.endList.Contains(f)).ToList());
                        }
                        // No destination area left after the company filter shows its own toast
                        // instead of the sheet.
                        if (this.EndStationData.StationDataList.Any())
                        {
                            ActionSheetConfig uic = new ActionSheetConfig()
                            {
                                Options = this.EndStationData.StationDataList.Keys.Select(s =>
                                {
                                    return new ActionSheetOption(s, new Action(() =>
                                    {
                                        // Same as the origin sheet: a new area clears the station
                                        // before the chained station sheet opens.
                                        this.EndStationData.AreaName = s;
                                        this.EndStationData.StationName = string.Empty;

                                        // Runs step "1" of this command so the station sheet
                                        // follows the area choice at once.
                                        this.SetToCommand.Execute("1");
                                    }));
                                }).ToList(),
                                Cancel = new ActionSheetOption("取消")
                            };
                            UserDialogs.Instance.ActionSheet(uic);
                        }
                        else
                        {
                            DataCentre.Instance.ToastMessage("查無目的地車站", false);
                        }
                    }
                    else if (type == "1")
                    {
                        //終點-車站列表
                        if (!string.IsNullOrEmpty(this.EndStationData.AreaName) && this.EndStationData.StationDataList.ContainsKey(this.EndStationData.AreaName))
                        {
                            // Needs a chosen area that is a key of EndStationData.StationDataList;
                            // otherwise nothing is shown.
                            ActionSheetConfig uic = new ActionSheetConfig()
                            {
                                Options = this.EndStationData.StationDataList[this.EndStationData.AreaName].Select(s =>
                                {
                                    return new ActionSheetOption(s, new Action(() =>
                                    {
                                        this.EndStationData.StationName = s;
                                    }));
                                }).ToList(),
                                Cancel = new ActionSheetOption("取消")
                            };
                            UserDialogs.Instance.ActionSheet(uic);
                        }
                    }
                    else if (type == "2")
                    {
                        // Clearing both names makes Destnation "&", which fails the check in
                        // SendSearchCommand.
                        this.EndStationData.AreaName = string.Empty;
                        this.EndStationData.StationName = string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    // Hides any loading indicator left open by step "0" before telling the user
                    // the query failed.
                    this.HideLoading();
                    DataCentre.Instance.ToastMessage("查詢失敗，請稍後再試", false);
                }
            });
            // Shows a date picker limited to today through 60 days ahead; only confirming updates
            // FilterDate, whose setter also refreshes DateString.
            this.SetDateCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                    DatePromptConfig dpConfig = new DatePromptConfig()
                    {
                        OkText = "確認",
                        CancelText = "取消",
                        IsCancellable = true,
                        MinimumDate = DateTime.Today,
                        MaximumDate = DateTime.Today.AddDays(60),
                        Title = "乘車日期",
                        OnAction = (result) =>
                        {
                            if (result.Ok)
                            {
                                this.FilterDate = result.SelectedDate;
                            }
                        }
                    };
                    UserDialogs.Instance.DatePrompt(dpConfig);
                }
                catch (Exception ex)
                {
                }
            });
            // Shows a 24-hour time picker in 5-minute steps; its initial value is always now plus
            // ten minutes rather than the current FilterTime.
            this.SetTimeCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                    TimePromptConfig dpConfig = new TimePromptConfig();
                    // The minimum applies only when the ride date is today; at 14:37:50
                    // TotalMinutes is about 877.8, and the int cast truncates it to 877, meaning
                    // 14:37.
                    if (this.FilterDate.Date == DateTime.Today.Date)
                    {
                        dpConfig.MinimumMinutesTimeOfDay = (int)DateTime.Now.TimeOfDay.TotalMinutes;
                    }
                    dpConfig.SelectedTime = DateTime.Now.AddMinutes(10).TimeOfDay;
                    dpConfig.OkText = "確認";
                    dpConfig.CancelText = "取消";
                    dpConfig.IsCancellable = true;
                    dpConfig.MinuteInterval = 5;
                    dpConfig.Use24HourClock = true;
                    dpConfig.Title = "乘車時間";
                    dpConfig.OnAction = (result) =>
                    {
                        if (result.Ok)
                        {
                            // Only a confirmed choice is stored; the FilterTime setter rebuilds
                            // TimeString.
                            this.FilterTime = result.SelectedTime;
                        }
                    };
                    UserDialogs.Instance.TimePrompt(dpConfig);
                }
                catch (Exception ex)
                {
                }
            });
            // Swaps only the area and station names; each side keeps its own StationDataList,
            // which still describes the side it was loaded for.
            this.SwapCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                    // The origin values go into locals first because the next two assignments
                    // overwrite them; each assignment also fires StationSelection's display
                    // rebuild.
                    var oldCity = this.BeginStationData.AreaName;
                    var oldStation = this.BeginStationData.StationName;
                    this.BeginStationData.AreaName = this.EndStationData.AreaName;
                    this.BeginStationData.StationName = this.EndStationData.StationName;
                    this.EndStationData.AreaName = oldCity;
                    this.EndStationData.StationName = oldStation;
                }
                catch (Exception ex)
                {
                }
            });

            // Flips the flag named by the command parameter; any other name is ignored.
            this.CheckBoxCommand = new DelegateCommand<string>((obj) =>
            {
                try
                {
                    switch (obj)
                    {
                        case "FilterByPrice":
                            // Flipping either ordering flag sets the other to the opposite value
                            // through OnPropertyChanged, so tapping the selected option moves the
                            // selection to the other one instead of clearing both.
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
        /// <param name="propertyName"></param>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The base raises the notification first, then FilterByPrice and FilterByTime are kept
            // opposite. Setting price true sets time false; that change sets price to !false,
            // which is already true. The chain ends only if SetProperty raises nothing for an
            // unchanged value.
            base.OnPropertyChanged(propertyName);
            try
            {
                if (propertyName == "FilterByPrice")
                {
                    this.FilterByTime = !this.FilterByPrice;
                }
                else if (propertyName == "FilterByTime")
                {
                    this.FilterByPrice = !this.FilterByTime;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 展開業者篩選列資料
        /// </summary>
        /// <param name="dataList"></param>
        private ObservableCollection<BusCompany_FilterCellData> GetFilterCellData(List<BusCompany_FilterCellViewData> dataList)
        {
            // Flattens three-cell rows back into one list, reading Data_0, Data_1, Data_2 in order
            // and skipping null cells; it is the reverse of GetFilterCellViewData.
            ObservableCollection<BusCompany_FilterCellData> arr = new ObservableCollection<BusCompany_FilterCellData>();
            try
            {
                foreach (var item in dataList)
                {
                    if (item.Data_0 != null)
                    {
                        arr.Add(item.Data_0);
                    }
                    if (item.Data_1 != null)
                    {
                        arr.Add(item.Data_1);
                    }
                    if (item.Data_2 != null)
                    {
                        arr.Add(item.Data_2);
                    }
                }
            }
            catch (Exception _e)
            {
                // On any exception the partly filled result is discarded and an empty collection
                // is returned.
                arr = new ObservableCollection<BusCompany_FilterCellData>();
            }
            return arr;
        }
        /// <summary>
        /// 將業者資料每三筆組成一列
        /// </summary>
        /// <param name="dataList"></param>
        private ObservableCollection<BusCompany_FilterCellViewData> GetFilterCellViewData(List<BusCompany_FilterCellData> dataList)
        {
            // Packs companies into rows of three in input order: seven companies give rows
            // [1,2,3], [4,5,6] and [7,null,null]; an empty list gives no rows.
            ObservableCollection<BusCompany_FilterCellViewData> arr = new ObservableCollection<BusCompany_FilterCellViewData>();
            try
            {
                foreach (var item in dataList)
                {
                    // A new row starts when there are no rows yet or the last row's third cell is
                    // filled; the Any() check short-circuits, so LastOrDefault is never null when
                    // its Data_2 is read.
                    if (!arr.Any() || arr.LastOrDefault().Data_2 != null)
                    {
                        var _item = new BusCompany_FilterCellViewData()
                        {
                            Data_0 = item
                        };
                        arr.Add(_item);
                    }
                    else if (arr.LastOrDefault().Data_1 == null)
                    {
                        arr.LastOrDefault().Data_1 = item;
                    }
                    else if (arr.LastOrDefault().Data_2 == null)
                    {
                        arr.LastOrDefault().Data_2 = item;
                    }
                }
            }
            catch(Exception _e)
            {
                // A null input makes the foreach throw, and an empty collection is returned
                // instead of an exception.
                arr = new ObservableCollection<BusCompany_FilterCellViewData>();
            }
            return arr;
        }
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <param name="parameters"></param>
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Adds nothing to the base behaviour when leaving this page.
            base.OnNavigatedFrom(parameters);
        }
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <param name="parameters"></param>
        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            // async void, so the whole body runs inside the try; an exception escaping it could
            // not be observed by the caller. TypeID is taken first because the later branches
            // depend on it.
            base.OnNavigatedTo(parameters);
            try
            {
                if (parameters.ContainsKey("TypeID"))
                {
                    string val = parameters["TypeID"] as string;
                    if (val != null)
                    {
                        this.TypeID = val;
                    }
                }

                // Back navigation means a return from the map page with chosen points; any other
                // mode is treated as a fresh arrival that may carry an old ticket.
                var urlParams = parameters.GetNavigationMode();
                if (urlParams == NavigationMode.Back)
                {
                    // PositionName is split by ParseStationArea into key/value pairs; the first
                    // pair's key becomes the area and its value the station, and text that yields
                    // no pair leaves the origin unchanged.
                    if (parameters.ContainsKey("StartingPointData"))
                    {
                        PotitionData val = parameters["StartingPointData"] as PotitionData;
                        if (val != null)
                        {
                            string searchText = val.PositionName;
                            if (DataCentre.Instance.ParseStationArea(searchText).Any())
                            {
                                this.BeginStationData.AreaName = DataCentre.Instance.ParseStationArea(searchText).FirstOrDefault().Key;
                                this.BeginStationData.StationName = DataCentre.Instance.ParseStationArea(searchText).FirstOrDefault().Value;
                            }
                        }
                    }
                    // Same handling as the origin, applied to the destination.
                    if (parameters.ContainsKey("DestinationData"))
                    {
                        PotitionData val = parameters["DestinationData"] as PotitionData;
                        if (val != null)
                        {
                            string searchText = val.PositionName;
                            if (DataCentre.Instance.ParseStationArea(searchText).Any())
                            {
                                this.EndStationData.AreaName = DataCentre.Instance.ParseStationArea(searchText).FirstOrDefault().Key;
                                this.EndStationData.StationName = DataCentre.Instance.ParseStationArea(searchText).FirstOrDefault().Value;
                            }
                        }
                    }
                }
                else
                {
                    // Fresh arrival with an old ticket: store it, show its company name, load that
                    // company's stations, pre-fill both ends, preload both station lists, then
                    // call RemovePage.
                    if (parameters.ContainsKey("OldTicketData"))
                    {
                        Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData data = parameters["OldTicketData"] as Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData;
                        if (data != null)
                        {
                            this.ShowLoading();
                            this.OldTicketData = data;
                            this.BusComps = data.BusName;
                            // Request0313 runs with the TypeID from the parameters; only
                            // afterwards is TypeID replaced by the ticket's own TypeID, which the
                            // Request0302 calls below then use.
                            var stations = await ApiCentre.Instance.Request0313(new ITB_O_0313() { compId = data.CompID, typeId = this.TypeID });
                            // Stored before any Request0302 filtering, which needs CompBusStations
                            // to intersect the station lists.
                            this.CompBusStations = stations;
                            this.TypeID = data.TypeID;

                            //起點
                            string searchText = data.BegArea + "&" + data.BegStation;
                            // The ticket's area and station are joined as "area&station", the same
                            // shape as StartPoint, so ParseStationArea can split them back into a
                            // pair.
                            if (DataCentre.Instance.ParseStationArea(searchText).Any())
                            {
                                this.BeginStationData.AreaName = DataCentre.Instance.ParseStationArea(searchText).FirstOrDefault().Key;
                                this.BeginStationData.StationName = DataCentre.Instance.ParseStationArea(searchText).FirstOrDefault().Value;
                            }

                            //終點
                            searchText = data.EndArea + "&" + data.EndStation;
                            // Same parsing for the destination; if nothing parses, EndStationData
                            // keeps its previous names.
                            if (DataCentre.Instance.ParseStationArea(searchText).Any())
                            {
                                this.EndStationData.AreaName = DataCentre.Instance.ParseStationArea(searchText).FirstOrDefault().Key;
                                this.EndStationData.StationName = DataCentre.Instance.ParseStationArea(searchText).FirstOrDefault().Value;
                            }

                            //業者站點
                            var runData = await ApiCentre.Instance.Request0302(this.TypeID, "", this.Destnation);
                            // Both lists are preloaded so the area keys exist and step "1" of
                            // SetFromCommand and SetToCommand can open directly; origins are
                            // queried with the destination and destinations with the origin, each
                            // kept only when it is in the company's station list.
                            this.BeginStationData.StationDataList = DataCentre.Instance.ParseStationAreaList(runData.begList.Where(f => this.CompBusStations.begList.Contains(f)).ToList());
                            //業者站點
                            var runData2 = await ApiCentre.Instance.Request0302(this.TypeID, this.StartPoint, "");
                            this.EndStationData.StationDataList = DataCentre.Instance.ParseStationAreaList(runData2.endList.Where(f => this.CompBusStations.endList.Contains(f)).ToList());

                            this.HideLoading();
                            // Reached only when every request above succeeded; on any failure the
                            // catch runs instead and RemovePage is not called.
                            this.RemovePage("Page_6_1_3");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed request inside the old-ticket branch leaves the loading indicator from
                // ShowLoading open, so it is hidden here before the failure toast.
                this.HideLoading();
                DataCentre.Instance.ToastMessage("查詢失敗，請稍後再試", false);
            }
        }
        /// <summary>
        /// 起迄站點
        /// </summary>
        public class StationSelection : BaseBindableClass
        {
            /// <summary>
            /// 地區呈現
            /// </summary>
            private FormattedString _ViewArea = "";
            /// <summary>
            /// 地區呈現
            /// </summary>
            public FormattedString ViewArea
            {
                // ViewArea is the text shown for the area; OnPropertyChanged replaces it whenever
                // AreaName changes, so callers set AreaName rather than ViewArea.
                get { return this._ViewArea; }
                set
                {
                    base.SetProperty(ref this._ViewArea, value);
                }
            }
            /// <summary>
            /// 車站呈現
            /// </summary>
            private FormattedString _ViewStation = "";
            /// <summary>
            /// 車站呈現
            /// </summary>
            public FormattedString ViewStation
            {
                // Replaced on every StationName change, with font size shrinking for long names.
                get { return this._ViewStation; }
                set
                {
                    base.SetProperty(ref this._ViewStation, value);
                }
            }
            /// <summary>
            /// 地區
            /// </summary>
            public string AreaPrefix { get; set; } = "";
            /// <summary>
            /// 地區
            /// </summary>
            private string _AreaName = "";
            /// <summary>
            /// 地區
            /// </summary>
            public string AreaName
            {
                // Joined with StationName as "area&station" by StartPoint and Destnation; it is
                // also the key looked up in StationDataList.
                get { return this._AreaName; }
                set
                {
                    base.SetProperty(ref this._AreaName, value);
                }
            }
            /// <summary>
            /// 車站
            /// </summary>
            private string _StationName = "";
            /// <summary>
            /// 車站
            /// </summary>
            public string StationName
            {
                // Changing it triggers the ViewStation rebuild; an empty value shows the
                // AreaDefault placeholder in silver.
                get { return this._StationName; }
                set
                {
                    base.SetProperty(ref this._StationName, value);
                }
            }
            /// <summary>
            /// 選擇預設值-地區
            /// </summary>
            private string _AreaDefault = "";
            /// <summary>
            /// 選擇預設值-地區
            /// </summary>
            public string AreaDefault
            {
                // Placeholder text shown in silver when AreaName or StationName is empty; it
                // starts empty.
                get { return this._AreaDefault; }
                set
                {
                    base.SetProperty(ref this._AreaDefault, value);
                }
            }
            /// <summary>
            /// 選擇預設值-車站
            /// </summary>
            private string _StationDefault = "";
            /// <summary>
            /// 選擇預設值-車站
            /// </summary>
            public string StationDefault
            {
                get { return this._StationDefault; }
                set
                {
                    base.SetProperty(ref this._StationDefault, value);
                }
            }
            /// <summary>
            /// 地區清單
            /// </summary>
            public Dictionary<string, List<string>> StationDataList = new Dictionary<string, List<string>>();

            /// <summary>
            /// 屬性被改變
            /// </summary>
            /// <param name="args"></param>
            protected override void OnPropertyChanged(PropertyChangedEventArgs args)
            {
                // Runs the base notification first, then rebuilds the display spans for the name
                // that changed; the ViewArea and ViewStation changes this causes match none of the
                // branches, so nothing recurses.
                base.OnPropertyChanged(args);
                try
                {
                    if (args.PropertyName == "AreaName")
                    {
                        // A non-empty area is shown in black; an empty one falls back to
                        // AreaDefault in silver.
                        this.ViewArea = !string.IsNullOrEmpty(this.AreaName) ? new FormattedString() { Spans = { new Span() { Text = this.AreaName, TextColor = Color.Black } } } : new FormattedString() { Spans = { new Span() { Text = this.AreaDefault, TextColor = Color.Silver } } };
                    }
                    else if (args.PropertyName == "StationName")
                    {
                        // Names of up to 5 characters get BasicFont*20; longer names shrink in
                        // proportion, so a 10-character name gets BasicFont*20*5/10, half size,
                        // keeping the text about as wide as five characters. An empty name has
                        // length 0, so the placeholder gets the full size.
                        this.ViewStation = !string.IsNullOrEmpty(this.StationName) ? new FormattedString() { Spans = { new Span() { Text = this.StationName, TextColor = Color.Black , FontSize= this.StationName.Length <= 5?DataCentre.Instance.BasicFont * 20:DataCentre.Instance.BasicFont*20*5/this.StationName.Length } } } : new FormattedString() { Spans = { new Span() { Text = this.AreaDefault, TextColor = Color.Silver, FontSize = this.StationName.Length <= 5 ? DataCentre.Instance.BasicFont * 20 : DataCentre.Instance.BasicFont * 20 * 5 / this.StationName.Length } } };
                    }
                    else if (args.PropertyName == "DefaultArea")
                    {
                        // Same area rebuild as above, for a change reported under the name
                        // "DefaultArea".
                        this.ViewArea = !string.IsNullOrEmpty(this.AreaName) ? new FormattedString() { Spans = { new Span() { Text = this.AreaName, TextColor = Color.Black } } } : new FormattedString() { Spans = { new Span() { Text = this.AreaDefault, TextColor = Color.Silver } } };
                    }
                    else if (args.PropertyName == "DefaultStation")
                    {
                        // Same station rebuild, including the length-based font size, for a change
                        // reported under the name "DefaultStation".
                        this.ViewStation = !string.IsNullOrEmpty(this.StationName) ? new FormattedString() { Spans = { new Span() { Text = this.StationName, TextColor = Color.Black, FontSize = this.StationName.Length <= 5 ? DataCentre.Instance.BasicFont * 20 : DataCentre.Instance.BasicFont * 20 * 5 / this.StationName.Length } } } : new FormattedString() { Spans = { new Span() { Text = this.AreaDefault, TextColor = Color.Silver, FontSize = this.StationName.Length <= 5 ? DataCentre.Instance.BasicFont * 20 : DataCentre.Instance.BasicFont * 20 * 5 / this.StationName.Length } } };
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }
    }
}
