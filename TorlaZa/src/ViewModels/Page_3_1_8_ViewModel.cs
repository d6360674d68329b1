/*
 * Drives a payment-confirmation page. On navigation it gets a sale record number, either directly
 * from a SaleRecNo parameter or by confirming a LINE Pay link through Request0403. It then asks
 * Request0810 for that sale's status and fills the cart rows, and fills the recommended products
 * from Request0813. PaymentFail holds the server's payStatus, or 2 after an error response, and
 * steers the rest: 0 starts a polling loop of about 31 seconds, and any other value stops it.
 * ConfirmCommand also picks its destination from PaymentFail and forwards SaleRecNo, which both
 * navigation and polling write.
 */
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;

namespace TorlaZa.ViewModels
{
    public class Page_3_1_8_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// Starts at -1, so neither the polling condition (0) nor ConfirmCommand's special case (2)
        /// holds before the first status response.
        /// </summary>
        private int _PaymentFail = -1;
        public int PaymentFail
        {
            get { return _PaymentFail; }
            set { SetProperty(ref _PaymentFail, value); }
        }

        /// <summary>
        /// Set to 1 when Request0813 returns at least one product and to -1 when it returns none;
        /// left unchanged if that request fails.
        /// </summary>
        private int _顯示推薦商品 = -1;
        public int 顯示推薦商品
        {
            get { return _顯示推薦商品; }
            set { SetProperty(ref _顯示推薦商品, value); }
        }

        private string _PointInfo = "";
        public string PointInfo
        {
            get { return _PointInfo; }
            set { SetProperty(ref _PointInfo, value); }
        }

        private double _ticketHeight;
        public double TicketHeight
        {
            get { return _ticketHeight; }
            set { SetProperty(ref _ticketHeight, value); }
        }
        /// <summary>
        /// Set when the page is opened with a sale number, after a LINE Pay confirmation (a failed
        /// one only when it still returns a number), and when automatic polling starts.
        /// ConfirmCommand forwards it as ShopSaleRecNo.
        /// </summary>
        public string SaleRecNo { get; set; }
        public ICommand CartCommand { get; set; }
        public ICommand ProductCommand { get; set; }
        public ICommand CartExpandCommand { get; set; }
        public ICommand ConfirmCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        private ObservableCollection<ProductObject> _productItems;
        public ObservableCollection<ProductObject> ProductItems
        {
            get { return _productItems; }
            set { SetProperty(ref _productItems, value); }
        }

        private ObservableCollection<CartData> _CartList;
        public ObservableCollection<CartData> CartList
        {
            get { return _CartList; }
            set { SetProperty(ref _CartList, value); }
        }

        private CartData _HeadShop;
        public CartData HeadShop
        {
            get { return _HeadShop; }
            set { SetProperty(ref _HeadShop, value); }
        }

        /// <summary>
        /// Countdown text that the polling loop rewrites each second, then replaces with a notice
        /// if polling ends while the status is still 0.
        /// </summary>
        private string _PaymentCheckStatus;
        public string PaymentCheckStatus
        {
            get { return _PaymentCheckStatus; }
            set { SetProperty(ref _PaymentCheckStatus, value); }
        }

        private bool _CartExpand;
        public bool CartExpand
        {
            get { return _CartExpand; }
            set { SetProperty(ref _CartExpand, value); }
        }

        public Page_3_1_8_ViewModel(
            INavigationService navigationService
            , IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "付款確認中";
            #region init
            // Negative value scaled from the base class's BasicSpace, e.g. BasicSpace 2 gives
            // -580.
            TicketHeight = BasicSpace * 290 * -1;
            #endregion init
            #region Life Cycle
            #region Appearing
            AppearingCommand = new DelegateCommand(() =>
            {

            });
            #endregion Appearing
            #endregion Life Cycle

            #region cell single click
            // Only ProductObject arguments navigate, and anything else is ignored. The relative
            // path pushes both pages onto the current stack with the product ID as id. Exceptions
            // are swallowed.
            ProductCommand = new DelegateCommand<object>(async (obj) =>
            {
                try
                {
                    if (obj is ProductObject shopObject)
                    {
                        var param = new NavigationParameters
                        {
                            {"id", shopObject.ID }
                        };
                        await NavigationService.NavigateAsync("Page_3_1_1/Page_3_1_2", param);
                    }
                }
                catch (Exception ex)
                {
                }
            });
            #endregion cell single click

            this.ConfirmCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // PaymentFail is 2 either from the server's payStatus or after an error
                    // response handled in this class. The sale number then goes along as
                    // ShopSaleRecNo, and it is null if none was ever set.
                    if (PaymentFail == 2)
                    {
                        var param = new NavigationParameters();
                        param.Add("ShopSaleRecNo", this.SaleRecNo);
                        await NavigationService.NavigateAsync($"/NavigationPage/Page_1_1_1/Page_2_6_1", param);
                    }
                    else
                    {
                        // The leading slash makes Prism navigate absolutely, rebuilding the stack
                        // from NavigationPage instead of pushing onto it.
                        await NavigationService.NavigateAsync($"/NavigationPage/Page_1_1_1/");
                    }
                }
                catch (Exception ex)
                {
                }
            });

            this.CancelCommand = new DelegateCommand(async () =>
            {
                try
                {
                    await NavigationService.NavigateAsync($"/NavigationPage/Page_1_1_1/");
                }
                catch (Exception ex)
                {
                }
            });

            CartExpandCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // One-way: the command only ever opens the cart list.
                    CartExpand = true;
                }
                catch (Exception ex)
                {
                }
            });
        }

        /// <summary>
        /// Defaults give an unset image a fixed image name, and they give points and discount empty
        /// text rather than null.
        /// </summary>
        public class ProductSuggestData : BaseBindableClass
        {
            public string Image { get; set; } = "logo_ELMEVEX";
            public string Content { get; set; }
            public string Point { get; set; } = "";
            public string Discount { get; set; } = "";
        }

        /// <summary>
        /// One row per Request0810 list item. Strings default to empty and the point label starts
        /// visible, so a bare row still binds without nulls.
        /// </summary>
        public class CartData : BaseBindableClass
        {
            private string _Title = "";
            public string Title
            {
                get { return _Title; }
                set { SetProperty(ref _Title, value); }
            }

            private string _Image = "";
            public string Image
            {
                get { return _Image; }
                set { SetProperty(ref _Image, value); }
            }

            private string _Note = "";
            public string Note
            {
                get { return _Note; }
                set { SetProperty(ref _Note, value); }
            }

            private bool _ViewPointVisible = true;
            public bool ViewPointVisible
            {
                get { return _ViewPointVisible; }
                set { SetProperty(ref _ViewPointVisible, value); }
            }

            private string _ViewPoint = "";
            public string ViewPoint
            {
                get { return _ViewPoint; }
                set { SetProperty(ref _ViewPoint, value); }
            }

            private string _ViewPrice = "";
            public string ViewPrice
            {
                get { return _ViewPrice; }
                set { SetProperty(ref _ViewPrice, value); }
            }

            private string _Quantity = "";
            public string Quantity
            {
                get { return _Quantity; }
                set { SetProperty(ref _Quantity, value); }
            }
        }

        /// <summary>
        /// Fetches the sale's status and rebuilds the page from it; the loading overlay covers only
        /// the Request0810 call. Returns false only when an exception is thrown, hiding the overlay
        /// again. It returns true otherwise, even when the server reports an error, so callers read
        /// PaymentFail rather than the return value.
        /// </summary>
        public async Task<bool> CheckPaymentStatusAndRefreshView(string saleRecNo)
        {
            try
            {
                ShowLoading("", "", true);
                var resultStatus = await ApiCentre.Instance.Request0810(new ITB_O_0810()
                {
                    saleRecNo = saleRecNo
                });
                HideLoading();

                if (resultStatus.result == "0")
                {
                    // Setting this from payStatus is what ends the polling loop once the server
                    // reports anything but 0.
                    PaymentFail = resultStatus.payStatus;
                    // Deferred query: FirstOrDefault and ToList each run the projection. HeadShop
                    // is therefore a separate CartData from CartList's first row, and it is null
                    // when the list is empty. Note joins style and size with " / " only when both
                    // are present: "Red" and "M" give "Red / M", while an empty style and "M" give
                    // "M". Amounts of zero or less show as empty text, and the point label hides
                    // only when amount_point is exactly 0.
                    var items = resultStatus.list.Select(s => new CartData()
                    {
                        Image = s.product_image,
                        Title = s.product_title,
                        Quantity = s.qty.ToString(),
                        Note = s.style + (!string.IsNullOrEmpty(s.style) && !string.IsNullOrEmpty(s.size) ? " / " : "") + s.size,
                        ViewPrice = s.amount > 0 ? s.amount.ToString() : "",
                        ViewPoint = s.amount_point > 0 ? s.amount_point.ToString() : "",
                        ViewPointVisible = s.amount_point != 0,
                    });
                    HeadShop = items.FirstOrDefault();
                    CartList = items.ToList().ToObservableCollection();
                    PointInfo = $"剩餘轉運幣 {resultStatus.bnsPoint} 點";

                    #region Cart&Order&Shop list
                    // Recommended products are fetched only after a successful status response.
                    var responseEntity = await ApiCentre.Instance.Request0813(new ITB_O_0813()
                    {
                    });

                    if (responseEntity.result == "0")
                    {
                        // ViewTitle appears only for products with points: a ViewPoint of 0 gives
                        // an empty title even when ViewPriceTitle is set.
                        this.ProductItems = responseEntity.list.Select(s => new ProductObject()
                        {
                            ID = s.id,
                            Image = s.image,
                            Name = s.title,
                            ViewPrice = s.ViewPrice > 0 ? s.ViewPrice.ToString() : "",
                            ViewPoint = s.ViewPoint > 0 ? s.ViewPoint.ToString() : "",
                            ViewTitle = s.ViewPoint > 0 ? s.ViewPriceTitle : "",
                        }).ToList().ToObservableCollection();


                        if (ProductItems.Count > 0)
                        {
                            顯示推薦商品 = 1;
                        }
                        else
                        {
                            顯示推薦商品 = -1;
                        }
                    }

                    #endregion Cart&Order&Shop list
                }
                else
                {
                    // Any result other than "0" is an error response. Its message is toasted, and
                    // forcing PaymentFail to 2 also stops polling.
                    DataCentre.Instance.ToastMessage(resultStatus.message, false);
                    PaymentFail = 2;
                }
                return true;
            }
            catch (Exception ex)
            {
                HideLoading();
                return false;
            }
        }

        /// <summary>
        /// async void, so callers cannot await it and exceptions end in the catch. It loops until
        /// about 31 seconds pass or PaymentFail leaves 0, waking every 250 ms. (endTime -
        /// now).Seconds is the seconds part of the remaining time and counts 30 down to 0.
        /// progressTime starts at 0, so the first pass at 30 already counts as a change.
        /// </summary>
        public async void CheckPaymentStatusAutomatically(string saleRecNo)
        {
            try
            {
                this.SaleRecNo = saleRecNo;
                var progressTime = 0;
                var endTime = DateTime.Now.AddSeconds(31);
                //人為 3秒刷新頁面 or 預設31秒時間去確認是否有付款成功
                while (DateTime.Now < endTime && PaymentFail == 0)
                {
                    // Reacts once per whole-second change. Multiples of 3 (30, 27 … 3, 0) trigger
                    // up to 11 status checks. These checks are not awaited, so the countdown keeps
                    // running while requests are in flight, and PaymentFail may change between
                    // iterations.
                    if (progressTime != (endTime - DateTime.Now).Seconds)
                    {
                        progressTime = (endTime - DateTime.Now).Seconds;
                        PaymentCheckStatus = $"付款確認中({progressTime})";
                        if (progressTime % 3 == 0)
                        {
                            CheckPaymentStatusAndRefreshView(saleRecNo);
                        }
                    }
                    await Task.Delay(250);
                }

                // A final awaited check decides the outcome. If the status is still 0, the alert
                // is shown and, after it is dismissed, the app navigates to Page_5_3_1 with
                // TabPosition 1.
                if (PaymentFail == 0)
                {
                    await CheckPaymentStatusAndRefreshView(saleRecNo);
                    if (PaymentFail == 0)
                    {
                        PaymentCheckStatus = $"目前暫時尚未收到{Environment.NewLine}銀行的付款確認資訊";
                        await PageDialogService.DisplayAlertAsync("", "支付商尚未回應此筆交易，請至消費紀錄確認付款狀態", "前往消費紀錄");
                        var param = new NavigationParameters();
                        param.Add("TabPosition", 1);
                        await NavigationService.NavigateAsync($"/NavigationPage/Page_1_1_1/Page_5_1_1/Page_5_3_1", param);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// A LinePayLinkData under "Line" takes priority over a plain "SaleRecNo" string. With
        /// neither, it only hides the loading overlay.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                // The LINE Pay fields go to Request0403. On success, the returned sale number
                // drives the same status check and polling as the SaleRecNo route.
                if (parameters.ContainsKey("Line") && parameters["Line"] is LinePayLinkData param)
                {
                    var lineResult = await ApiCentre.Instance.Request0403(new ITB_O_0403()
                    {
                        type = param.Type,
                        orderId = param.OrderId,
                        amount = param.Amount,
                        transactionId = param.TransactionId

                    });
                    if (lineResult.result == "0")
                    {
                        this.SaleRecNo = lineResult.saleRecNo;
                        await CheckPaymentStatusAndRefreshView(lineResult.saleRecNo);
                        if (PaymentFail == 0)
                        {
                            // Not awaited, so polling continues after OnNavigatedTo returns.
                            CheckPaymentStatusAutomatically(lineResult.saleRecNo);
                        }
                    }
                    else
                    {
                        // PaymentFail becomes 2 without any status request. The sale number is
                        // kept only when one is returned, so ConfirmCommand can still forward it.
                        DataCentre.Instance.ToastMessage(lineResult.message, false);
                        PaymentFail = 2;
                        if (!string.IsNullOrEmpty(lineResult.saleRecNo))
                        {
                            this.SaleRecNo = lineResult.saleRecNo;
                        }
                    }
                }
                else if (parameters.ContainsKey("SaleRecNo") && parameters["SaleRecNo"] is string saleRecNo)
                {
                    this.SaleRecNo = saleRecNo;
                    await CheckPaymentStatusAndRefreshView(saleRecNo);
                    if (PaymentFail == 0)
                    {
                        CheckPaymentStatusAutomatically(saleRecNo);
                    }
                }
                else
                {
                    HideLoading();
                }
            }
            catch (Exception ex)
            {
                HideLoading();
            }
        }
    }
}
