/*
 * View model for a consumption-record page with three top-level tabs chosen by TabPosition: 0
 * loads tickets, 1 loads store orders, 2 loads points records, each over the six months ending at
 * FilterTime. OnNavigatedTo raises a TabPosition change, and OnPropertyChanged turns that into a
 * paging reset and a RefreshViewData call, which loads the active tab and clears the other tabs'
 * lists. Ticket and order sub-tabs are TabObject lists recoloured by their tab commands; the
 * resulting TicketPosition or OrderPosition change also reloads data through OnPropertyChanged.
 * Each loader hides the loading indicator, checks the response message for "token" to offer a
 * re-login, and on result "0" replaces the bound collection. Orders and points share CurrentPage
 * and IsEnd, while the ticket summary pages separately through TicketPageIndex and TicketIsEnd.
 */
using System;  
using System.Collections.Generic; 
using System.Collections.ObjectModel;
using System.ComponentModel;  
using System.Linq;
using System.Threading.Tasks;  
using System.Windows.Input;  
  
using PRISALIN.Support;  
using Prism.Commands;  
using Prism.Navigation;  
using Prism.Services;  
using TorlaZa.Models;  
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Holds per-tab collections, empty-state flags and paging flags for the view. All loads start
    /// from RefreshViewData, OnPropertyChanged or the paging commands.
    /// </summary>
    public class Page_5_3_1_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// The signed-in member, whose card and coins View_5_3_3 shows.
        /// </summary>
        public LoginInfoObject UserData => DataCentre.Instance.LoginInfo;

        /// <summary>
        /// Only wires up commands here. The tab lists and the first-tab highlight are set up later,
        /// when AppearingCommand runs.
        /// </summary>
        public Page_5_3_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            this.NavigationService = navigationService;
            this.PageDialogService = pageDialogService;
            this.Title = "消費記錄";

            // Rebuilds both tab lists on every appearance and selects index 0 in each. The rebuilt
            // TabObjects start without the selected colours until the tab commands below apply
            // them.
            this.AppearingCommand = new DelegateCommand(() =>
            {
                try
                {
                    this.TicketTabsList = new ObservableCollection<TabObject>()
                    {
                        new TabObject(){Index = 0,Title = "消費紀錄"},
                        new TabObject(){Index = 1,Title = "已使用"},
                        new TabObject(){Index = 2,Title = "已退票"},
                        new TabObject(){Index = 3,Title = "已逾期"},
                    };

                    // The Index values are out of display order on purpose. RefreshViewOrderData
                    // compares OrderPosition.ToString() with each order's Status, so Index carries
                    // the status code and list order only sets display order. For example, the
                    // fifth tab has Index 1 and shows orders whose Status is "1".
                    this.ProductTabsList = new ObservableCollection<TabObject>()
                    {
                        new TabObject(){Index = 0,Title = "訂單處理中"},
                        new TabObject(){Index = 2,Title = "出貨中"},
                        new TabObject(){Index = 3,Title = "已送達"},
                        new TabObject(){Index = 4,Title = "已完成訂單"},
                        new TabObject(){Index = 1,Title = "取消訂單"},
                        new TabObject(){Index = 5,Title = "申請退貨"},
                        new TabObject(){Index = 6,Title = "退貨處理中"},
                        new TabObject(){Index = 7,Title = "退貨完成"},
                        new TabObject(){Index = 8,Title = "退貨失敗"},
                    };

                    // Passing an int selects by Index, not by list position. Setting OrderPosition
                    // here goes through OnPropertyChanged, which can start an order reload.
                    this.TicketTabsCommand.Execute(0);
                    this.ProductTabsCommand.Execute(0);
                }
                catch (Exception ex)
                {
                }
            });

            // Advances CurrentPage and reloads whichever top-level tab is active. RefreshViewData
            // reads CurrentPage only for orders; points loads ignore it.
            this.NextCommand = new DelegateCommand(() =>
            {
                try
                {
                    // IsEnd is written by the order and points fetches, so it reflects whichever of
                    // them loaded last.
                    if (this.IsEnd == false)
                    {
                        this.CurrentPage++;
                        this.RefreshViewData();
                    }
                }
                catch (Exception ex)
                {
                }
            });
            // Stops at page 1, so CurrentPage never drops below 1.
            this.PreviousCommand = new DelegateCommand(() =>
            {
                try
                {
                    if (this.CurrentPage > 1)
                    {
                        this.CurrentPage--;
                        this.RefreshViewData();
                    }
                }
                catch (Exception ex)
                {
                }
            });

            // Sends the tapped summary row's compId and saleRecNo to request 0604 and shows
            // whatever the response says as a toast, without checking result. HideLoading in the
            // catch removes the indicator when the request throws.
            this.CertificateCommand = new DelegateCommand<ITB_O_0603R>(async (obj) => {
                try
                {
                    ShowLoading();  
                    ITB_O_0604R Res = await ApiCentre.Instance.Request0604(new ITB_O_0604()
                    {
                        compId = obj.compId,
                        saleRecNo = obj.saleRecNo
                    }); 
                    DataCentre.Instance.ToastMessage(Res);
                    HideLoading();  
                } 
                catch (Exception ex)
                {
                    HideLoading();
                }
            });

            //到消費詳細
            this.TicketCommand = new DelegateCommand<object>(async (obj) => {
                try
                {
                    if (obj is ITB_O_0502R_Data model)
                    {
                        var p = new NavigationParameters(); 
                        p.Add("TicketData", model);
                        await this.NavigationService.NavigateAsync("Page_6_4_3", p);
                    }
                }
                catch (Exception ex)
                {
                }

            });

            // The parameter is the pager button's text, and only these two exact strings act.
            // TicketPageIndex changes only after a successful summary load, so a failed fetch
            // leaves the current page in place.
            this.TicketPageCommand = new DelegateCommand<string>(async (obj) => {
                try
                {
                    if (obj == "下一頁")
                        if (this.TicketIsEnd == false)
                            await this.RefreshTicketSummaryData(this.TicketPageIndex + 1); ;
                    if (obj == "上一頁")
                        if (this.TicketIsStart == false)
                            await this.RefreshTicketSummaryData(this.TicketPageIndex - 1); ;
                }
                catch (Exception ex)
                {
                }
            });

            // Accepts either a tapped TabObject, which re-runs the command with its Index, or an
            // int Index. All() is used only to visit every tab, so the lambda returns true. The
            // chosen tab gets white text on colorMain; the others get colorMain text on a
            // transparent background.
            this.TicketTabsCommand = new DelegateCommand<object>((obj) => {
                try
                {
                    if (obj is TabObject model)
                        this.TicketTabsCommand.Execute(model.Index);
                    else
                    if (obj is int index)
                    {
                        this.TicketTabsList.All(def =>
                        {
                            def.TitleColor = def.Index == index ? Color.White : this.GetStaticResourceColor("colorMain");
                            def.BackgroundColor = def.Index == index ? this.GetStaticResourceColor("colorMain") : Color.Transparent;
                            return true;
                        });

                        // The TicketPosition change makes OnPropertyChanged reload the matching
                        // ticket history.
                        this.TicketPosition = index;
                    }
                }
                catch (Exception ex)
                {
                    this.HideLoading();
                }
            });

            //到訂單明細
            this.ProductCommand = new DelegateCommand<OrderStatusData>(async (obj) => {
                try
                {
                    var p = new NavigationParameters();
                    p.Add("OrderID", obj.ID);
                    await this.NavigationService.NavigateAsync("Page_3_3_3", p);
                }
                catch (Exception ex)
                {
                    this.HideLoading();
                }
            });

            // Same selection logic as TicketTabsCommand, applied to the order status tabs.
            this.ProductTabsCommand = new DelegateCommand<object>((obj) => {
                try
                {
                    if (obj is TabObject model)
                        this.ProductTabsCommand.Execute(model.Index);
                    else
                    if (obj is int index)
                    {
                        this.ProductTabsList.All(def =>
                        {
                            def.TitleColor = def.Index == index ? Color.White : this.GetStaticResourceColor("colorMain");
                            def.BackgroundColor = def.Index == index ? this.GetStaticResourceColor("colorMain") : Color.Transparent;
                            return true;
                        });

                        // The OrderPosition change makes OnPropertyChanged reset CurrentPage to 1
                        // and reload orders for the new status.
                        this.OrderPosition = index;
                    }
                }
                catch (Exception ex)
                {
                    this.HideLoading();
                }
            });
        }

        #region 屬性
        /// <summary>
        /// Top-level tab, 0 to 2, as matched by the switch in RefreshViewData. A change resets
        /// paging and reloads, via OnPropertyChanged.
        /// </summary>
        private int _tabPosition = 0;
        public int TabPosition
        {
            get => _tabPosition;
            set => this.SetProperty(ref _tabPosition, value);
        }


        /// <summary>
        /// Set by RefreshViewData to show the queried date range.
        /// </summary>
        private string _DataRangeText = "";
        public string DataRangeText
        {
            get => _DataRangeText;
            set => this.SetProperty(ref _DataRangeText, value);
        }

        /// <summary>
        /// End of the query window. Every request starts at FilterTime.AddMonths(-6), which clamps
        /// the day: an end date on August 31 gives a start on the last day of February. A change
        /// reloads from page 1.
        /// </summary>
        private DateTime _FilterTime = DateTime.Today;
        public DateTime FilterTime
        {
            get => _FilterTime;
            set => this.SetProperty(ref _FilterTime, value);
        }

        /// <summary>
        /// One-based page number for the order request. RefreshViewOrderData derives IsStart from
        /// whether it is 1.
        /// </summary>
        private int _CurrentPage = 1;
        public int CurrentPage
        {
            get => _CurrentPage;
            set => this.SetProperty(ref _CurrentPage, value);
        }

        /// <summary>
        /// Set to true on tab or filter change, so NextCommand does nothing until a load reports
        /// more data.
        /// </summary>
        private bool _IsEnd;
        public bool IsEnd
        {
            get => _IsEnd;
            set => this.SetProperty(ref _IsEnd, value);
        }

        /// <summary>
        /// Written only by RefreshViewOrderData.
        /// </summary>
        private bool _IsStart;
        public bool IsStart
        {
            get => _IsStart;
            set => this.SetProperty(ref _IsStart, value);
        }

        public ICommand NextCommand { get; set; }
        public ICommand PreviousCommand { get; set; }

        #endregion


        #region 門票消費
        /// <summary>
        /// 門票消費Tabs位置
        /// </summary>
        private int _TicketPosition = 0;
        /// <summary>
        /// Ticket sub-tab: 0 shows the summary list, and 1 to 3 load filtered history in
        /// RefreshTicketHistoryPosition.
        /// </summary>
        public int TicketPosition
        {
            get => _TicketPosition;
            set => this.SetProperty(ref _TicketPosition, value);
        }

        /// <summary>
        /// 門票消費Tabs
        /// </summary>
        private ObservableCollection<TabObject> _TicketTabsList = new ObservableCollection<TabObject>();
        public ObservableCollection<TabObject> TicketTabsList
        {
            get => _TicketTabsList;
            set => this.SetProperty(ref _TicketTabsList, value);
        }

        /// <summary>
        /// 門票消費摘要
        /// </summary>
        private ObservableCollection<ITB_O_0605R_Data> _tickedList = new ObservableCollection<ITB_O_0605R_Data>();
        /// <summary>
        /// Ticket summary page from request 0605, shown when TicketPosition is 0.
        /// </summary>
        public ObservableCollection<ITB_O_0605R_Data> TickedList
        {
            get => _tickedList;
            set => this.SetProperty(ref _tickedList, value);
        }

        /// <summary>
        /// 門票消費履歷
        /// </summary>
        private ObservableCollection<ITB_O_0502R_Data> _TickedHistoryList = new ObservableCollection<ITB_O_0502R_Data>();
        /// <summary>
        /// Ticket history from request 0502; position 0 clears it.
        /// </summary>
        public ObservableCollection<ITB_O_0502R_Data> TickedHistoryList
        {
            get => _TickedHistoryList;
            set => this.SetProperty(ref _TickedHistoryList, value);
        }

        /// <summary>
        /// 是否無門票 資料
        /// </summary>
        private bool _IsTickedListEmpty = false;
        /// <summary>
        /// Shared by the summary and history views. RefreshTicketHistoryPosition writes it last, so
        /// it reflects whichever list the current sub-tab shows.
        /// </summary>
        public bool IsTickedListEmpty
        {
            get => _IsTickedListEmpty;
            set => this.SetProperty(ref _IsTickedListEmpty, value);
        }

        /// <summary>
        /// 門票消費詳細
        /// </summary>
        public ICommand TicketCommand { get; set; }

        /// <summary>
        /// 門票消費摘要換頁
        /// </summary>
        public ICommand TicketPageCommand  { get; set; }
        /// <summary>
        /// 門票消費Tab切換
        /// </summary>
        public ICommand TicketTabsCommand { get; set; }

        /// <summary>
        /// 門票消費摘要目前Index
        /// </summary>
        private int _TicketPageIndex = 1;
        /// <summary>
        /// The setter derives TicketIsStart: page 1 or below sets it true, and page 2 sets it
        /// false.
        /// </summary>
        public int TicketPageIndex
        {
            get => _TicketPageIndex;
            set { 
                // Assigned only after a successful summary load, so it always names a page that
                // actually loaded.
                this.SetProperty(ref _TicketPageIndex, value);
                this.TicketIsStart = value <= 1;
            }
        }

        private bool _TicketIsStart = true;
        public bool TicketIsStart
        {
            get => _TicketIsStart;
            set => this.SetProperty(ref _TicketIsStart, value);
        }

        /// <summary>
        /// Starts true, so the ticket Next button does nothing until a summary response reports
        /// isEnd false.
        /// </summary>
        private bool _TicketIsEnd = true;
        public bool TicketIsEnd
        {
            get => _TicketIsEnd;
            set => this.SetProperty(ref _TicketIsEnd, value);
        }

        public ICommand CertificateCommand { get; set; }

        #endregion


        #region 商城消費


        /// <summary>
        /// Holds the selected order tab's Index, which RefreshViewOrderData uses as the status code
        /// to match.
        /// </summary>
        private int _OrderPosition = 0;
        public int OrderPosition
        {
            get => _OrderPosition;
            set => this.SetProperty(ref _OrderPosition, value);
        }

        private ObservableCollection<TabObject> _ProductTabsList = new ObservableCollection<TabObject>();
        public ObservableCollection<TabObject> ProductTabsList
        {
            get => _ProductTabsList;
            set => this.SetProperty(ref _ProductTabsList, value);
        }

        /// <summary>
        /// The current page of orders exactly as fetched. ViewOrderList is the status-filtered
        /// subset that gets shown.
        /// </summary>
        private ObservableCollection<OrderStatusData> _RawOrderList = new ObservableCollection<OrderStatusData>();
        public ObservableCollection<OrderStatusData> RawOrderList
        {
            get => _RawOrderList;
            set => this.SetProperty(ref _RawOrderList, value);
        }

        private ObservableCollection<OrderStatusData> _ViewOrderList = new ObservableCollection<OrderStatusData>();
        public ObservableCollection<OrderStatusData> ViewOrderList
        {
            get => _ViewOrderList;
            set => this.SetProperty(ref _ViewOrderList, value);
        }

        private bool _IsViewOrderListEmpty = false;
        public bool IsViewOrderListEmpty
        {
            get => _IsViewOrderListEmpty;
            set => this.SetProperty(ref _IsViewOrderListEmpty, value);
        }

        /// <summary>
        /// 訂單明細
        /// </summary>
        public ICommand ProductCommand { get; set; }
        /// <summary>
        /// 商品消費Tab切換
        /// </summary>
        public ICommand ProductTabsCommand { get; set; }
        #endregion


        #region 點數見證
        private ObservableCollection<ITB_O_0117R_Data> _pointList = new ObservableCollection<ITB_O_0117R_Data>();
        public ObservableCollection<ITB_O_0117R_Data> PointList
        {
            get => _pointList;
            set => this.SetProperty(ref _pointList, value);
        }

        

        private bool _IsPointListEmpty = false;
        public bool IsPointListEmpty
        {
            get => _IsPointListEmpty;
            set => this.SetProperty(ref _IsPointListEmpty, value);
        }
        #endregion


        #region
        /// <summary>
        /// 更新資料
        /// </summary>
        private async Task<bool> RefreshTicketData()
        {
            try
            {
                await this.RefreshTicketSummaryData(this.TicketPageIndex);
                await this.RefreshTicketHistoryPosition(this.TicketPosition);

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Fetches one page of the ticket summary for the six-month window. HideLoading runs before
        /// the response is checked, so the re-login dialog is not covered by the indicator.
        /// </summary>
        private async Task<bool> RefreshTicketSummaryData(int pageIndex)
        {
            try
            {
                this.ShowLoading();
                ITB_O_0605R Res = await ApiCentre.Instance.Request0605(this.FilterTime.AddMonths(-6),this.FilterTime, pageIndex);
                this.HideLoading();

                // A message containing "token" is handled as a session conflict. Confirming the
                // dialog navigates with an absolute Prism path starting with "/", which replaces
                // the navigation stack with the login flow. A null message throws, and the method
                // returns false.
                if (Res.message.Contains("token") == true)
                {
                    DataCentre.Instance.ToastMessage(Res);
                    if (await this.PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消"))
                        await this.NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                }
                else if (Res.result == "0")
                {
                    // The page index and the end flag are updated only together with the list, so
                    // the pager stays consistent with what is shown.
                    this.TicketPageIndex = pageIndex;
                    this.TickedList = Res.list.ToObservableCollection();
                    this.IsTickedListEmpty = !this.TickedList.Any();
                    this.TicketIsEnd = Res.isEnd;
                }
                else
                {
                    DataCentre.Instance.ToastMessage(Res);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Maps the ticket sub-tab to the status code sent to request 0502, then sets the empty
        /// flag from the list that sub-tab shows. Position 0 clears the history because the summary
        /// list is shown instead. Any position outside 0 to 3 sends an empty status.
        /// </summary>
        private async Task<bool> RefreshTicketHistoryPosition(int position)
        {
            try
            {
                switch (position)
                {
                    case 0:
                        this.TickedHistoryList = new ObservableCollection<ITB_O_0502R_Data>();
                        this.IsTickedListEmpty = !this.TickedList.Any();
                        break;
                    case 1:
                        await this.RefreshTicketHistoryData("E");
                        this.IsTickedListEmpty = !this.TickedHistoryList.Any();
                        break;
                    case 2:
                        await this.RefreshTicketHistoryData("R");
                        this.IsTickedListEmpty = !this.TickedHistoryList.Any();
                        break;
                    case 3:
                        await this.RefreshTicketHistoryData("D");
                        this.IsTickedListEmpty = !this.TickedHistoryList.Any();
                        break;
                    default:
                        await this.RefreshTicketHistoryData("");
                        this.IsTickedListEmpty = !this.TickedHistoryList.Any();
                        break;
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Loads ticket history for one status over the six-month window. It replaces
        /// TickedHistoryList only on result "0" and leaves the empty flag to its caller.
        /// </summary>
        private async Task<bool> RefreshTicketHistoryData(string status)
        {
            try
            {
                this.ShowLoading();
                ITB_O_0502R Res = await ApiCentre.Instance.Request0502(this.FilterTime.AddMonths(-6),this.FilterTime,status);
                this.HideLoading();

                if (Res.message.Contains("token") == true)
                {
                    DataCentre.Instance.ToastMessage(Res);
                    if (await this.PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消"))
                        await this.NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                }
                else if (Res.result == "0")
                {
                    this.TickedHistoryList = Res.list.ToObservableCollection();
                }
                else
                {
                    DataCentre.Instance.ToastMessage(Res);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }


        /// <summary>
        /// The argument is the page number, sent as a string first parameter to request 0602. On
        /// success each record is mapped to an OrderStatusData. A missing logo falls back to the
        /// local image name "icon_bottomnavi_sales", and every card starts expanded.
        /// </summary>
        private async Task<bool> RefreshRawOrderData(int pageCount)
        {
            try
            {
                this.ShowLoading();
                ITB_O_0602R Res = await ApiCentre.Instance.Request0602(pageCount.ToString(),this.FilterTime.AddMonths(-6),this.FilterTime);
                this.HideLoading();

                if (Res.message.Contains("token") == true)
                {
                    DataCentre.Instance.ToastMessage(Res);
                    if (await this.PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消"))
                        await this.NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                }
                else if (Res.result == "0")
                {
                    this.RawOrderList = Res.list.Select(s => new OrderStatusData()
                    {
                        ID = s.id,
                        CompanyID = s.compId,
                        CompanyName = s.compName,
                        CompanyLogo = String.IsNullOrEmpty(s.compLogo) ? "icon_bottomnavi_sales" : s.compLogo,
                        OrderTime = s.saleTime,
                        ViewPoint = s.totPoint,
                        ViewPrice = s.totPrice,
                        PaymentType = s.PaymentType,
                        PaymentStatus = s.PaymentStatus,
                        DetailCount = s.totCount,
                        IsExpand = true,
                        SaleRecNo = s.saleRecNo,
                        Status = s.status
                    }).ToList().ToObservableCollection();
                    // Filters the new page to the selected status and sets the paging flags.
                    // IsStart is true only while CurrentPage is 1.
                    this.RefreshViewOrderData(this.CurrentPage == 1, Res.isEnd);
                }
                else
                {
                    DataCentre.Instance.ToastMessage(Res);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Keeps only the orders whose Status string equals OrderPosition as text; with
        /// OrderPosition 4, only Status "4" remains. Filtering covers the fetched page only, so a
        /// page can show no rows while IsEnd is still false.
        /// </summary>
        private void RefreshViewOrderData(bool isStart, bool isEnd)
        {
            try
            {
                var compareStatus = new List<string>()
                {
                    this.OrderPosition.ToString()
                };

                // An empty RawOrderList skips the filter and yields a fresh empty list.
                if (compareStatus.Any() && this.RawOrderList.Any())
                    this.ViewOrderList = this.RawOrderList.Where(f =>
                    {
                        return compareStatus.Contains(f.Status);

                    }).ToList().ToObservableCollection();
                else
                    this.ViewOrderList = new ObservableCollection<OrderStatusData>();

                this.IsViewOrderListEmpty = !this.ViewOrderList.Any();

                Task.Delay(1000);  
                this.IsStart = isStart;
                this.IsEnd = isEnd;
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Loads points records for the whole six-month window, with no page parameter. It then
        /// sets IsEnd from the response, so paging commands just re-request the same window.
        /// </summary>
        private async Task<bool> RefreshPointRecord()
        {
            try
            {
                this.ShowLoading();
                ITB_O_0117R Res = await ApiCentre.Instance.Request0117(this.FilterTime.AddMonths(-6), this.FilterTime);
                this.HideLoading();

                if (Res.message.Contains("token") == true)
                {
                    DataCentre.Instance.ToastMessage(Res);
                    if (await this.PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消"))
                        await this.NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                }
                else if (Res.result == "0")
                {
                    this.PointList = Res.list.ToObservableCollection();
                    this.IsPointListEmpty = !this.PointList.Any();
                    this.IsEnd = Res.isEnd;
                }
                else
                {
                    DataCentre.Instance.ToastMessage(Res);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 更新資料
        /// </summary>
        private async void RefreshViewData()
        {
            try
            {
                this.IsViewOrderListEmpty = false;
                this.IsTickedListEmpty = false;
                this.IsPointListEmpty = false;
                this.DataRangeText = $"查詢 {this.FilterTime.AddMonths(-6).ToString("yyyy/MM/dd")} 到 {this.FilterTime.ToString("yyyy/MM/dd")} 結果如下";

                // Each case loads only the active tab, then empties the other tabs' lists and
                // clears their empty flags, so hidden tabs hold no stale rows.
                switch (TabPosition)
                {
                    case 0:
                        await RefreshTicketData();
                        this.ViewOrderList = new ObservableCollection<OrderStatusData>();
                        this.PointList = new ObservableCollection<ITB_O_0117R_Data>();
                        this.IsViewOrderListEmpty = false;
                        this.IsPointListEmpty = false;
                        break;
                    case 1:
                        // Loading page 1 (any reload, or paging back to it) goes back to the first
                        // status tab; the other pages keep the selected one.
                        if (this.CurrentPage == 1)
                            this.ProductTabsCommand.Execute(0);
                        await RefreshRawOrderData(this.CurrentPage);
                        this.TickedHistoryList = new ObservableCollection<ITB_O_0502R_Data>();
                        this.PointList = new ObservableCollection<ITB_O_0117R_Data>();
                        this.IsTickedListEmpty = false;
                        this.IsPointListEmpty = false;
                        break;
                    case 2:
                        await RefreshPointRecord();
                        this.TickedHistoryList = new ObservableCollection<ITB_O_0502R_Data>();
                        this.ViewOrderList = new ObservableCollection<OrderStatusData>();
                        this.IsTickedListEmpty = false;
                        this.IsViewOrderListEmpty = false;
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Calls the base first so bound views hear the change before any reload starts. Setting
        /// IsEnd or CurrentPage below re-enters this method, but those names match no branch here.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            try
            {
                // Tab and filter changes reset to page 1 and mark the end, so Next does nothing
                // until fresh data arrives.
                if (args.PropertyName == nameof(this.TabPosition))
                {
                    this.IsEnd = true;
                    this.CurrentPage = 1;
                    this.RefreshViewData();
                }
                else
                if (args.PropertyName == nameof(this.FilterTime))
                {
                    this.IsEnd = true;
                    this.CurrentPage = 1;
                    this.RefreshViewData();
                }
                else
                if (args.PropertyName == nameof(this.TicketPosition))
                {
                    // Reloads only the ticket history and empty flag, leaving the summary page as
                    // it is. The returned task is not awaited.
                    this.RefreshTicketHistoryPosition(this.TicketPosition);
                }
                else
                if (args.PropertyName == nameof(this.OrderPosition))
                {
                    this.CurrentPage = 1;
                    // A status change restarts order paging at page 1 and refetches from the
                    // server before the new filter is applied.
                    this.RefreshRawOrderData(this.CurrentPage);
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Raising the TabPosition change here forces a load even when the value is unchanged, for
        /// example on a first visit that stays at 0. Any other navigation mode loads nothing.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                if (parameters.GetNavigationMode() == NavigationMode.New)
                {
                    // A new navigation may pass the starting tab as an int under the key
                    // "TabPosition". A missing key, or a value of another type, keeps the current
                    // tab.
                    if (parameters.ContainsKey(nameof(this.TabPosition)))
                    {
                        if (parameters[nameof(this.TabPosition)] is int m)
                            this.TabPosition = m;
                    }

                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.TabPosition)));
                }
                else
                if (parameters.GetNavigationMode() == NavigationMode.Back)
                {
                    // Coming back from a detail page reloads the current tab from page 1.
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.TabPosition)));
                }
            }
            catch (Exception ex)
            { }
        }
    }
}
