#if false // namespaces this app does not have
using DLToolkit.Controls;
#endif
using FFImageLoading.Forms;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Logging;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using TorlaZa.Models;
using TorlaZa.Views;
using TorlaZa.Views.Controls;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace TorlaZa.ViewModels
{
    public class Page_2_2_2_ViewModel : Page_Base_ViewModel
    {
        #region --Command--
        public ICommand MapNavigationCommand { get; set; }
        public ICommand SelectCommand { get; set; }
        public ICommand FilterBusCheckedCommand { get; set; }
        public ICommand FilterSelectAllCommand { get; set; }
        public ICommand ChangeTimeCommand { get; set; }
        public ICommand SortCommand { get; set; }
        #endregion

        #region --Property--

        private ObservableCollection<Page_2_1_2_ViewModel.OrderDataModel> _TicketList = new ObservableCollection<Page_2_1_2_ViewModel.OrderDataModel>();
        public ObservableCollection<Page_2_1_2_ViewModel.OrderDataModel> TicketList
        {
            get { return _TicketList; }
            set { SetProperty(ref _TicketList, value); }
        }

        private string _LineNote = "起訖站說明";
        public string LineNote { get { return _LineNote; } set { SetProperty(ref _LineNote, value); } }

        private double _LineNoteFontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeMedium");
        public double LineNoteFontSize { get { return _LineNoteFontSize; } set { SetProperty(ref _LineNoteFontSize, value); } }

        private string _LineDate = DateTime.Today.ToString("yyyy/MM/dd ddd");
        public string LineDate
        {
            get { return _LineDate; }
            set { SetProperty(ref _LineDate, value); }
        }

        private string _LineTime = DateTime.Now.ToString("HH:mm ~");
        public string LineTime
        {
            get { return _LineTime; }
            set { SetProperty(ref _LineTime, value); }
        }

        private bool _TimeBackVisible = true;
        public bool TimeBackVisible { get { return _TimeBackVisible; } set { SetProperty(ref _TimeBackVisible, value); } }

        private bool _TimeNextVisible = true;
        public bool TimeNextVisible { get { return _TimeNextVisible; } set { SetProperty(ref _TimeNextVisible, value); } }

        public ITB_O_0303_ViewData Conditions { get; set; }

        public string TypeID { get; set; } = "";

        private ObservableCollection<BusCompany_FilterCellViewData> _BusProviderList = new ObservableCollection<BusCompany_FilterCellViewData>();
        public ObservableCollection<BusCompany_FilterCellViewData> BusProviderList { get { return _BusProviderList; } set { SetProperty(ref _BusProviderList, value); } }

        private bool _ShowFilter;
        public bool ShowFilter { get { return _ShowFilter; } set { SetProperty(ref _ShowFilter, value); } }

        private bool _FilterSelectAll;
        public bool FilterSelectAll { get { return _FilterSelectAll; } set { SetProperty(ref _FilterSelectAll, value); } }

        private bool _FilterByPrice = true;
        public bool FilterByPrice { get { return _FilterByPrice; } set { SetProperty(ref _FilterByPrice, value); } }

        private bool _FilterByTime;
        public bool FilterByTime { get { return _FilterByTime; } set { SetProperty(ref _FilterByTime, value); } }

        private bool _ReSearch;
        public bool ReSearch { get { return _ReSearch; } set { SetProperty(ref _ReSearch, value); } }

        public bool IsFilterSeat { get; set; }

        private Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData _OldTicketData;
        public Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData OldTicketData { get { return _OldTicketData; } set { SetProperty(ref _OldTicketData, value); } }

        #endregion

        public Page_2_2_2_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            Title = "選擇換票班次";
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            //--
            TicketList = new ObservableCollection<Page_2_1_2_ViewModel.OrderDataModel>() { 
                new Page_2_1_2_ViewModel.OrderDataModel(){ IsHide = true },
                new Page_2_1_2_ViewModel.OrderDataModel(){ 補助 = 50, IsHide = true },
                new Page_2_1_2_ViewModel.OrderDataModel(){ Soldout = true, IsHide = true },
            };
            //--
            AppearingCommand = new DelegateCommand<object>(async (obj) =>
            {
                ITB_O_0203R busCompanies = await DataCentre.Instance.BusCompanyList(false);
                // Runs on every Appearing. It rebuilds the provider filter with every company
                // selected, so earlier selections are not kept.
                BusProviderList = GetFilterCellViewData(busCompanies.list.Select(s => new BusCompany_FilterCellData()
                {
                    id = s.id,
                    logo = s.logo,
                    name = s.name,
                    IsSelect = true
                }).ToList());
                FilterSelectAll = true;
                if (!IsInitialized)
                {
                    IsInitialized = true;
                    TicketList = new ObservableCollection<Page_2_1_2_ViewModel.OrderDataModel>();
                }
                ReSearch = false;
            });
            //--
            MapNavigationCommand = new DelegateCommand<object>(obj =>
            {
                NavigationService.NavigateAsync("Page_2_0_1", new NavigationParameters()
                {
                    {"TypeID", TypeID },
                });
            });

            SelectCommand = new DelegateCommand<Page_2_1_2_ViewModel.OrderDataModel>(async obj =>
            {
                ITB_O_0311R tickInfo = await ApiCentre.Instance.Request0311(new ITB_O_0311()
                {
                    compId = obj.OrderData.compId,
                    begStnId = obj.begStnId,
                    endStnId = obj.endStnId,
                    schNo = obj.OrderData.schNo,
                    schTime = obj.OrderData.schTime,
                });
                if (obj != null)
                {
                    Page_2_1_2_ViewModel.OrderDataModel data = obj;
                    // "0" is the success code for the seat check; any other code shows the server
                    // message as a toast.
                    if (tickInfo.result == "0")
                    {
                        TicketAlert(tickInfo, data);
                    }
                    else
                    {
                        DataCentre.Instance.ToastMessage(tickInfo.message, false);
                    }
                }
            });

            FilterBusCheckedCommand = new DelegateCommand<object>((obj) =>
            {
                ObservableCollection<BusCompany_FilterCellData> cell = GetFilterCellData(BusProviderList.ToList());
                // True only when every cell is selected. An empty provider list also gives true.
                FilterSelectAll = !cell.Any(s => !s.IsSelect);
            });

            FilterSelectAllCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                    // Flips the flag first, then pushes the new value to every cell in each row of
                    // three.
                    FilterSelectAll = !FilterSelectAll;
                    foreach (BusCompany_FilterCellViewData item in BusProviderList)
                    {
                        if (item.Data_0 != null) item.Data_0.IsSelect = FilterSelectAll;
                        if (item.Data_1 != null) item.Data_1.IsSelect = FilterSelectAll;
                        if (item.Data_2 != null) item.Data_2.IsSelect = FilterSelectAll;
                    }
                }
                catch (Exception) { }
            });

            ChangeTimeCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                    string action = obj as string;
                    if (action != null)
                    {
                        switch (action)
                        {
                            case "Back":
                                // Steps 120 minutes earlier. Next steps 120 minutes later.
                                RefreshData(Conditions, -120);
                                break;
                            case "Next":
                                RefreshData(Conditions, 120);
                                break;
                        }
                    }
                }
                catch (Exception) { }
            });

            SortCommand = new DelegateCommand<string>((obj) =>
            {
                try
                {
                    switch (obj)
                    {
                        case "FilterByPrice":
                            FilterByPrice = !FilterByPrice;
                            break;
                        case "FilterByTime":
                            FilterByTime = !FilterByTime;
                            break;
                    }
                }
                catch (Exception) { }
            });
        }

        /// <summary>
        /// Entry to the selection chain: TicketAlert, then CheckLogin, then CheckMemberInfo, then
        /// Page_2_2_3. With no popupMsg it goes straight to the login check. With a message, the
        /// chain continues only from Confirmed or from a true two-button alert result. When flag is
        /// false, the message is informational and ends the flow.
        /// </summary>
        public async void TicketAlert(ITB_O_0311R tickInfo, Page_2_1_2_ViewModel.OrderDataModel obj)
        {
            try
            {
                if (!String.IsNullOrEmpty(tickInfo.popupMsg))
                {
                    // Rg popups need a NavigationPage's Navigation. Any other main page falls back
                    // to the Prism dialog service.
                    NavigationPage naviPage = Xamarin.Forms.Application.Current.MainPage as NavigationPage;
                    if (naviPage != null)
                    {
                        Popup_Message popupMessage;
                        if (tickInfo.flag)
                        {
                            popupMessage = new Popup_Message(tickInfo.popupMsg, "確認", "取消");
                        }
                        else
                        {
                            popupMessage = new Popup_Message(tickInfo.popupMsg, "", "確認");
                        }
                        popupMessage.Confirmed += async (s, e) =>
                        {
                            // All popups are closed before moving on, so none stays over the next
                            // dialog or page.
                            await naviPage.Navigation.PopAllPopupAsync();
                            CheckLogin(obj);
                        };
                        popupMessage.Cancled += async (s, e) =>
                        {
                            await naviPage.Navigation.PopAllPopupAsync();
                        };
                        await naviPage.Navigation.PushPopupAsync(popupMessage);
                    }
                    else
                    {
                        if (tickInfo.flag)
                        {
                            if (await PageDialogService.DisplayAlertAsync("", tickInfo.popupMsg, "確認", "取消"))
                            {
                                CheckLogin(obj);
                            }
                        }
                        else
                        {
                            await PageDialogService.DisplayAlertAsync("", tickInfo.popupMsg, "確認");
                        }
                    }
                }
                else
                {
                    CheckLogin(obj);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// A user who is not logged in is sent to Page_0_1_1, and the chosen trip is not carried
        /// along. After login, the trip has to be picked again.
        /// </summary>
        public async void CheckLogin(Page_2_1_2_ViewModel.OrderDataModel obj)
        {
            try
            {
                NavigationPage naviPage = Xamarin.Forms.Application.Current.MainPage as NavigationPage;
                if (naviPage != null)
                {
                    if (!IsLogin)
                    {
                        Popup_Message popupMessage = new Popup_Message("您需要先登入會員才能繼續訂購車票", "註冊或登入", "取消");
                        popupMessage.Confirmed += async (s, e) =>
                        {
                            await naviPage.Navigation.PopAllPopupAsync();
                            await NavigationService.NavigateAsync("Page_0_1_1");
                        };
                        popupMessage.Cancled += async (s, e) =>
                        {
                            await naviPage.Navigation.PopAllPopupAsync();
                        };
                        await naviPage.Navigation.PushPopupAsync(popupMessage);
                    }
                    else
                    {
                        CheckMemberInfo(obj); //--檢查資訊
                    }
                }
                else
                {
                    if (!IsLogin)
                    {
                        if (await PageDialogService.DisplayAlertAsync("", "您需要先登入會員才能繼續訂購車票", "註冊或登入", "取消"))
                        {
                            await NavigationService.NavigateAsync("Page_0_1_1");
                        }
                    }
                    else
                    {
                        CheckMemberInfo(obj); //--檢查資訊
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Missing contact details send the user to Page_2_0_2 instead of the next step. Only a
        /// complete profile and a non-null trip reach Page_2_2_3.
        /// </summary>
        public async void CheckMemberInfo(Page_2_1_2_ViewModel.OrderDataModel obj)
        {
            try
            {
                if (!DataCentre.Instance.LoginInfo.IsContactInfoFillIn)
                {
                    NavigationPage naviPage = Xamarin.Forms.Application.Current.MainPage as NavigationPage;
                    if (naviPage != null)
                    {
                        Popup_Message popupMessage = new Popup_Message("您需要完成填寫會員資料才能繼續訂購車票", "填寫會員資料", "取消");
                        popupMessage.Confirmed += async (s, e) =>
                        {
                            await naviPage.Navigation.PopAllPopupAsync();
                            await NavigationService.NavigateAsync("Page_2_0_2");
                        };
                        popupMessage.Cancled += async (s, e) =>
                        {
                            await naviPage.Navigation.PopAllPopupAsync();
                        };
                        await naviPage.Navigation.PushPopupAsync(popupMessage);
                    }
                    else
                    {
                        if (await PageDialogService.DisplayAlertAsync("", "您需要完成填寫會員資料才能繼續訂購車票", "填寫會員資料", "取消"))
                        {
                            await NavigationService.NavigateAsync("Page_2_0_2");
                        }
                    }
                }
                else
                {
                    if (obj != null)
                    {
                        // OldTicketData goes along with the chosen trip so the next page knows
                        // which ticket is being exchanged. It stays null unless a caller passed it
                        // in.
                        await NavigationService.NavigateAsync("Page_2_2_3", new NavigationParameters() {
                            { "Data", obj },
                            { "OldTicketData", OldTicketData }
                        });
                    }
                }
            }
            catch (Exception) { }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            try
            {
                if (args.PropertyName == nameof(FilterByPrice))
                {
                    // SetProperty raises a change only when the value differs, so this pair of
                    // handlers stops after one bounce. Setting FilterByPrice to true sets
                    // FilterByTime to false, which sets FilterByPrice to true again, which is no
                    // change. The two flags therefore always end up opposite.
                    FilterByTime = !FilterByPrice;
                }

                else if (args.PropertyName == nameof(FilterByTime))
                {
                    FilterByPrice = !FilterByTime;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Stores the given condition as Conditions and changes it in place (compIds, timeDT).
        /// timeAdjust is in minutes, with 0 searching at the stored time.
        /// </summary>
        public async void RefreshData(ITB_O_0303_ViewData condition, int timeAdjust = 0)
        {
            try
            {
                Conditions = condition;
                // In the heading "&" is removed, while the rows below show it as "/".
                LineNote = condition.begStnName.Replace("&", "") + " → " + condition.endStnName.Replace("&", "");
                // Shrinks the heading in proportion to its length past 11 characters, counting the
                // " → " separator. A 14-character note gets the medium size × 11 / 14.
                if (LineNote.Length > 11) LineNoteFontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeMedium") * 11 / LineNote.Length;
                // An empty company list means all companies. It is replaced on the caller's
                // condition object with every known company id, so later searches send the full
                // list.
                if (!condition.compIds.Any()) condition.compIds = (await DataCentre.Instance.BusCompanyList(false)).list.Select(s => s.id).ToList();
                DateTime calendarTime = condition.timeDT.AddMinutes(timeAdjust);
                // Back is hidden once the shown time is within two hours of now. With now at
                // 14:00, a shown time of 15:30 is not later than 16:00, so Back disappears. Next
                // is hidden once the shown time reaches 60 days ahead.
                TimeBackVisible = calendarTime > DateTime.Now.AddHours(2);
                TimeNextVisible = calendarTime < DateTime.Now.AddDays(60);
                LineDate = calendarTime.ToString("yyyy/MM/dd ddd");
                LineTime = calendarTime.ToString("HH:mm ~");
                // This writes back into the condition object itself, and ChangeTimeCommand passes
                // that same object. Each Back or Next press therefore steps from the last shown
                // time, not from the original one: 08:00 becomes 10:00, then 12:00 after a second
                // Next.
                Conditions.timeDT = calendarTime;
                ShowLoading("搜尋中...");
                ITB_O_0303R result = await ApiCentre.Instance.Request0303(condition);
                ITB_O_0203R companys = await DataCentre.Instance.BusCompanyList(false);
                HideLoading();
                if (result.result == "0")
                {
                    IsInitialized = true;
                    IEnumerable<Page_2_1_2_ViewModel.OrderDataModel> data =
                        result.list.Select(s => new Page_2_1_2_ViewModel.OrderDataModel()
                        {
                            begStnId = s.begStnId,
                            endStnId = s.endStnId,
                            schTime = s.schTime,
                            From = condition.begStnName.Replace("&", "/"),
                            To = condition.endStnName.Replace("&", "/"),
                            SeatLeft = "剩" + s.emptySeats + "空位",
                            EmptySeats = s.emptySeats.GetInt(),
                            carType = s.carType,
                            Price = s.price.ToString(),
                            Soldout = s.emptySeats == "0",
                            DateTime = s.schTime.GetDateTime("yyyy-MM-dd HH:mm"),
                            Date = s.schTime.GetDateTime("yyyy-MM-dd HH:mm").ToString("MM/dd ") + s.schTime.GetDateTime("yyyy-MM-dd HH:mm").GetDayOfWeek().GetRight(1),
                            Time = s.schTime.GetDateTime("yyyy-MM-dd HH:mm").ToString("HH:mm"),
                            Name = (companys.list.Any(a => a.id == s.compId) ? companys.list.FirstOrDefault(a => a.id == s.compId).name : String.Empty) + (!string.IsNullOrEmpty(s.note) ? "(" + s.note + ")" : ""),
                            Icon = (companys.list.Any(a => a.id == s.compId) ? companys.list.FirstOrDefault(a => a.id == s.compId).logo : String.Empty),
                            AssignSeat = s.assignSeat,
                            tktLimit = s.tktLimit.GetInt(),
                            HasWIFI = s.wifi,
                            HasUSB = s.usb,
                            HasWC = s.wc,
                            補助 = s.subsidy,
                            ConditionData = condition,
                            isDay = s.isDay,
                            OrderData = s
                        });
                    if (IsFilterSeat)
                    {
                        data = data.Where(f => f.Soldout == false);
                    }
                    if (FilterByPrice)
                    {
                        // The two sorts never both run, because the flags are kept opposite. If
                        // they did, the second OrderBy would replace this ordering.
                        data = data.OrderBy(o => o.Price.GetInt()).ThenBy(o => o.DateTime).ThenBy(o => o.OrderData.emptySeats.GetInt());
                    }
                    if (FilterByTime)
                    {
                        data = data.OrderBy(o => o.DateTime).ThenBy(o => o.Price.GetInt()).ThenBy(o => o.OrderData.emptySeats.GetInt());
                    }
                    // Departures already in the past are dropped after sorting. Where keeps the
                    // sorted order, and ToList runs the whole query at this moment.
                    TicketList = data.Where(f => f.DateTime >= DateTime.Now).ToList().ToObservableCollection();
                    // Set only after a successful search, and true only when nothing is left after
                    // the seat and time filters.
                    ReSearch = !TicketList.Any();
                }
                else
                {
                    DataCentre.Instance.ToastMessage(result.message ?? "", false);
                }
            }
            catch (Exception)
            {
                HideLoading();
                DataCentre.Instance.ToastMessage("搜尋失敗，請稍後再試", false);
            }
        }

        private ObservableCollection<BusCompany_FilterCellData> GetFilterCellData(List<BusCompany_FilterCellViewData> dataList)
        {
            ObservableCollection<BusCompany_FilterCellData> rtn = new ObservableCollection<BusCompany_FilterCellData>();
            try
            {
                foreach (BusCompany_FilterCellViewData item in dataList)
                {
                    if (item.Data_0 != null) rtn.Add(item.Data_0);
                    if (item.Data_1 != null) rtn.Add(item.Data_1);
                    if (item.Data_2 != null) rtn.Add(item.Data_2);
                }
            }
            catch (Exception)
            {
                // On any failure the caller gets an empty list rather than a partial one.
                rtn = new ObservableCollection<BusCompany_FilterCellData>();
            }
            return rtn;
        }

        private ObservableCollection<BusCompany_FilterCellViewData> GetFilterCellViewData(List<BusCompany_FilterCellData> dataList)
        {
            ObservableCollection<BusCompany_FilterCellViewData> rtn = new ObservableCollection<BusCompany_FilterCellViewData>();
            try
            {
                foreach (BusCompany_FilterCellData item in dataList)
                {
                    // Packs companies into rows of three cells. For example, 7 companies give rows
                    // (1,2,3), (4,5,6) and (7). Only the last row can have empty cells.
                    if (!rtn.Any() || rtn.LastOrDefault().Data_2 != null)
                    {
                        BusCompany_FilterCellViewData temp = new BusCompany_FilterCellViewData { Data_0 = item };
                        rtn.Add(temp);
                    }
                    else
                    {
                        if (rtn.LastOrDefault().Data_1 == null)
                        {
                            rtn.LastOrDefault().Data_1 = item;
                        }
                        else
                        {
                            if (rtn.LastOrDefault().Data_2 == null)
                            {
                                rtn.LastOrDefault().Data_2 = item;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                rtn = new ObservableCollection<BusCompany_FilterCellViewData>();
            }
            return rtn;
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);

        }
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                // Kept so that the map page opened by MapNavigationCommand gets the same TypeID.
                if (parameters.ContainsKey("TypeID"))
                {
                    string typeID = parameters["TypeID"] as string;
                    if (typeID != null)
                    {
                        TypeID = typeID;
                    }
                }
                //--
                if (parameters.GetNavigationMode() == NavigationMode.Back)
                {
                    if (parameters.ContainsKey("StartingPointData"))
                    {
                        PotitionData startingPointData = parameters["StartingPointData"] as PotitionData;
                        if (startingPointData != null)
                        {
                            if (parameters.ContainsKey("DestinationData"))
                            {
                                PotitionData destinationData = parameters["DestinationData"] as PotitionData;
                                if (destinationData != null)
                                {
                                    Conditions.begStnName = startingPointData.PositionName;
                                    Conditions.endStnName = destinationData.PositionName;
                                    RefreshData(Conditions, 0);
                                }
                            }
                        }
                    }
                }

                // All three flags must be present and boxed as bool, or none of them is applied.
                if (parameters.ContainsKey("FilterByPrice") &&
                    parameters.ContainsKey("FilterByTime") &&
                    parameters.ContainsKey("IsFilterSeat"))
                {
                    var o1 = parameters["FilterByPrice"];
                    var o2 = parameters["FilterByTime"];
                    var o3 = parameters["IsFilterSeat"];
                    if (o1 is bool && o2 is bool && o3 is bool)
                    {
                        bool data0 = (bool)o1;
                        bool data1 = (bool)o2;
                        bool data2 = (bool)o3;
                        // Each assignment also flips the other flag, so the last write wins. After
                        // both lines, time sorting is on only when the FilterByTime parameter was
                        // true; otherwise price sorting is on, even if both parameters were false.
                        FilterByPrice = data0;
                        FilterByTime = data1;
                        IsFilterSeat = data2;
                    }
                }

                // The key string must match what the sending page passes exactly. The flags above
                // are applied before this search starts so that it uses them.
                if (parameters.ContainsKey("Conditon"))
                {
                    ITB_O_0303_ViewData condition = parameters["Conditon"] as ITB_O_0303_ViewData;
                    if (condition != null)
                    {
                        RefreshData(condition);
                    }
                }

                if (parameters.ContainsKey("OldTicketData"))
                {
                    Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData oldTicketData = parameters["OldTicketData"] as Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData;
                    if (oldTicketData != null)
                    {
                        OldTicketData = oldTicketData;
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
