/*
 * Runs a ticket search page. It sends an ITB_O_0303_ViewData condition through
 * ApiCentre.Instance.Request0303, turns each result into an OrderDataModel, can drop sold-out
 * rows, sorts by price or by time, and publishes the rows as TicketList. The condition arrives
 * through OnNavigatedTo and is kept in Conditions, which the filter, time-shift and login steps
 * reuse. Choosing a row calls Request0311 and then runs TicketAlert, CheckLogin and
 * CheckMemberInfo in turn. Each step shows a popup when MainPage is a NavigationPage and a Prism
 * dialog otherwise, and the chain ends by navigating to Page_2_1_3. The company filter holds
 * BusProviderList as rows of up to three cells, and GetFilterCellData flattens those rows back
 * into single cells.
 */
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TorlaZa.Models;
using TorlaZa.Views;
using TorlaZa.Views.Controls;
using Utility.Toolbox.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace TorlaZa.ViewModels
{
    public class Page_2_1_2_ViewModel : Page_Base_ViewModel
    {

        #region Command
        public ICommand MapNavigationCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand SelectCommand { get; set; }
        public ICommand FilterBusCheckedCommand { get; set; }
        public ICommand FilterSelectAllCommand { get; set; }
        public ICommand ChangeTimeCommand { get; set; }
        public ICommand SortCommand { get; set; }
        #endregion
        #region Properties
        /// <summary>
        /// Placeholder text. RefreshData replaces it with the begin and end station names joined by
        /// an arrow.
        /// </summary>
        private string _LineNote = "起訖站說明";
        public string LineNote
        {
            get => _LineNote;
            set => SetProperty(ref _LineNote, value);
        }
        /// <summary>
        /// Starts at the fontSizeMedium resource. RefreshData scales it down when LineNote is
        /// longer than 11 characters.
        /// </summary>
        private double _LineNoteFontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeMedium");
        public double LineNoteFontSize
        {
            get => _LineNoteFontSize;
            set => SetProperty(ref _LineNoteFontSize, value);
        }
        /// <summary>
        /// Header date and time start from today and now. RefreshData overwrites both with the time
        /// that was actually searched.
        /// </summary>
        private string _LineDate = DateTime.Today.ToString("yyyy/MM/dd ddd");
        public string LineDate
        {
            get => _LineDate;
            set => SetProperty(ref _LineDate, value);
        }
        private string _LineTime = DateTime.Now.ToString("HH:mm ~");
        public string LineTime
        {
            get => _LineTime;
            set => SetProperty(ref _LineTime, value);
        }


        /// <summary>
        /// RefreshData recomputes both arrow flags. Back stays visible only while the searched time
        /// is more than 2 hours ahead of now, and Next only while it is less than 60 days ahead.
        /// </summary>
        private bool _TimeBackVisible = true;
        public bool TimeBackVisible
        {
            get => _TimeBackVisible;
            set => SetProperty(ref _TimeBackVisible, value);
        }
        private bool _TimeNextVisible = true;
        public bool TimeNextVisible
        {
            get => _TimeNextVisible;
            set => SetProperty(ref _TimeNextVisible, value);
        }
        /// <summary>
        /// The list is replaced as a whole rather than edited in place, so SetProperty raises one
        /// change for each new result set.
        /// </summary>
        private ObservableCollection<OrderDataModel> _TicketList = new ObservableCollection<OrderDataModel>();
        public ObservableCollection<OrderDataModel> TicketList
        {
            get => _TicketList;
            set => SetProperty(ref _TicketList, value);
        }
        /// <summary>
        /// The current search condition. FilterCommand and ChangeTimeCommand read it, so they
        /// depend on a search having been set first through navigation or RefreshData.
        /// </summary>
        public ITB_O_0303_ViewData Conditions { get; set; }
        /// <summary>
        /// Each item is one row of up to three company cells, packed by GetFilterCellViewData.
        /// </summary>
        ObservableCollection<BusCompany_FilterCellViewData> _BusProviderList = new ObservableCollection<BusCompany_FilterCellViewData>();
        public ObservableCollection<BusCompany_FilterCellViewData> BusProviderList
        {
            get => _BusProviderList;
            set => SetProperty(ref _BusProviderList, value);
        }

        private bool _ShowFilter;
        public bool ShowFilter
        {
            get => _ShowFilter;
            set => SetProperty(ref _ShowFilter, value);
        }

        /// <summary>
        /// True when no company cell is unselected. FilterBusCheckedCommand recomputes it after
        /// single toggles, and FilterSelectAllCommand flips it and pushes the new value into every
        /// cell.
        /// </summary>
        private bool _FilterSelectAll;
        public bool FilterSelectAll
        {
            get => _FilterSelectAll;
            set => SetProperty(ref _FilterSelectAll, value);
        }

        /// <summary>
        /// Price sort is the starting mode. OnPropertyChanged keeps FilterByPrice and FilterByTime
        /// opposite to each other.
        /// </summary>
        private bool _FilterByPrice = true;
        public bool FilterByPrice
        {
            get => _FilterByPrice;
            set => SetProperty(ref _FilterByPrice, value);
        }

        private bool _FilterByTime;
        public bool FilterByTime
        {
            get => _FilterByTime;
            set => SetProperty(ref _FilterByTime, value);
        }

        /// <summary>
        /// Set to true when the last successful search returned no rows.
        /// </summary>
        private bool _ReSearch;
        public bool ReSearch
        {
            get => _ReSearch;
            set => SetProperty(ref _ReSearch, value);
        }
        #endregion
        /// <summary>
        /// When true, RefreshData drops sold-out rows before sorting. FilterCommand ("seatfilter"
        /// or "all") or navigation parameters set it.
        /// </summary>
        public bool IsFilterSeat { get; set; }

        /// <summary>
        /// Received through navigation and forwarded unchanged to Page_2_0_1 by
        /// MapNavigationCommand.
        /// </summary>
        public string TypeID { get; set; } = "";

        public Page_2_1_2_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            Title = "搜尋";
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            // Three hidden rows built with OrderDataModel defaults fill the list until the page
            // first appears, when the list is replaced with an empty one.
            TicketList = new ObservableCollection<OrderDataModel>()
            {
                new OrderDataModel{IsHide=true},
                new OrderDataModel{補助=50,IsHide=true},
                new OrderDataModel{Soldout = true,IsHide = true}
            };
            // Runs on every appearance. It reloads the company list with every company selected,
            // so any earlier filter choice is reset. Only the first run clears TicketList; the new
            // list is empty, so Any() is false and ReSearch becomes false.
            AppearingCommand = new DelegateCommand<object>(async (obj) =>
            {
                var res = await DataCentre.Instance.BusCompanyList(false);
                BusProviderList = GetFilterCellViewData(res.list.Select(s =>
                   new BusCompany_FilterCellData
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
                    TicketList = new ObservableCollection<OrderDataModel>();
                    ReSearch = TicketList.Any();
                }
            });

            MapNavigationCommand = new DelegateCommand<object>((obj) =>
            {
                NavigationService.NavigateAsync("Page_2_0_1", new NavigationParameters
                {
                    { "TypeID" , TypeID }
                });
            });
            // An empty or null parameter only opens the filter panel. Any other value applies the
            // filter. If no company is selected, a toast is shown and the method returns, so the
            // panel stays open. A value other than "all" or "seatfilter" still closes the panel
            // and searches, but leaves IsFilterSeat unchanged.
            FilterCommand = new DelegateCommand<string>((obj) =>
            {
                if (string.IsNullOrEmpty(obj))
                {
                    ShowFilter = true;
                }
                else
                {
                    var ProviderList = GetFilterCellData(BusProviderList.ToList());
                    if (!ProviderList.Any(a => a.IsSelect))
                    {
                        DataCentre.Instance.ToastMessage("請選擇只少一家客運公司", false);
                        return;
                    }
                    ShowFilter = false;
                    switch (obj)
                    {
                        case "all":
                            IsFilterSeat = false;
                            break;
                        case "seatfilter":
                            IsFilterSeat = true;
                            break;
                    }

                    // Replaces the condition's company ids with the selected ones. RefreshData is
                    // called with no time shift, and Conditions.timeDT already holds any earlier
                    // shift, so the search repeats at the same time.
                    Conditions.compIds = ProviderList.Where(f => f.IsSelect).Select(s => s.id).ToList();
                    RefreshData(Conditions);
                }
                
            });
            // Queries Request0311 for the chosen row's company, stations and schedule. A result of
            // "0" continues to TicketAlert; any other result shows the server message as a toast
            // and stops.
            SelectCommand = new DelegateCommand<OrderDataModel>(async (obj) =>
            {
                var res = await ApiCentre.Instance.Request0311(new ITB_O_0311()
                {
                    compId = obj.OrderData.compId,
                    begStnId = obj.begStnId,
                    endStnId = obj.endStnId,
                    schNo = obj.OrderData.schNo,
                    schTime = obj.OrderData.schTime
                });
                if (obj != null)
                {
                    if (res.result == "0")
                    {
                        TicketAlert(res, obj);
                    }
                    else
                    {
                        DataCentre.Instance.ToastMessage(res.message, false);
                    }
                }
            });
            // Recomputes the all-selected flag after one cell is toggled. It is true only when no
            // cell is unselected, and an empty list also gives true.
            FilterBusCheckedCommand = new DelegateCommand<object>((obj) =>
            {
                var ProviderList = GetFilterCellData(BusProviderList.ToList());
                FilterSelectAll = !ProviderList.Any(s => !s.IsSelect);
            });
            // The flag is flipped first and then copied into every non-null cell, so all cells end
            // up matching the new state.
            FilterSelectAllCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                    FilterSelectAll = !FilterSelectAll;
                    foreach (var p in BusProviderList)
                    {
                        if (p.Data_0 != null) { p.Data_0.IsSelect = FilterSelectAll; }
                        if (p.Data_1 != null) { p.Data_1.IsSelect = FilterSelectAll; }
                        if (p.Data_2 != null) { p.Data_2.IsSelect = FilterSelectAll; }
                    }
                }
                catch (Exception) { }
            });
            // Shifts the search by 120 minutes either way. RefreshData writes the shifted time
            // back into Conditions.timeDT, so presses add up: pressing Next twice from 08:00
            // searches 10:00 and then 12:00. Parameters other than "Back" and "Next" do nothing.
            ChangeTimeCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                    if (obj is string type)
                    {
                        switch (type)
                        {
                            case "Back":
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
            // Flips one sort flag, and OnPropertyChanged sets the other to the opposite, so
            // pressing either option switches the mode. No search is run here; the new order
            // applies on the next RefreshData.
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
        /// Shows the server's popupMsg, if there is one, before the login check. With flag true the
        /// user can confirm and go on to CheckLogin or cancel. With flag false the popup's confirm
        /// label is empty and "確認" goes in the cancel slot, whose handler only closes popups, and
        /// the dialog fallback shows a one-button alert. An empty popupMsg goes straight to
        /// CheckLogin.
        /// </summary>
        public async void TicketAlert(ITB_O_0311R tickInfo, OrderDataModel obj)
        {
            try
            {
                if (!string.IsNullOrEmpty(tickInfo.popupMsg))
                {
                    // Rg popups are pushed through a NavigationPage's Navigation. When MainPage is
                    // not a NavigationPage, the same choice is offered through PageDialogService
                    // instead.
                    var n = Application.Current.MainPage as NavigationPage;
                    if (n != null)
                    {
                        var p = new Popup_Message(tickInfo.popupMsg, tickInfo.flag ? "確認" : "", tickInfo.flag ? "取消" : "確認");
                        p.Confirmed += async (s, e) =>
                        {
                            await n.Navigation.PopAllPopupAsync();
                            CheckLogin(obj);
                        };
                        p.Cancled += async (s, e) =>
                        {
                            await n.Navigation.PopAllPopupAsync();
                        };
                        await n.Navigation.PushPopupAsync(p);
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
                else { CheckLogin(obj); }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// A user who is not logged in is asked to log in. On confirm, Conditions is saved to
        /// DataCentre.Instance.TicketSearchCondition before navigating to Page_0_1_1, and the
        /// purchase flow ends there. A logged-in user goes on to CheckMemberInfo.
        /// </summary>
        public async void CheckLogin(OrderDataModel obj)
        {
            try
            {
                var n = Application.Current.MainPage as NavigationPage;
                if (n != null)
                {
                    if (!IsLogin)
                    {
                        var p = new Popup_Message("您需要先登入會員才能繼續訂購車票", "註冊或登入", "取消");
                        p.Confirmed += async (s, e) =>
                        {
                            // The condition is stored before the popups are closed and before
                            // navigation, so it is already in place when Page_0_1_1 opens.
                            DataCentre.Instance.TicketSearchCondition = Conditions;
                            await n.Navigation.PopAllPopupAsync();
                            await NavigationService.NavigateAsync("Page_0_1_1");
                        };
                        p.Cancled += async (s, e) =>
                        {
                            await n.Navigation.PopAllPopupAsync();
                        };
                        await n.Navigation.PushPopupAsync(p);
                    }
                    else { CheckMemberInfo(obj); }
                }
                else
                {
                    if (!IsLogin)
                    {
                        if (await PageDialogService.DisplayAlertAsync("", "您需要先登入會員才能繼續訂購車票", "註冊或登入", "取消"))
                        {
                            DataCentre.Instance.TicketSearchCondition = Conditions;
                            await NavigationService.NavigateAsync("Page_0_1_1");
                        }
                    }
                    else { CheckMemberInfo(obj); }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Applies two checks before booking. First, the member's contact information must be
        /// filled in. Second, for rows whose OrderData.needReal is true, both IDNum and idKind must
        /// be non-empty. A failed check offers navigation to Page_2_0_2. Passing both checks opens
        /// Page_2_1_3 with the row under the "Data" key.
        /// </summary>
        public async void CheckMemberInfo(OrderDataModel obj)
        {
            try
            {
                if (!DataCentre.Instance.LoginInfo.IsContactInfoFillIn)
                {
                    var n = Application.Current.MainPage as NavigationPage;
                    if (n != null)
                    {
                        var p = new Popup_Message("您需要完成填寫會員資料才能繼續訂購車票", "填寫會員資料", "取消");
                        p.Confirmed += async (s, e) =>
                        {
                            await n.Navigation.PopAllPopupAsync();
                            await NavigationService.NavigateAsync("Page_2_0_2");
                        };
                        p.Cancled += async (s, e) =>
                        {
                            await n.Navigation.PopAllPopupAsync();
                        };
                        await n.Navigation.PushPopupAsync(p);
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
                    // Reads the raw schedule record kept on the row, so that record must be set,
                    // as RefreshData does for every row it builds.
                    if (obj.OrderData.needReal)
                    {
                        if (DataCentre.Instance.LoginInfo.IDNum.IsEmpty() || DataCentre.Instance.LoginInfo.idKind.IsEmpty())
                        {
                            var n = Application.Current.MainPage as NavigationPage;
                            if (n != null)
                            {
                                var m = new Popup_Message("您需要更新會員身分證字號或居留證/護照號碼才能繼續購票", "填寫會員資料", "取消");
                                m.Confirmed += async (s, e) =>
                                {
                                    await n.Navigation.PopAllPopupAsync();
                                    await NavigationService.NavigateAsync("Page_2_0_2");
                                };
                                m.Cancled += async (s, e) =>
                                {
                                    await n.Navigation.PopAllPopupAsync();
                                };
                                await n.Navigation.PushPopupAsync(m);
                            }
                            else
                            {
                                if (await PageDialogService.DisplayAlertAsync("", "您需要更新會員身分證字號或居留證/護照號碼才能繼續購票", "填寫會員資料", "取消"))
                                {
                                    await NavigationService.NavigateAsync("Page_2_0_2");
                                }
                            }
                            // Ends the flow after the ID prompt whatever the user picks, so
                            // Page_2_1_3 is not reached without the ID details.
                            return;
                        }
                    }
                    if (obj != null)
                    {
                        await NavigationService.NavigateAsync("Page_2_1_3", new NavigationParameters
                        {
                            { "Data" , obj }
                        });
                    }
                }
            }
            catch (Exception) { }
        }




        /// <summary>
        /// Keeps the two sort flags opposite. Setting FilterByPrice to true sets FilterByTime to
        /// false. That change then sets FilterByPrice to !false, which equals its current value, so
        /// SetProperty raises nothing further and the chain stops. The base call runs first, so
        /// listeners see the original change before the paired one.
        /// </summary>
        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            try
            {
                if (args.PropertyName == nameof(FilterByPrice))
                {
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
        /// This method is async void, so callers cannot await it. The list and header change after
        /// the request returns, and any failure ends here with a toast.
        /// </summary>
        public async void RefreshData(ITB_O_0303_ViewData condition, int timeAdjust = 0)
        {
            try
            {
                // Conditions and condition become the same object, so the time write-back below
                // also changes the caller's condition.
                this.Conditions = condition;
                // The header drops "&" from the station names, while the row labels below replace
                // "&" with "/".
                LineNote = condition.begStnName.Replace("&", "") + " → " + condition.endStnName.Replace("&", "");
                // Shrinks the font in proportion to the text length. For example, a 22-character
                // note gets 11/22, which is half of fontSizeMedium.
                if (LineNote.Length > 11)
                {
                    LineNoteFontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeMedium") * 11 / LineNote.Length;
                }
                // If no company ids are set, all known company ids are searched.
                if (!condition.compIds.Any())
                {
                    var res = await DataCentre.Instance.BusCompanyList(false);
                    condition.compIds = res.list.Select(s => s.id).ToList();
                }

                // Example: a condition time of 09:30 with timeAdjust -120 gives 07:30. The
                // visibility checks and the header both use this shifted time.
                var t = condition.timeDT.AddMinutes(timeAdjust);
                TimeBackVisible = t > DateTime.Now.AddHours(2);
                TimeNextVisible = t < DateTime.Now.AddDays(60);
                LineDate = t.ToString("yyyy/MM/dd ddd");
                LineTime = t.ToString("HH:mm ~");
                // The shifted time is stored, so the next Back or Next shift starts from here.
                Conditions.timeDT = t;
                // The loading indicator covers both awaits. The catch block also hides it, because
                // an exception skips the HideLoading that follows.
                ShowLoading("搜尋中...");
                var result = await ApiCentre.Instance.Request0303(condition);
                // The company list supplies each row's name and logo. A compId with no match gives
                // an empty name and icon.
                var companys = await DataCentre.Instance.BusCompanyList(false);
                HideLoading();
                if (result.result == "0")
                {
                    IsInitialized = true;
                    // Builds one row per schedule, parsing schTime with the "yyyy-MM-dd HH:mm"
                    // format. Soldout is true only when emptySeats is exactly "0". The raw record
                    // is kept as OrderData for Request0311 and the needReal check. The query is
                    // deferred and runs once at ToList below.
                    var tempList = result.list.Select(s => new OrderDataModel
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
                        Name = (companys.list.Any(a => a.id == s.compId) ? companys.list.FirstOrDefault(a => a.id == s.compId).name : string.Empty)
                        + (!string.IsNullOrEmpty(s.note) ? "(" + s.note + ")" : ""),
                        Icon = companys.list.Any(a => a.id == s.compId) ? companys.list.FirstOrDefault(a => a.id == s.compId).logo : string.Empty,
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
                    // Sold-out rows are removed before sorting, so sorting only handles the rows
                    // that are kept.
                    if (IsFilterSeat)
                    {
                        tempList = tempList.Where(f => !f.Soldout);
                    }
                    // Price sort uses time and then seat count as tie-breakers. For example, two
                    // 300 fares at 09:00 and 07:30 list the 07:30 row first.
                    if (FilterByPrice)
                    {
                        tempList = tempList.OrderBy(o => o.Price.GetInt(0)).ThenBy(o => o.schTime.GetDateTime("yyyy-MM-dd HH:mm")).ThenBy(o => o.OrderData.emptySeats.GetInt(0));

                    }
                    // Time sort uses price and then seat count as tie-breakers. The two flags are
                    // normally opposite; if both were set, this later OrderBy would decide the
                    // order.
                    if (FilterByTime)
                    {
                        tempList = tempList.OrderBy(o => o.schTime.GetDateTime("yyyy-MM-dd HH:mm")).ThenBy(o => o.Price.GetInt(0)).ThenBy(o => o.OrderData.emptySeats.GetInt(0));
                    }
                    // ToList runs the deferred projection once, and a new collection replaces the
                    // old one.
                    TicketList = tempList.ToList().ToObservableCollection();
                    ReSearch = !TicketList.Any();
                }
                else
                {
                    // A non-zero result only shows a toast; TicketList and ReSearch keep their
                    // earlier values.
                    DataCentre.Instance.ToastMessage(result.message ?? "", false);
                }
            }
            catch (Exception)
            {
                HideLoading();
                DataCentre.Instance.ToastMessage("搜尋失敗，請稍後再試", false);
            }

        }

        /// <summary>
        /// Flattens rows back into cells in Data_0, Data_1, Data_2 order, skipping null slots. If
        /// an exception occurs, it returns an empty list instead.
        /// </summary>
        private ObservableCollection<BusCompany_FilterCellData> GetFilterCellData(List<BusCompany_FilterCellViewData> dataList)
        {
            ObservableCollection<BusCompany_FilterCellData> list = new ObservableCollection<BusCompany_FilterCellData>();
            try
            {
                foreach (var d in dataList)
                {
                    if (d.Data_0 != null) { list.Add(d.Data_0); }
                    if (d.Data_1 != null) { list.Add(d.Data_1); }
                    if (d.Data_2 != null) { list.Add(d.Data_2); }
                }
            }
            catch (Exception)
            {
                list = new ObservableCollection<BusCompany_FilterCellData>();
            }
            return list;
        }
        /// <summary>
        /// Packs cells into rows of three. A new row starts when the list is empty or the last
        /// row's Data_2 is filled; otherwise the first empty slot of the last row is used. For
        /// example, seven companies give rows of 3, 3 and 1.
        /// </summary>
        private ObservableCollection<BusCompany_FilterCellViewData> GetFilterCellViewData(List<BusCompany_FilterCellData> dataList)
        {
            ObservableCollection<BusCompany_FilterCellViewData> list = new ObservableCollection<BusCompany_FilterCellViewData>();

            try
            {
                foreach (var d in dataList)
                {
                    if (!list.Any() || list.LastOrDefault().Data_2 != null)
                    {
                        var t = new BusCompany_FilterCellViewData()
                        {
                            Data_0 = d
                        };
                        list.Add(t);
                    }
                    else if (list.LastOrDefault().Data_1 == null)
                    {
                        list.LastOrDefault().Data_1 = d;
                    }
                    else if (list.LastOrDefault().Data_2 == null)
                    {
                        list.LastOrDefault().Data_2 = d;
                    }
                }
            }
            catch (Exception)
            {
                list = new ObservableCollection<BusCompany_FilterCellViewData>();
            }


            return list;
        }

        /// <summary>
        /// One result row. The defaults are what the three hidden placeholder rows carry.
        /// RefreshData overwrites most fields, but not UmajiID or IsHide.
        /// </summary>
        public class OrderDataModel
        {
            public string Name { get; set; } = "光光業者";
            public string From { get; set; } = "臺北轉運站";
            public string To { get; set; } = "東踏取蜜搭高譚建國站";
            public string Date { get; set; } = "01/02日";
            public string Time { get; set; } = "12:38";
            public string Icon { get; set; } = "ic_launcher";
            public string Price { get; set; } = "1995";
            public string SeatLeft { get; set; } = "剩餘3空位";
            public string UmajiID { get; set; } = "";
            public string begStnId { get; set; }
            public string endStnId { get; set; }
            public string schTime { get; set; }
            public DateTime DateTime { get; set; }
            public int EmptySeats { get; set; }
            public int 補助 { get; set; }
            public string carType { get; set; }
            public bool AssignSeat { get; set; }
            public int tktLimit { get; set; }
            public bool HasWIFI { get; set; }
            public bool HasUSB { get; set; }
            public bool HasWC { get; set; }
            public bool Soldout { get; set; }
            public ITB_O_0303_ViewData ConditionData { get; set; }
            public ITB_O_0303R_Data OrderData { get; set; }
            public bool isDay { get; set; }
            public bool IsHide { get; set; }
        }


        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        /// <summary>
        /// Reads TypeID if present. On back navigation that brings both StartingPointData and
        /// DestinationData as PotitionData, only the station names in Conditions change before the
        /// search runs again. The sort and seat flags are applied only when all three bool
        /// parameters are present. They are applied before the "Conditon" search, so that search
        /// uses them.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                if (parameters.ContainsKey(nameof(TypeID)))
                {
                    if (parameters[nameof(TypeID)] is string typeID)
                    {
                        TypeID = typeID;
                    }
                }

                if (parameters.GetNavigationMode() == NavigationMode.Back)
                {
                    if (parameters.ContainsKey("StartingPointData"))
                    {
                        var potitionData = parameters["StartingPointData"] as PotitionData;
                        if (potitionData != null)
                        {
                            if (parameters.ContainsKey("DestinationData"))
                            {
                                var destinationData = parameters["DestinationData"] as PotitionData;
                                if (destinationData != null)
                                {
                                    Conditions.begStnName = potitionData.PositionName;
                                    Conditions.endStnName = destinationData.PositionName;
                                    RefreshData(Conditions);
                                }
                            }
                        }
                    }
                }

                if (parameters.ContainsKey(nameof(FilterByPrice)))
                {
                    var value = parameters[nameof(FilterByPrice)];
                    if (value is bool v1)
                    {
                        // These locals shadow the properties of the same names, so the assignments
                        // below use this to set the properties.
                        bool FilterByPrice = v1;
                        if (parameters.ContainsKey(nameof(FilterByTime)))
                        {
                            value = parameters[nameof(FilterByTime)];
                            if (value is bool v2)
                            {
                                bool FilterByTime = v2;
                                if (parameters.ContainsKey(nameof(IsFilterSeat)))
                                {
                                    value = parameters[nameof(IsFilterSeat)];
                                    if (value is bool v3)
                                    {
                                        bool IsFilterSeat = v3;
                                        // Setting FilterByPrice triggers OnPropertyChanged, which
                                        // flips FilterByTime. The next line then sets FilterByTime
                                        // explicitly, so its value wins if both values passed were
                                        // true.
                                        this.FilterByPrice = FilterByPrice;
                                        this.FilterByTime = FilterByTime;
                                        this.IsFilterSeat = IsFilterSeat;
                                    }
                                }
                            }
                        }
                    }
                }
                if (parameters.ContainsKey("Conditon"))
                {
                    ITB_O_0303_ViewData condition = parameters["Conditon"] as ITB_O_0303_ViewData;
                    if (condition != null)
                    {
                        RefreshData(condition);
                    }
                }
            }
            catch (Exception) { }
        }
    }

}
