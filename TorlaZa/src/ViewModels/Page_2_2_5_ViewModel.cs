/*
 * Drives a ticket-exchange confirmation page. Navigation parameters bring in the picked ticket
 * kinds, the order, the seats and the old ticket, and OnNavigatedTo uses them to fill the route,
 * date, facility, seat and price displays. RefreshDiscountOpt then looks up the user's points in
 * the background and sets DiscountAmount; its setter rebuilds DiscountMsg and shows the discount
 * option only for a positive amount. DiscountCommand flips DiscountOpt, whose setter recomputes
 * TotalAmount, whose setter rebuilds TicketTotal. SubmitCommand reads the data OnNavigatedTo
 * stored, builds an ITB_O_0307 request and navigates to Page_2_6_1. Exceptions inside both
 * commands, RefreshDiscountOpt and OnNavigatedTo's try block are caught and dropped.
 */
using DLToolkit.Forms.Controls;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using SkiaSharp;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Windows.Input;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;
using System.Linq;

namespace TorlaZa.ViewModels
{
    public class Page_2_2_5_ViewModel : Page_Base_ViewModel
    {
        #region --Public properties--
        /// <summary>
        /// Fixed notice shown on the page, built once per instance. Each line is its own Span so
        /// that single lines can be coloured red or black; changing a line means editing its Span
        /// here.
        /// </summary>
        private FormattedString _Message = new FormattedString()
        {
            Spans =
            {
                new Span()
                {
                     Text = "換票注意事項:\n",
                    TextColor = Color.Red
                },
                new Span()
                {
                    Text = "換票僅限相同業者票證互換。\n",
                    TextColor = Color.Red
                },
                new Span()
                {
                    Text = "每張車票有第1次免費換票。\n",
                    TextColor = Color.Red
                },
                new Span()
                {
                    Text = "第2(含)次換票每張收取10元手續費。\n",
                    TextColor = Color.Black
                },
                 new Span()
                {
                     Text = "換票流程:\n",
                    TextColor = Color.Black
                },
                 new Span()
                {
                     Text = "1.請將票證叫出並按下換票鍵。\n",
                    TextColor = Color.Black
                },
                                 new Span()
                {
                     Text = "2.請依據流程新購1張車票。\n",
                    TextColor = Color.Red
                },
                                                  new Span()
                {
                     Text ="3.換票不保證成功，須看新票劵是否購買成功。\n",
                    TextColor = Color.Black
                },
                                 new Span()
                {
                     Text =  "4.第2步驟完成後，系統會自動將原票劵退票並全額退費。\n",
                    TextColor = Color.Red
                },
                                 new Span()
                {
                     Text = "5.換票須於票面時間1小時前完成。\n",
                    TextColor = Color.Red
                },
                                 new Span()
                {
                     Text ="6.換票失敗，原票證會鎖定12分鐘，需解鎖後再重新執行換票流程。\n",
                    TextColor = Color.Black
                },
                                 new Span()
                {
                     Text =   "7.換票失敗後如欲退票需於票面時間30分鐘前完成。",
                    TextColor = Color.Black
                }
            }
        };
        public FormattedString Message
        {
            get { return _Message; }
            set { SetProperty(ref _Message, value); }
        }

        public ICommand SubmitCommand { get; set; }
        private string _SubmitText = "確認";
        public string SubmitText
        {
            get { return _SubmitText; }
            set { SetProperty(ref _SubmitText, value); }
        }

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

        private string _StartEndContactImage = "";
        public string StartEndContactImage
        {
            get { return _StartEndContactImage; }
            set { SetProperty(ref _StartEndContactImage, value); }
        }

        private double _StartEndPointFontSize = 22;
        public double StartEndPointFontSize
        {
            get { return _StartEndPointFontSize; }
            set { SetProperty(ref _StartEndPointFontSize, value); }
        }


        /// <summary>
        /// Built from a string through FormattedString's implicit conversion, so the page starts
        /// with empty text instead of null.
        /// </summary>
        private FormattedString _StartPointInfo = "";
        public FormattedString StartPointInfo
        {
            get { return _StartPointInfo; }
            set { SetProperty(ref _StartPointInfo, value); }
        }

        private string _StartDate = "";
        public string StartDate
        {
            get { return _StartDate; }
            set { SetProperty(ref _StartDate, value); }
        }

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


        private string _SeatsInfo = "";
        public string SeatsInfo
        {
            get { return _SeatsInfo; }
            set { SetProperty(ref _SeatsInfo, value); }
        }

        private string _Subtotal = "";
        public string Subtotal
        {
            get { return _Subtotal; }
            set { SetProperty(ref _Subtotal, value); }
        }


        private FormattedString _TicketSubtotal = "";
        public FormattedString TicketSubtotal
        {
            get { return _TicketSubtotal; }
            set { SetProperty(ref _TicketSubtotal, value); }
        }

        /// <summary>
        /// Sum over picked kinds of (price + fee − subsidy) × count, set in OnNavigatedTo. It is
        /// the base from which DiscountOpt's setter subtracts the discount.
        /// </summary>
        private int _FullAmount;
        public int FullAmount
        {
            get { return _FullAmount; }
            set { SetProperty(ref _FullAmount, value); }
        }

        /// <summary>
        /// Stays 0 after OnNavigatedTo, which writes TicketTotal directly. TotalAmount changes only
        /// when DiscountOpt is set.
        /// </summary>
        private int _TotalAmount;
        public int TotalAmount
        {
            get { return _TotalAmount; }
            set
            {
                SetProperty(ref _TotalAmount, value);


                // Replaces the whole TicketTotal display on each assignment, so the shown total
                // always follows the latest TotalAmount. Sizes are multiples of BasicFont.
                TicketTotal = new FormattedString()
                {
                    Spans = {
                       new Span() { Text = "總金額 ", FontSize=BasicFont*16, TextColor=Color.Black, FontAttributes=FontAttributes.Bold},
                                                         new Span() { Text = value.ToString(), FontSize=BasicFont*24, TextColor=Color.Red, FontAttributes=FontAttributes.Bold},

                       new Span() { Text = " 元", FontSize=BasicFont*16, TextColor=Color.Black, FontAttributes=FontAttributes.Bold}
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


        private Page_2_1_2_ViewModel.OrderDataModel _OrderData;
        public Page_2_1_2_ViewModel.OrderDataModel OrderData
        {
            get { return _OrderData; }
            set
            {
                SetProperty(ref _OrderData, value);
            }
        }


        /// <summary>
        /// Stored by OnNavigatedTo. RefreshDiscountOpt and SubmitCommand read it, and SelectedCount
        /// says how many tickets of each kind were picked.
        /// </summary>
        public ObservableCollection<Page_2_1_3_ViewModel.Page_2_1_3_ViewData> PickTicketData { get; set; }

        /// <summary>
        /// One entry per seat, in the order the request's ticket list is built. SubmitCommand pairs
        /// entries with expanded tickets by position.
        /// </summary>
        public List<Page_2_1_4_ViewModel.SeatDataObj> SeatsData { get; set; }

        private bool _IsDiscountOptVisible = false;
        public bool IsDiscountOptVisible
        {
            get { return _IsDiscountOptVisible; }
            set { SetProperty(ref _IsDiscountOptVisible, value); }

        }

        /// <summary>
        /// Whether the user has chosen to spend points; redeem is sent only when it is true and the
        /// option is visible.
        /// </summary>
        private bool _DiscountOpt = false;

        public bool DiscountOpt
        {
            get { return _DiscountOpt; }
            set
            {
                SetProperty(ref _DiscountOpt, value);
                // Recomputed only here, from FullAmount and DiscountAmount as they stand at this
                // moment. Example: FullAmount 500 and DiscountAmount 200 give 300 when turned on
                // and 500 when turned off.
                TotalAmount = FullAmount - (value ? DiscountAmount : 0);
            }

        }

        /// <summary>
        /// -1 means no discount is on offer. Any value of 0 or less keeps IsDiscountOptVisible
        /// false.
        /// </summary>
        private int _DiscountAmount = -1;
        private FormattedString _DiscountMsg = "";
        public FormattedString DiscountMsg
        {
            get { return _DiscountMsg; }
            set { SetProperty(ref _DiscountMsg, value); }
        }
        public int DiscountAmount
        {
            get { return _DiscountAmount; }
            set
            {
                SetProperty(ref _DiscountAmount, value);

                // The message is rebuilt for every value, including -1, but it is shown only
                // through the visibility flag set below.
                DiscountMsg = new FormattedString()
                {
                    Spans = {
                       new Span() { Text = "使用轉運幣折抵票價", TextColor=Color.Black, FontSize=BasicFont*19},
                                                         new Span() { Text = value.ToString(), TextColor=Color.Red, FontSize=BasicFont*20},
                      new Span() { Text = "元", TextColor=Color.Black, FontSize=BasicFont*19}
                 }
                };


                // A discount of 0 hides the option just as -1 does.
                IsDiscountOptVisible = value > 0;

            }
        }
        public ICommand DiscountCommand { get; set; }
        private Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData _OldTicketData;
        /// <summary>
        /// Provides the sale record number and ticket number that the exchange request names as the
        /// ticket being replaced.
        /// </summary>
        public Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData OldTicketData
        {
            get { return _OldTicketData; }
            set
            {
                SetProperty(ref _OldTicketData, value);
            }
        }
        #endregion

        /// <summary>
        /// Sets the title and services and stores 車票起訖文字大小 as the base route font size.
        /// OnNavigatedTo may shrink that size later for long route titles.
        /// </summary>
        public Page_2_2_5_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            Title = "確認換票資訊";

            NavigationService = navigationService;
            PageDialogService = pageDialogService;


            StartEndPointFontSize = 車票起訖文字大小;


            // Toggling goes through the DiscountOpt setter, so the total is recalculated as a side
            // effect of the toggle.
            DiscountCommand = new DelegateCommand(() =>
            {
                try
                {
                    DiscountOpt = !DiscountOpt;

                }
                catch (Exception ex)
                {

                }

            });


            SubmitCommand = new DelegateCommand<object>(async (obj) =>
            {

                // Makes one request entry per seat, carrying only seatNo at first. Fee and price
                // fields are copied in below from the matching expanded ticket.
                try
                {
                    //2.3申請換票金流
                    List<ITB_O_0307_RequestTktList> RequestTktList = SeatsData.Select(s => new ITB_O_0307_RequestTktList { seatNo = s.seatNo }).ToList();
                    // Expands each picked kind into one entry per ticket, keeping PickTicketData
                    // order. Example: adult×2 and child×1 give [adult, adult, child].
                    List<Page_2_1_3_ViewModel.Page_2_1_3_ViewData> tktDatas = new List<Page_2_1_3_ViewModel.Page_2_1_3_ViewData>();

                    foreach (var item in PickTicketData)
                    {
                        for (int i = 1; i <= item.SelectedCount; i++)
                        {
                            tktDatas.Add(new Page_2_1_3_ViewModel.Page_2_1_3_ViewData
                            {
                                processFee = item.processFee,
                                subsidy = item.subsidy,
                                tktKindId = item.tktKindId,
                                tktPrice = item.tktPrice,
                                tktKindName = item.tktKindName,
                                tktPriceCut = item.tktPriceCut

                            });
                        }
                    }




                    // Matches the nth seat with the nth expanded ticket, so both lists must hold
                    // the same number of entries in the same order. A shorter ticket list makes
                    // the indexer throw, and the outer catch drops that exception.
                    foreach (var item in RequestTktList)
                    {

                        var index = RequestTktList.IndexOf(item);
                        if (index >= 0)
                        {
                            var tktItem = tktDatas[index];

                            item.processFee = tktItem.processFee;
                            item.subsidy = tktItem.subsidy;
                            item.tktKindId = tktItem.tktKindId;
                            item.tktPrice = tktItem.tktPrice;
                        }
                    }



                    // Route and schedule fields come from OrderData and its inner OrderData, and
                    // the chg fields come from OldTicketData. If OldTicketData was never passed,
                    // this throws and no navigation happens.
                    ITB_O_0307 of0307 = new ITB_O_0307
                    {
                        compId = OrderData.OrderData.compId,
                        schTime = OrderData.OrderData.schTime,
                        schNo = OrderData.OrderData.schNo,
                        begStnId = OrderData.begStnId,
                        endStnId = OrderData.endStnId,
                        redeem = IsDiscountOptVisible && DiscountOpt ? DiscountAmount.ToString() : "0",
                        tktList = RequestTktList,
                        chgSaleRecNo = OldTicketData.SaleRecNo,
                        chgTktNo = OldTicketData.tktNo
                    };

                    // Page_2_6_1 receives the built request and the unchanged OrderData.
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("TicketPayment", of0307);
                    parameters.Add("OrderData", OrderData);

                    await NavigationService.NavigateAsync("Page_2_6_1", parameters);
                }
                catch (Exception ex)
                {

                }

            });
        }

        /// <summary>
        /// Works out how many points may be spent on the picked tickets and stores the result in
        /// DiscountAmount. It is async void, so callers do not wait for it and the amount can
        /// arrive after the rest of the page is filled.
        /// </summary>
        public async void RefreshDiscountOpt()
        {
            try
            {

                // With no picked kinds, no lookup is made and DiscountAmount keeps its previous
                // value, which is -1 at first.
                if (PickTicketData != null && PickTicketData.Any())
                {
                    var RawDateRS = await PRISALIN.Support.DataCentre.Instance.GetUserAvaliablePoints(false);
                    // Only a result of "0" counts as success; for any other result, DiscountAmount
                    // is left unchanged.
                    if (RawDateRS.result == "0")
                    {
                        int availablePoint = RawDateRS.bnsPoint;


                        // The most that points can cover is the sum of count × price cut. Example:
                        // a cut of 100 ×2 and a cut of 80 ×1 give 280. With 300 points the whole
                        // 280 is offered.
                        int ticketPriceTotal = PickTicketData.Sum(s => s.SelectedCount * s.tktPriceCut.GetInt(0));
                        if (availablePoint >= ticketPriceTotal)
                        {
                            DiscountAmount = ticketPriceTotal;

                        }
                        else
                        {
                            // Otherwise points are offered only in whole multiples of the largest
                            // price cut among the picked kinds. This needs strictly more points
                            // than that cut; otherwise -1 hides the option.
                            if (availablePoint > PickTicketData.Where(w => w.SelectedCount > 0).Max(m => m.tktPriceCut.GetInt(0)))
                            {
                                var max1 = PickTicketData.Where(w => w.SelectedCount > 0).Max(m => m.tktPriceCut.GetInt(0));
                                // Integer division rounds down to a multiple of the cut. Example:
                                // 250 points and a largest cut of 100 give 200.
                                int maxPoint1 = availablePoint / max1 * max1;
                                if (availablePoint >= maxPoint1)
                                {
                                    DiscountAmount = maxPoint1;
                                }
                            }
                            else
                            {
                                DiscountAmount = -1;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

        }


        /// <summary>
        /// Fills the page only when PickTicketData, OrderData and SeatsData are all present and of
        /// the expected types. If any is missing, nothing is stored and RefreshDiscountOpt is not
        /// called. OldTicketData is handled on its own further down.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            try
            {

                if (parameters.ContainsKey("PickTicketData"))
                {
                    // These locals share names with the properties, and they are copied into the
                    // properties only once all three checks pass.
                    var PickTicketData = parameters["PickTicketData"] as ObservableCollection<Page_2_1_3_ViewModel.Page_2_1_3_ViewData>;
                    if (PickTicketData != null)
                    {
                        if (parameters.ContainsKey("OrderData"))
                        {

                            var OrderData = parameters["OrderData"] as Page_2_1_2_ViewModel.OrderDataModel;
                            if (OrderData != null)
                            {
                                if (parameters.ContainsKey("SeatsData"))
                                {
                                    var SeatsData = parameters["SeatsData"] as List<Page_2_1_4_ViewModel.SeatDataObj>;
                                    if (SeatsData != null)
                                    {
                                        this.PickTicketData = PickTicketData;
                                        this.OrderData = OrderData;
                                        this.SeatsData = SeatsData;


                                        // Starts the points lookup without waiting for it. The
                                        // display fields below are filled whatever it returns.
                                        RefreshDiscountOpt();

                                        StartPoint = OrderData.From;
                                        EndPoint = OrderData.To;
                                        StartEndContactImage = OrderData.isDay ? "icon_ticket_day" : "icon_btn_to";

                                        string printTitle = OrderData.From + " → " + OrderData.To;
                                        // Long titles shrink the font in proportion to the length
                                        // so the title keeps roughly 13 characters' width.
                                        // Example: a 26-character title gets half of 車票起訖文字大小.
                                        if (printTitle.Length > 13) StartEndPointFontSize = 車票起訖文字大小 * 13 / printTitle.Length;

                                        // Day tickets have no departure time, so the info is
                                        // empty; otherwise it shows the time in large bold text
                                        // followed by a label.
                                        StartPointInfo = OrderData.isDay ? (FormattedString)"" : new FormattedString { Spans = { new Span() { Text = OrderData.Time, FontSize = BasicFont * 27, TextColor = Color.Black, FontAttributes = FontAttributes.Bold },
                                                                                                                                        new Span() { Text = "出發　　", FontSize=BasicFont*14, TextColor=Color.Black, FontAttributes=FontAttributes.Bold} }};

                                        StartDate = OrderData.DateTime.ToString("yyyy/MM/dd");
                                        FilterWIFI = OrderData.HasWIFI;
                                        FilterUSB = OrderData.HasUSB;
                                        FilterWC = OrderData.HasWC;

                                        // Assigned-seat orders list the seat numbers; otherwise
                                        // only the number of seats is shown.
                                        SeatsInfo = OrderData.AssignSeat ? string.Join("、", SeatsData.Select(s => s.seatNo)) : $"非對號 {SeatsData.Count} 位";
                                        var tktsInfo = string.Join("、", PickTicketData.Where(f => f.SelectedCount > 0).Select(s => $"{s.tktKindName}x{s.SelectedCount}"));

#region --票價--

                                        // Price before fees and subsidy: price × count summed over
                                        // kinds.
                                        Subtotal = PickTicketData.Sum(s => s.tktPrice.GetInt() * s.SelectedCount).ToString();
                                        var subsidyTotal = PickTicketData.Sum(s => (s.SelectedCount * s.subsidy.GetInt()));
                                        // The subsidy line, including its line break, appears only
                                        // when subsidyTotal is positive; otherwise those Spans
                                        // hold empty text.
                                        TicketSubtotal = new FormattedString()
                                        {
                                            Spans = {
                       new Span() { Text = "購票張數 ", FontSize=BasicFont*16, TextColor=Color.Black, FontAttributes=FontAttributes.Bold},
                       new Span() { Text = PickTicketData.Sum(s => s.SelectedCount).ToString(), FontSize=BasicFont*24, TextColor=Color.Red, FontAttributes=FontAttributes.Bold},
                       new Span() { Text = " 張 購票手續費 ", FontSize=BasicFont*16, TextColor=Color.Black, FontAttributes=FontAttributes.Bold},
                       new Span() { Text = PickTicketData.Sum(s => s.SelectedCount*s.processFee.GetInt()).ToString(), FontSize=BasicFont*24, TextColor=Color.Red, FontAttributes=FontAttributes.Bold},
                       new Span() { Text = " 元", FontSize=BasicFont*16, TextColor=Color.Black, FontAttributes=FontAttributes.Bold},
                       new Span() { Text = subsidyTotal>0?Environment.NewLine:""},
                       new Span() { Text = subsidyTotal>0?"扣除優惠折抵 ":"", FontSize=BasicFont*16, TextColor=Color.Black, FontAttributes=FontAttributes.Bold},
                       new Span() { Text = subsidyTotal>0?subsidyTotal.ToString():"", FontSize=BasicFont*24, TextColor=Color.Red, FontAttributes=FontAttributes.Bold},
                       new Span() { Text = subsidyTotal>0?" 元":"", FontSize=BasicFont*16, TextColor=Color.Black, FontAttributes=FontAttributes.Bold}
                 }
                                        };


                                        // Example: price 300, fee 0, subsidy 50 and count 2 give
                                        // (300 + 0 − 50) × 2 = 500.
                                        FullAmount = PickTicketData.Sum(s => (s.tktPrice.GetInt() + s.processFee.GetInt() - s.subsidy.GetInt()) * s.SelectedCount);
                                        // Written directly with the same formula as FullAmount
                                        // rather than through TotalAmount. The total shown before
                                        // any discount toggle is therefore the full amount.
                                        TicketTotal = new FormattedString()
                                        {
                                            Spans = {
                       new Span() { Text = "總金額 ", FontSize=BasicFont*16, TextColor=Color.Black, FontAttributes=FontAttributes.Bold},
                                                                                   new Span() { Text = PickTicketData.Sum(s =>(s.tktPrice.GetInt()+s.processFee.GetInt()-s.subsidy.GetInt())* s.SelectedCount).ToString(), FontSize=BasicFont*24, TextColor=Color.Red, FontAttributes=FontAttributes.Bold},

                       new Span() { Text = " 元", FontSize=BasicFont*16, TextColor=Color.Black, FontAttributes=FontAttributes.Bold}
                 }
                                        };

#endregion

                                    }
                                }
                            }
                        }



                    }


                }

                // Checked even when the other parameters are missing, so the old ticket can be
                // stored without the rest of the page being filled.
                if (parameters.ContainsKey("OldTicketData"))
                {
                    var OldTicketData = parameters["OldTicketData"] as Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData;
                    if (OldTicketData != null)
                    {
                        this.OldTicketData = OldTicketData;
                    }
                }
            }
            catch (Exception ex)
            {
            }

        }

    }
}
