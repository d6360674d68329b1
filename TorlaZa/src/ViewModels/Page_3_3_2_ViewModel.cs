using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;
#if false // namespaces this app does not have
using TorlaZa.Support;
#endif
using TorlaZa.Views;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Lists one page of the user's orders from Request0811 and shows only those whose status
    /// matches the selected tab.
    /// </summary>
    public class Page_3_3_2_ViewModel : Page_Base_ViewModel
    {
        private int _TabPosition;
        private int _ViewOrderListStatus;
        private System.Collections.ObjectModel.ObservableCollection<OrderStatusData> _ViewOrderList = new System.Collections.ObjectModel.ObservableCollection<OrderStatusData>();

        /// <summary>
        /// Pages are 1-based. After each successful load this is overwritten with the server's
        /// CurrentPage, so the server decides the page actually shown.
        /// </summary>
        public int CurrentPage { get; set; } = 1;
        public int TabPosition
        {
            get { return _TabPosition; }
            set { SetProperty(ref _TabPosition, value); }
        }

        public int ViewOrderListStatus
        {
            get { return _ViewOrderListStatus; }
            set { SetProperty(ref _ViewOrderListStatus, value); }
        }

        public System.Collections.ObjectModel.ObservableCollection<OrderStatusData> OrderList { get; set; } = new System.Collections.ObjectModel.ObservableCollection<OrderStatusData>();

        public System.Collections.ObjectModel.ObservableCollection<OrderStatusData> ViewOrderList
        {
            get { return _ViewOrderList; }
            set { SetProperty(ref _ViewOrderList, value); }
        }

        public ICommand OrderDetailCommand { get; set; }
        public ICommand ShoppingRecordCommand { get; set; }
        public ICommand OrderListExpandCommand { get; set; }
        public ICommand PreviousPageCommand { get; set; }
        public ICommand NextPageCommand { get; set; }

        /// <summary>
        /// Set from the server's isEnd flag. While it is true, NextPageCommand sends no request.
        /// </summary>
        public bool IsEnd { get; set; } = false;

        public Page_3_3_2_ViewModel(INavigationService navigationService,
                                    IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "訂單狀態";

            AppearingCommand = new DelegateCommand(async () =>
            {
                // Every appearance reloads page 1, whatever page was shown before. UpdateOrderList
                // is async void and is not awaited, so the command returns before the data
                // arrives.
                UpdateOrderList(1);
            });

            DisappearingCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // Both collections are replaced on leaving, so the screen starts empty until
                    // the next load completes.
                    ViewOrderList = new System.Collections.ObjectModel.ObservableCollection<OrderStatusData>();
                    OrderList = new System.Collections.ObjectModel.ObservableCollection<OrderStatusData>();
                }
                catch (Exception)
                { }
            });

            OrderDetailCommand = new DelegateCommand<object>(async obj =>
            {
                var vm = obj as OrderStatusData;
                if (vm != null)
                {
                    NavigationParameters naviParam = new NavigationParameters();
                    naviParam.Add("OrderDetail", vm);

                    await NavigationService.NavigateAsync($"Page_3_3_3", parameters: naviParam);
                }
            });

            OrderListExpandCommand = new DelegateCommand(async () => 
            {
                try
                {
                    // Toggle rule: if any item is collapsed, expand all; only when every item is
                    // expanded, collapse all. An empty list takes the collapse branch and changes
                    // nothing.
                    if (ViewOrderList.Any(a => !a.IsExpand))
                    {
                        // All() is used only to visit each item. The lambda always returns true so
                        // the walk never stops early.
                        ViewOrderList.All(def => {
                            def.IsExpand = true;
                            return true;
                        });
                    }
                    else
                    {
                        ViewOrderList.All(def => {
                            def.IsExpand = false;
                            return true;
                        });
                    }
                }
                catch (Exception)
                { }
            });

            ShoppingRecordCommand = new DelegateCommand(() =>
            {
                try
                {
                    NavigationParameters naviParam = new NavigationParameters();
                    // Passed to the purchase record page as its tab index.
                    naviParam.Add("TabPosition", 1);

                    // The path starts with "/", so the navigation stack is rebuilt from the root
                    // rather than pushed onto.
                    NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1/Page_5_3_1", naviParam);
                }
                catch (Exception)
                { }
            });

            PreviousPageCommand = new DelegateCommand(() => 
            {
                try
                {
                    // Never requests a page below 1.
                    if (CurrentPage > 1)
                    {
                        UpdateOrderList(CurrentPage - 1);
                    }
                }
                catch (Exception)
                { }
            });

            NextPageCommand = new DelegateCommand(() => 
            {
                try
                {
                    if (!IsEnd)
                    {
                        UpdateOrderList(CurrentPage + 1);
                    }
                }
                catch (Exception)
                { }
            });

        }

        /// <summary>
        /// Loads the given page, then re-applies the tab filter. Overlapping calls are not
        /// serialised, so the response that arrives last decides OrderList and CurrentPage.
        /// </summary>
        public async void UpdateOrderList(int pageCount) 
        {
            try
            {
                ShowLoading();
                var resp = await ApiCentre.Instance.Request0811(pageCount);
                HideLoading();

                // Only "0" counts as success. Any other result shows the server message and leaves
                // the current lists as they were.
                if (resp.result == "0")
                {
                    IsEnd = resp.isEnd;
                    CurrentPage = resp.CurrentPage;

                    // Zero or negative totals become "" so nothing is displayed; e.g. total_point
                    // 120 gives "120", total_point 0 gives "". A null or empty image falls back to
                    // the default icon. IsExpand is reset to true on every load.
                    OrderList = resp.list.Select(s => new OrderStatusData
                    {
                        ID = s.id,
                        OrderTime = s.time,
                        ViewPoint = s.total_point > 0 ? s.total_point.ToString() : "",
                        ViewPrice = s.total_amount > 0 ? s.total_amount.ToString() : "",
                        CompanyName = s.company_name,
                        CompanyLogo = string.IsNullOrEmpty(s.company_image) ? "icon_bottomnavi_sales" : s.company_image,
                        PaymentType = s.PaymentType,
                        DetailCount = s.detail_count.ToString(),
                        IsExpand = true,
                        SaleRecNo = s.sale_rec_no,
                        Status = s.status,
                        StatusHistory = s.status_history
                    }).ToList().ToObservableCollection();

                    // Paging is not per tab. A page holds orders of all statuses and the tab
                    // filter runs on the client, so a tab can be empty while other pages hold
                    // matching orders.
                    SetViewOrderListData();
                }
                else
                {
                    DataCentre.Instance.ToastMessage(resp);
                }
            }
            catch (Exception)
            { }
        }

        public void SetViewOrderListData() 
        {
            try
            {
                List<string> compareStatus = new List<string>();
                //0：主選單為「待付款」
                //2：主選單為「處理中」
                //3：主選單為「待取貨」
                //1：主選單為「已完成」
                //5：主選單為「已退款」且退款狀態為「待確認」與「已同意」
                //6：主選單為「已退款」且退款狀態為「已退款」

                switch (TabPosition)
                {
                    // Tab index to status code: tab 0→"0", 1→"2", 2→"3", 3→"1", 4→"5" and "6". Any
                    // other TabPosition leaves compareStatus empty, which yields an empty list.
                    case 0:
                        compareStatus = new List<string> { "0" };
                        break;
                    case 1:
                        compareStatus = new List<string> { "2" };
                        break;
                    case 2:
                        compareStatus = new List<string> { "3" };
                        break;
                    case 3:
                        compareStatus = new List<string> { "1" };
                        break;
                    case 4:
                        compareStatus = new List<string> { "5", "6" };
                        break;
                }

                if (compareStatus.Any() && OrderList.Any())
                {
                    ViewOrderList = OrderList.Where(f => compareStatus.Contains(f.Status)).ToList().ToObservableCollection();
                }
                else
                {
                    ViewOrderList = new System.Collections.ObjectModel.ObservableCollection<OrderStatusData>();
                }

                // 0 means there are items to show and 2 means the filtered list is empty; no other
                // value is set here.
                ViewOrderListStatus = ViewOrderList.Any() ? 0 : 2;
            }
            catch (Exception)
            { }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            try
            {
                // Switching tabs only re-filters the page already loaded; no request is sent.
                if (args.PropertyName == nameof (TabPosition))
                {
                    SetViewOrderListData();
                }
            }
            catch (Exception)
            { }
        }
    }

    /// <summary>
    /// Row model for the order list. The string fields default to "" and the logo to the default
    /// icon, so bindings never receive null for them before assignment.
    /// </summary>
    public class OrderStatusData : BaseBindableClass
    {
        private string _CompanyLogo = "icon_bottomnavi_sales";
        private string _CompanyName = "";
        private string _SaleRecNo = "";
        private string _OrderTime = "";
        private string _ViewPrice = "";
        private string _ViewPoint = "";
        private string _PaymentType = "";
        private string _PaymentStatus = "";
        private bool _IsExpand = true;
        private Dictionary<string, string> _StatusHistory = new Dictionary<string, string>();

        public string ID { get; set; }

        public string CompanyID { get; set; }

        public string CompanyLogo
        {
            get { return _CompanyLogo; }
            set { SetProperty(ref _CompanyLogo, value); }
        }

        public string CompanyName
        {
            get { return _CompanyName; }
            set { SetProperty(ref _CompanyName, value); }
        }

        public string SaleRecNo
        {
            get { return _SaleRecNo; }
            set { SetProperty(ref _SaleRecNo, value); }
        }

        public string OrderTime
        {
            get { return _OrderTime; }
            set { SetProperty(ref _OrderTime, value); }
        }

        public string ViewPrice
        {
            get { return _ViewPrice; }
            set { SetProperty(ref _ViewPrice, value); }
        }

        public string ViewPoint
        {
            get { return _ViewPoint; }
            set { SetProperty(ref _ViewPoint, value); }
        }

        public string PaymentType
        {
            get { return _PaymentType; }
            set { SetProperty(ref _PaymentType, value); }
        }

        public string PaymentStatus
        {
            get { return _PaymentStatus; }
            set { SetProperty(ref _PaymentStatus, value); }
        }

        public bool IsExpand
        {
            get { return _IsExpand; }
            set { SetProperty(ref _IsExpand, value); }
        }

        /// <summary>
        /// Plain property without change notification; it is only read when filtering, and it is
        /// compared against the tab status codes.
        /// </summary>
        public string Status { get; set; }

        public Dictionary<string, string> StatusHistory
        {
            get { return _StatusHistory; }
            set { SetProperty(ref _StatusHistory, value); }
        }

        public string DetailCount { get; set; }
    }
}
