/*
 * Summarises a ticket order passed in by navigation and turns it into a payment request.
 * OnNavigatedTo stores the picked ticket kinds, the order data and the seat list, but only when
 * all three arrive with the expected types, and then fills the bindable display properties. It
 * also starts RefreshDiscountOpt without awaiting it, so the point-discount fields may update
 * after the rest of the page. DiscountCommand flips DiscountOpt, whose setter recomputes
 * TotalAmount from FullAmount and DiscountAmount, and TotalAmount's setter rebuilds TicketTotal.
 * SubmitCommand reads the stored data, builds an ITB_O_0307 request and navigates to one of two
 * pages, using the same processing-fee test that sets SubmitText.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;
using TorlaZa.ViewModels;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    #region PageVM
    /// <summary>
    /// Within this class, most display properties are written once in OnNavigatedTo. Only
    /// DiscountOpt, DiscountAmount and TotalAmount change afterwards, and each of their setters
    /// cascades into other properties.
    /// </summary>
    public class Page_2_1_5_ViewModel : Page_Base_ViewModel
    {
        #region 發票開關
        public System.Windows.Input.ICommand SubmitCommand { get; set; }

        /// <summary>
        /// Default label. OnNavigatedTo replaces it with "開立發票" or "前往付款", depending on whether any
        /// selected ticket kind has a processing fee above 0.
        /// </summary>
        private string _SubmitText = "開立發票";
        public string SubmitText
        {
            get { return _SubmitText; }
            set { SetProperty(ref _SubmitText, value); }
        }
        #endregion

        #region 查詢 - 「起、 終點」
        private string _StartPoint = "";
        public string StartPoint
        {
            get { return _StartPoint; }
            set { SetProperty(ref _StartPoint, value); }
        }

        private string _EndPoint = "";
        public string EndPoint
        {
            get { return _EndPoint; }
            set { SetProperty(ref _EndPoint, value); }
        }

        /// <summary>
        /// Holds an image name: "icon_ticket_day" when OrderData.isDay is true, otherwise
        /// "icon_btn_to".
        /// </summary>
        private string _StartEndContactImage = "";
        public string StartEndContactImage
        {
            get { return _StartEndContactImage; }
            set { SetProperty(ref _StartEndContactImage, value); }
        }

        /// <summary>
        /// Starts at 25, but the constructor overwrites it with 車票起訖文字大小, and OnNavigatedTo may
        /// shrink it for long route text.
        /// </summary>
        private double _StartEndPointFontSize = 25;
        public double StartEndPointFontSize
        {
            get { return _StartEndPointFontSize; }
            set { SetProperty(ref _StartEndPointFontSize, value); }
        }
        #endregion

        #region 查詢 - 「發車時間及地點」
        /// <summary>
        /// Empty for isDay orders; otherwise the departure time followed by a fixed label.
        /// </summary>
        private FormattedString _StartPointInfo = "";
        public FormattedString StartPointInfo
        {
            get { return _StartPointInfo; }
            set { SetProperty(ref _StartPointInfo, value); }
        }
        #endregion

        #region 查詢 - 「出發日期」「車內設備」
        private string _StartDate = "";
        public string StartDate
        {
            get { return _StartDate; }
            set { SetProperty(ref _StartDate, value); }
        }

        /// <summary>
        /// The three filter flags stay true until OnNavigatedTo copies HasWIFI, HasUSB and HasWC
        /// from the order.
        /// </summary>
        private bool _FilterWIFI = true;
        public bool FilterWIFI
        {
            get { return _FilterWIFI; }
            set { SetProperty(ref _FilterWIFI, value); }
        }

        private bool _FilterUSB = true;
        public bool FilterUSB
        {
            get { return _FilterUSB; }
            set { SetProperty(ref _FilterUSB, value); }
        }

        private bool _FilterWC = true;
        public bool FilterWC
        {
            get { return _FilterWC; }
            set { SetProperty(ref _FilterWC, value); }
        }

        /// <summary>
        /// Either the seat numbers joined with "、" or a count of seats, depending on
        /// OrderData.AssignSeat.
        /// </summary>
        private string _SeatsInfo = "";
        public string SeatsInfo
        {
            get { return _SeatsInfo; }
            set { SetProperty(ref _SeatsInfo, value); }
        }
        #endregion

        #region 票種 - 「小記」
        /// <summary>
        /// Sum of base ticket prices plus a per-kind breakdown, both built in OnNavigatedTo.
        /// </summary>
        private FormattedString _Subtotal = "";
        public FormattedString Subtotal
        {
            get { return _Subtotal; }
            set { SetProperty(ref _Subtotal, value); }
        }
        #endregion

        #region 總金額
        /// <summary>
        /// Shows the ticket count, the processing-fee total and, when nonzero, the subsidy total.
        /// </summary>
        private FormattedString _TicketSubtotal = "";
        public FormattedString TicketSubtotal
        {
            get { return _TicketSubtotal; }
            set { SetProperty(ref _TicketSubtotal, value); }
        }

        /// <summary>
        /// Sum over ticket kinds of (price + processing fee − subsidy) × selected count, i.e. the
        /// amount before any point discount.
        /// </summary>
        private int _FullAmount = 0;
        public int FullAmount
        {
            get { return _FullAmount; }
            set { SetProperty(ref _FullAmount, value); }
        }

        /// <summary>
        /// Stays at 0 after OnNavigatedTo, which writes TicketTotal directly. It first gets a value
        /// when DiscountOpt is set.
        /// </summary>
        private int _TotalAmount = 0;
        public int TotalAmount
        {
            get { return _TotalAmount; }
            set
            {
                SetProperty(ref _TotalAmount, value);
                // Rebuilds the displayed total from the new value, so TicketTotal follows the last
                // TotalAmount written here and replaces the text OnNavigatedTo built.
                TicketTotal = new FormattedString
                {
                    Spans = {
                        new Span {Text = "總金額 ", FontSize = BasicFont * 16, TextColor = Color.Black, FontAttributes = FontAttributes.Bold},
                        new Span {Text = value.ToString(), FontSize = BasicFont * 24, TextColor = Color.Red, FontAttributes = FontAttributes.Bold},
                        new Span {Text = " 元", FontSize = BasicFont * 16, TextColor = Color.Black, FontAttributes = FontAttributes.Bold}
                    }
                };
            }
        }

        private FormattedString _TicketTotal = "";
        public FormattedString TicketTotal
        {
            get { return _TicketTotal; }
            set { SetProperty(ref _TicketTotal, value); }
        }
        #endregion

        #region 使用轉運幣
        /// <summary>
        /// Only DiscountAmount's setter changes this visibility flag.
        /// </summary>
        private bool _IsDiscountOptVisible = false;
        public bool IsDiscountOptVisible
        {
            get { return _IsDiscountOptVisible; }
            set { SetProperty(ref _IsDiscountOptVisible, value); }
        }

        /// <summary>
        /// Toggled by DiscountCommand.
        /// </summary>
        private bool _DiscountOpt = false;
        public bool DiscountOpt
        {
            get { return _DiscountOpt; }
            set
            {
                SetProperty(ref _DiscountOpt, value);
                // Example: with FullAmount 640 and DiscountAmount 300, setting true gives 340 and
                // setting false gives 640 again. DiscountAmount is read at the moment of the
                // toggle, so a later DiscountAmount change does not update TotalAmount until the
                // next toggle.
                TotalAmount = FullAmount - (value ? DiscountAmount : 0);
            }
        }

        private FormattedString _DiscountMsg = "";
        public FormattedString DiscountMsg
        {
            get { return _DiscountMsg; }
            set { SetProperty(ref _DiscountMsg, value); }
        }

        /// <summary>
        /// -1 keeps the option hidden until RefreshDiscountOpt assigns an amount. If the lookup
        /// fails or returns a code other than "0", the previous value stays.
        /// </summary>
        private int _DiscountAmount = -1;
        public int DiscountAmount
        {
            get { return _DiscountAmount; }
            set
            {
                SetProperty(ref _DiscountAmount, value);
                // DiscountMsg is rebuilt on every write, including -1; its visibility is
                // controlled separately by the flag set below.
                DiscountMsg = new FormattedString
                {
                    Spans = {
                        new Span {Text = "使用轉運幣折抵票價", TextColor = Color.Black, FontSize = BasicFont * 19},
                        new Span {Text = value.ToString(), TextColor = Color.Red, FontSize = BasicFont * 20},
                        new Span {Text = "元", TextColor = Color.Black, FontSize = BasicFont * 19}
                    }
                };
                // Both 0 and the -1 sentinel hide the option, so an order whose cut prices sum to
                // 0 never shows it.
                IsDiscountOptVisible = value > 0;
            }
        }

        /// <summary>
        /// Wired in the constructor to flip DiscountOpt.
        /// </summary>
        public System.Windows.Input.ICommand DiscountCommand { get; set; }
        #endregion

        /// <summary>
        /// The nested OrderData supplies the company and schedule fields. The outer object supplies
        /// the station IDs, route text, date, amenities and seat mode used below.
        /// </summary>
        public Page_2_1_2_ViewModel.OrderDataModel OrderData
        {
            get { return _OrderData; }
            set { SetProperty(ref _OrderData, value); }
        }

        #region 初始建構子
        /// <summary>
        /// Calls the parameterless base constructor, then stores the injected services in
        /// base-class properties that the commands use later.
        /// </summary>
        public Page_2_1_5_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base()
        {
            Title = "確認訂單";
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            StartEndPointFontSize = 車票起訖文字大小;
            // Any exception from the toggle or from its cascading setters is swallowed, leaving
            // the page as it was.
            DiscountCommand = new DelegateCommand(() =>
            {
                try
                {
                    DiscountOpt = !DiscountOpt;
                }
                catch (Exception)
                {
                }
            });

            // Builds the request only from state set by OnNavigatedTo. If that never ran, the null
            // collections throw, and the empty catch ends the command without navigating.
            SubmitCommand = new DelegateCommand<object>(async (obj) =>
            {
                try
                {
                    // Creates one request entry per seat, in SeatsData order.
                    var requestTktList = SeatsData.Select(s => new ITB_O_0307_RequestTktList
                    {
                        seatNo = s.seatNo
                    }).ToList();
                    // Expands each ticket kind into SelectedCount copies, so kind A×2 and kind B×1
                    // become [A, A, B].
                    var Ticket_Data = new List<Page_2_1_3_ViewModel.Page_2_1_3_ViewData>();
                    foreach (var tk in PickTicketData)
                    {
                        for (int i = 1; i <= tk.SelectedCount; i++)
                        {
                            Ticket_Data.Add(new Page_2_1_3_ViewModel.Page_2_1_3_ViewData
                            {
                                processFee = tk.processFee,
                                subsidy = tk.subsidy,
                                tktKindId = tk.tktKindId,
                                tktPrice = tk.tktPrice,
                                tktKindName = tk.tktKindName,
                                tktPriceCut = tk.tktPriceCut
                            });
                        }
                    }
                    // Pairs entries by position. With seats [s1, s2, s3] and the list above, s3
                    // gets kind B's fee, subsidy, kind ID and price. There must be at least as
                    // many expanded tickets as seats; otherwise Ticket_Data[idx] throws and the
                    // catch stops the submission.
                    foreach (var rt in requestTktList)
                    {
                        var idx = requestTktList.IndexOf(rt);
                        if (idx >= 0)
                        {
                            var ticketData = Ticket_Data[idx];
                            rt.processFee = ticketData.processFee;
                            rt.subsidy = ticketData.subsidy;
                            rt.tktKindId = ticketData.tktKindId;
                            rt.tktPrice = ticketData.tktPrice;
                        }
                    }
                    // redeem carries the discount amount as text only when the option is both
                    // visible and selected; otherwise it is "0".
                    var TicketPayment = new ITB_O_0307()
                    {
                        compId = OrderData.OrderData.compId,
                        schTime = OrderData.OrderData.schTime,
                        schNo = OrderData.OrderData.schNo,
                        begStnId = OrderData.begStnId,
                        endStnId = OrderData.endStnId,
                        redeem = IsDiscountOptVisible && DiscountOpt ? DiscountAmount.ToString() : "0",
                        tktList = requestTktList
                    };
                    // umajiUUID is left unset unless ConditionData exists and UmajiID passes
                    // IsAny.
                    if (OrderData.ConditionData != null && OrderData.ConditionData.UmajiID.IsAny())
                    {
                        TicketPayment.umajiUUID = OrderData.ConditionData.UmajiID;
                    }
                    // The request and the received OrderData both go to the next page, under the
                    // keys "TicketPayment" and "OrderData". The destination below uses the same
                    // processing-fee test as SubmitText in OnNavigatedTo, so the button label
                    // matches where it leads.
                    var parameters = new NavigationParameters();
                    parameters.Add("TicketPayment", TicketPayment);
                    parameters.Add("OrderData", OrderData);
                    //先確認使用者是否需要開立發票
                    if (PickTicketData.Any(a => a.SelectedCount > 0 && a.processFee.GetInt(0) > 0))
                    {
                        //需要開立發票
                        await NavigationService.NavigateAsync("Page_2_5_1", parameters);
                    }
                    else
                    {
                        //不需開立發票
                        await NavigationService.NavigateAsync("Page_2_6_1", parameters);
                    }
                }
                catch (Exception)
                {
                }
            });
        }
        #endregion

        #region 更新使用轉運幣之狀態
        /// <summary>
        /// Declared async void, so callers cannot await it; every failure ends in the empty catch.
        /// The discount is based on tktPriceCut, not on the tktPrice used for the displayed
        /// subtotal.
        /// </summary>
        public async void RefreshDiscountOpt()
        {
            try
            {
                // A missing or empty selection skips the point lookup entirely and leaves
                // DiscountAmount unchanged.
                if (PickTicketData != null && PickTicketData.Any())
                {
                    // Reads the point balance from the shared DataCentre instance.
                    var result = await DataCentre.Instance.GetUserAvaliablePoints(false);
                    // Only a result code of "0" is acted on; any other code leaves DiscountAmount
                    // as it was.
                    if (result.result == "0")
                    {
                        var totalAmout = result.bnsPoint;
                        // Sum of SelectedCount × tktPriceCut, with 0 passed as GetInt's fallback
                        // for each price.
                        var totalPrice = PickTicketData.Sum(s => s.SelectedCount * Utility.Toolbox.Extensions.StringExtension.GetInt(s.tktPriceCut, 0));
                        // DiscountAmount follows three cases. If the points cover every selected
                        // ticket's cut price, it is the full sum (500 points, 2 × 150 → 300). If
                        // they cover at least the largest single cut price, it is whole multiples
                        // of that price (250 points, max 100 → 200). Otherwise it is -1, which
                        // hides the option. The max is taken over the kinds with SelectedCount
                        // above 0.
                        if (totalAmout >= totalPrice)
                        {
                            //轉運幣足夠折抵全部
                            DiscountAmount = totalPrice;
                        }
                        else if (totalAmout >= PickTicketData.Where(w => w.SelectedCount > 0).Max(m => Utility.Toolbox.Extensions.StringExtension.GetInt(m.tktPriceCut, 0)))
                        {
                            //部分折抵
                            var oneToMany = totalAmout / PickTicketData.Where(w => w.SelectedCount > 0).Max(m => Utility.Toolbox.Extensions.StringExtension.GetInt(m.tktPriceCut, 0)) * PickTicketData.Where(w => w.SelectedCount > 0).Max(m => Utility.Toolbox.Extensions.StringExtension.GetInt(m.tktPriceCut, 0));
                            // Assigns only when the rounded amount does not exceed the balance;
                            // otherwise DiscountAmount keeps its previous value.
                            if (totalAmout >= oneToMany)
                            {
                                DiscountAmount = oneToMany;
                            }
                        }
                        else
                        {
                            //轉運幣不足折抵基本票價
                            DiscountAmount = -1;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region OnNavigatedTo
        /// <summary>
        /// Runs after the base handler. "PickTicketData", "OrderData" and "SeatsData" must all be
        /// present, non-null and of the exact cast types; if any check fails, nothing on the page
        /// changes. An exception while filling the page is swallowed and can leave properties
        /// partly set.
        /// </summary>
        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                if (parameters.ContainsKey("PickTicketData"))
                {
                    var pickTicketData = parameters["PickTicketData"] as System.Collections.ObjectModel.ObservableCollection<Page_2_1_3_ViewModel.Page_2_1_3_ViewData>;
                    if (pickTicketData != null)
                    {
                        if (parameters.ContainsKey("OrderData"))
                        {
                            var orderData = parameters["OrderData"] as Page_2_1_2_ViewModel.OrderDataModel;
                            if (orderData != null)
                            {
                                if (parameters.ContainsKey("SeatsData"))
                                {
                                    var seatsData = parameters["SeatsData"] as List<Page_2_1_4_ViewModel.SeatDataObj>;
                                    if (seatsData != null)
                                    {
                                        // SubmitCommand and RefreshDiscountOpt later read these
                                        // stored values. The refresh below starts without await,
                                        // so its DiscountAmount may arrive after the remaining
                                        // properties are set.
                                        PickTicketData = pickTicketData;
                                        OrderData = orderData;
                                        SeatsData = seatsData;

                                        //更新使用轉運幣之狀態
                                        RefreshDiscountOpt();

                                        // 需要開立發票
                                        if (PickTicketData.Any(a => a.SelectedCount > 0 && a.processFee.GetInt(0) > 0))
                                        {
                                            // The selected kinds include a processing fee above 0,
                                            // so submission goes to Page_2_5_1.
                                            SubmitText = "開立發票";
                                        }
                                        else
                                        {
                                            SubmitText = "前往付款";
                                        }
                                        //起訖點
                                        StartPoint = OrderData.From;
                                        EndPoint = OrderData.To;
                                        // The day icon replaces the arrow for isDay orders;
                                        // StartPointInfo below is blanked under the same
                                        // condition.
                                        StartEndContactImage = OrderData.isDay ? "icon_ticket_day" : "icon_btn_to";

                                        // 若文字總長度頻超過 13 個字 -> 以比例縮小
                                        var startEndText = OrderData.From + " → " + OrderData.To;
                                        // Route text longer than 13 characters scales the font by
                                        // 13/length. A 20-character route gets 13/20 of 車票起訖文字大小,
                                        // while a 7-character route keeps the full size.
                                        if (startEndText.Length > 13)
                                        {
                                            StartEndPointFontSize = 車票起訖文字大小 * 13 / startEndText.Length;
                                        }

                                        // For isDay orders, the string "" converts implicitly to
                                        // an empty FormattedString, the same conversion the field
                                        // initialisers use.
                                        StartPointInfo = OrderData.isDay ? "" : new FormattedString
                                        {
                                            Spans = {
                                                new Span {Text = OrderData.Time, FontSize = BasicFont * 27, TextColor = Color.Black, FontAttributes = FontAttributes.Bold},
                                                new Span {Text = "出發　　", FontSize = BasicFont * 14, TextColor = Color.Black, FontAttributes = FontAttributes.Bold}
                                            }
                                        };
                                        // In a .NET custom format, "/" is the culture's date
                                        // separator, so the output follows the current culture.
                                        StartDate = OrderData.DateTime.ToString("yyyy/MM/dd");

                                        //配備
                                        FilterWIFI = OrderData.HasWIFI;
                                        FilterUSB = OrderData.HasUSB;
                                        FilterWC = OrderData.HasWC;

                                        // Example: seats 12 and 13 give "12、13"; an order without
                                        // assigned seats and 3 seat entries shows a count of 3.
                                        SeatsInfo = OrderData.AssignSeat ? string.Join("、", seatsData.Select(s => s.seatNo)) : $"非對號 {seatsData.Count()} 位";

                                        //票價計算
                                        var orderTicketInfo = string.Join("、", PickTicketData.Where(f => f.SelectedCount > 0).Select(s => $"{s.tktKindName}x{s.SelectedCount}"));
                                        // The first span sums tktPrice × SelectedCount, without
                                        // fees or subsidies, and the breakdown lists only kinds
                                        // with SelectedCount above 0, e.g. "Ax2、Bx1". A breakdown
                                        // over 15 characters shrinks by 15/length, so a
                                        // 30-character breakdown gets half of BasicFont × 14.
                                        Subtotal = new FormattedString
                                        {
                                            Spans = {
                                                new Span { Text = $"{PickTicketData.Sum(s => s.tktPrice.GetInt(0) * s.SelectedCount)}元 ", FontSize = BasicFont * 18, TextColor = Color.Black },
                                                new Span { Text = $"({orderTicketInfo})", FontSize = (orderTicketInfo.Length <= 15) ? BasicFont * 14 : BasicFont * 14 * 15 / orderTicketInfo.Length, TextColor = Color.Black }
                                            }
                                        };

                                        // Sum of SelectedCount × subsidy. When it is 0, the last
                                        // four spans are empty strings, so no second line appears.
                                        var skipProcessFeeCount = PickTicketData.Sum(s => s.SelectedCount * s.subsidy.GetInt(0));
                                        TicketSubtotal = new FormattedString
                                        {
                                            Spans = {
                                                new Span { Text = "購票張數 ", FontSize = BasicFont * 16, TextColor = Color.Black, FontAttributes = FontAttributes.Bold},
                                                new Span { Text = PickTicketData.Sum(s => s.SelectedCount).ToString(), FontSize = BasicFont * 24, TextColor = Color.Red, FontAttributes = FontAttributes.Bold },
                                                new Span { Text = " 張 購票手續費 ", FontSize = BasicFont * 16, TextColor = Color.Black, FontAttributes = FontAttributes.Bold},
                                                new Span { Text = PickTicketData.Sum(s => s.SelectedCount * s.processFee.GetInt(0)).ToString(), FontSize = BasicFont * 24, TextColor = Color.Red, FontAttributes = FontAttributes.Bold},
                                                new Span { Text = " 元", FontSize = BasicFont * 16, TextColor = Color.Black, FontAttributes = FontAttributes.Bold},
                                                new Span { Text = skipProcessFeeCount > 0 ? Environment.NewLine : ""},
                                                new Span { Text = skipProcessFeeCount > 0 ? "使用轉運幣折抵票價 " : "", FontSize = BasicFont * 16, TextColor = Color.Black, FontAttributes = FontAttributes.Bold},
		                                        new Span { Text = skipProcessFeeCount > 0 ? skipProcessFeeCount.ToString() : "", FontSize = BasicFont * 24, TextColor = Color.Red, FontAttributes = FontAttributes.Bold},
                                                new Span { Text = skipProcessFeeCount > 0 ? " 元" : "", FontSize = BasicFont * 16, TextColor = Color.Black, FontAttributes = FontAttributes.Bold}
                                            }
                                        };
                                        // Example: price 300, fee 20, subsidy 20 and count 2 give
                                        // (300 + 20 − 20) × 2 = 600.
                                        FullAmount = PickTicketData.Sum(s => (s.tktPrice.GetInt(0) + s.processFee.GetInt(0) - s.subsidy.GetInt(0)) * s.SelectedCount);
                                        // Repeats the FullAmount formula instead of going through
                                        // TotalAmount, so TotalAmount keeps its prior value until
                                        // DiscountOpt changes.
                                        TicketTotal = new FormattedString
                                        {
                                            Spans = {
                                                new Span {Text = "總金額 ", FontSize = BasicFont * 16, TextColor = Color.Black, FontAttributes = FontAttributes.Bold},
                                                new Span {Text = PickTicketData.Sum(s => (s.tktPrice.GetInt(0)+ s.processFee.GetInt(0) - s.subsidy.GetInt(0)) * s.SelectedCount).ToString(), FontSize = BasicFont * 24, TextColor = Color.Red, FontAttributes = FontAttributes.Bold},
                                                new Span {Text = " 元", FontSize = BasicFont * 16, TextColor = Color.Black, FontAttributes = FontAttributes.Bold}
                                            }
                                        };
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 擁有的變數
        /// <summary>
        /// Set only from navigation parameters in OnNavigatedTo. SelectedCount drives every total,
        /// and kinds with a count of 0 stay in the collection.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Page_2_1_3_ViewModel.Page_2_1_3_ViewData> PickTicketData { get; set; }
        /// <summary>
        /// The order of this list defines how seats pair with the expanded tickets in
        /// SubmitCommand.
        /// </summary>
        public List<Page_2_1_4_ViewModel.SeatDataObj> SeatsData { get; set; }
        /// <summary>
        /// Backing field for the OrderData property.
        /// </summary>
        private Page_2_1_2_ViewModel.OrderDataModel _OrderData;
        #endregion
    }
    #endregion
}
