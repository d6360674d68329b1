/*
 * Drives a ticket-booking step where the user picks ticket kinds and counts for one run.
 * OnNavigatedTo stores the incoming order, loads that run's price list into TicketPickList and can
 * rewrite the notice text with the fee amount. Assigning that list raises a property change, and
 * OnPropertyChanged then hooks each item so that any SelectedCount change recomputes the total,
 * the remaining allowance, the fees and the summary text. SubmitCommand checks the counts against
 * TicketLimit and then moves on to one of two pages, depending on whether the order assigns seats.
 */
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using TorlaZa.Views;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_2_2_3_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// Built in the constructor; it validates the picks and then either navigates straight on
        /// or first asks the server for seat numbers.
        /// </summary>
        public ICommand SubmitCommand { get; set; }

        private int _ProcessingFee = 0;
        /// <summary>
        /// Sum over all kinds of SelectedCount times that kind's processFee, refreshed on every
        /// count change.
        /// </summary>
        public int ProcessingFee
        {
            get { return _ProcessingFee; }
            set { SetProperty(ref _ProcessingFee, value); }
        }

        /// <summary>
        /// Total tickets picked across all kinds; TicketLimit minus this gives the remaining
        /// allowance pushed to every item.
        /// </summary>
        private int _TicketSelected = 0;
        public int TicketSelected
        {
            get { return _TicketSelected; }
            set { SetProperty(ref _TicketSelected, value); }
        }

        /// <summary>
        /// Starts empty and is rebuilt as a multi-span summary whenever a count changes.
        /// </summary>
        private FormattedString _TicketSubtotal = "";
        public FormattedString TicketSubtotal
        {
            get { return _TicketSubtotal; }
            set { SetProperty(ref _TicketSubtotal, value); }
        }

        /// <summary>
        /// One entry per ticket kind returned by Request0304; reassigning it triggers the
        /// subscription in OnPropertyChanged.
        /// </summary>
        private ObservableCollection<Page_2_1_3_ViewModel.Page_2_1_3_ViewData> _TicketPickList = new ObservableCollection<Page_2_1_3_ViewModel.Page_2_1_3_ViewData>();
        public ObservableCollection<Page_2_1_3_ViewModel.Page_2_1_3_ViewData> TicketPickList
        {
            get { return _TicketPickList; }
            set { SetProperty(ref _TicketPickList, value); }
        }

        /// <summary>
        /// Default notice without a fee amount, kept when the loaded price list is empty.
        /// </summary>
        private string _TicketNote = "注意事項" + Environment.NewLine + "．每張票劵將收取購票手續費" + Environment.NewLine + "．本系統提供預訂之票劵種類以各業者" + Environment.NewLine + "　開放為準" + Environment.NewLine + "．每筆交易可購票張數依各業者規定" + Environment.NewLine + "．如需退票應於票面出發時間前30分鐘" + Environment.NewLine + "　完成退票手續。" + Environment.NewLine + "．日票需於前一天23:30前退票完成" + Environment.NewLine + "．旅遊票劵應依據APP公告之定型化" + Environment.NewLine + "　契約辦理退票";
        public string TicketNote
        {
            get { return _TicketNote; }
            set { SetProperty(ref _TicketNote, value); }
        }

        /// <summary>
        /// Starts at 1 and this class never changes it, so by default only one ticket in total
        /// passes the submit check.
        /// </summary>
        public int TicketLimit { get; set; } = 1;

        /// <summary>
        /// Set only from the "Data" navigation parameter; SubmitCommand reads it, so it must arrive
        /// before submit.
        /// </summary>
        public Page_2_1_2_ViewModel.OrderDataModel OrderData { get; set; }

        /// <summary>
        /// Ticket data from an earlier page, passed through unchanged to whichever page
        /// SubmitCommand opens.
        /// </summary>
        private Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData _OldTicketData = null;
        public Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData OldTicketData
        {
            get { return _OldTicketData; }
            set { SetProperty(ref _OldTicketData, value); }
        }

        public Page_2_2_3_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            Title = "確認票劵種類及張數";
            NavigationService = navigationService;
            PageDialogService = pageDialogService;            

            //前往[訂票 – 選擇票劵種類及數量，選擇座位－第4步]
            SubmitCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // The over-limit check runs first. For example, with a limit of 1 and counts 1
                    // and 1 the sum is 2, so the toast shows and nothing is sent.
                    if (TicketPickList.Sum(s => s.SelectedCount) > TicketLimit)
                    {
                        DataCentre.Instance.ToastMessage($"本車本次訂票最多 {this.TicketLimit} 張", true);
                        return;
                    }
                    // Blocks submitting when every count is zero.
                    if (!TicketPickList.Any(s => s.SelectedCount > 0))
                    {
                        DataCentre.Instance.ToastMessage("請設定車票種類與張數", true);
                        return;
                    }
                    //前往[訂票 – 確認訂單資訊，完成退票條款並付款－], [訂票 – 選擇定位搭乘，完成退票條款並付款－]
                    if (OrderData.AssignSeat)
                    {
                        // The same TicketPickList instance is handed on, so the next page sees the
                        // chosen counts.
                        NavigationParameters goto_Page = new NavigationParameters();
                        goto_Page.Add("PickTicketData", TicketPickList);
                        goto_Page.Add("OrderData", OrderData);
                        goto_Page.Add("OldTicketData", OldTicketData);

                        await NavigationService.NavigateAsync($"{ nameof(Page_2_2_4) }", goto_Page);
                    }
                    else
                    {
                        // The loading indicator stays up during the seat request; the catch block
                        // hides it if the call throws.
                        ShowLoading();
                        // 1412: [訂票- 確認訂單資訊，完成退票條款並付款 - 5] 平面車次取得空位座位號碼
                        var orderResponse = await ApiCentre.Instance.Request0310(
                            compId: OrderData.OrderData.compId,
                            schNo: OrderData.OrderData.schNo,
                            begStnId: OrderData.begStnId,
                            endStnId: OrderData.endStnId,
                            schTime: OrderData.schTime,
                            tktKindNum: TicketPickList
                            .Where(f => f.SelectedCount > 0)
                            .Select(s => new Models.ITB_O_0310_Tick()
                            {
                                tktKindId = s.tktKindId,
                                num = s.SelectedCount.ToString()
                            }).ToList(),
                            carType: OrderData.carType);
                        // Hidden before the result is checked, so both the success path and the
                        // error path leave the UI unblocked.
                        HideLoading();

                        // Only a result of "0" counts as success; any other value shows the
                        // server's message and stays on this page.
                        if (orderResponse.result == "0")
                        {
                            List<Page_2_1_4_ViewModel.SeatDataObj> SeatList = new List<Page_2_1_4_ViewModel.SeatDataObj>();
                            // Each returned seat number becomes a SeatDataObj for the confirmation
                            // page.
                            SeatList = orderResponse.list.Select(s => new Page_2_1_4_ViewModel.SeatDataObj() { seatNo = s.seatNo }).ToList();

                            // 1413: 前往[訂票 – 確認訂單資訊，完成退票條款並付款－1414] 
                            NavigationParameters goto_Page = new NavigationParameters();
                            goto_Page.Add("PickTicketData", TicketPickList);
                            goto_Page.Add("OrderData", OrderData);
                            goto_Page.Add("SeatsData", SeatList);
                            goto_Page.Add("OldTicketData", OldTicketData);
                            await NavigationService.NavigateAsync($"{ nameof(Page_2_2_5) }", goto_Page);
                        }
                        else
                        {
                            DataCentre.Instance.ToastMessage(orderResponse.message);
                        }
                    }
                }
                catch (Exception)
                {
                    // Exceptions from validation, the request or navigation are swallowed with no
                    // message; the only visible effect is the indicator being removed.
                    HideLoading();
                }
            });
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);

            try
            {
                // Runs on every raised change, but only a TicketPickList change subscribes the
                // current items, so a freshly loaded list gets its handlers here.
                if (args.PropertyName == "TicketPickList")
                    foreach (var item in TicketPickList)
                        item.PropertyChanged += TicketPickViewData_PropertyChanged;
            }
            catch (Exception)
            {
            }
        }

        private void TicketPickViewData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == "SelectedCount")
                {
                    // Recomputed from scratch over all items rather than adjusted by a delta, so
                    // the order of changes does not matter.
                    TicketSelected = TicketPickList.Sum(s => s.SelectedCount);

                    // Can go negative when the picks exceed the limit. For example, with a limit
                    // of 4 and picks of 1 and 2, every item gets CountLeft 1.
                    var TicketLeft = TicketLimit - TicketSelected;
                    foreach (var geo in TicketPickList)
                        geo.CountLeft = TicketLeft;

                    // With picks of 1 and 2 and a processFee of "10" on both kinds, ProcessingFee
                    // becomes 30.
                    ProcessingFee = TicketPickList.Sum(s => s.SelectedCount * s.processFee.GetInt());
                    // Subsidy total, used only to decide whether the discount line appears and
                    // what it shows.
                    var SubFee = TicketPickList.Sum(s => s.SelectedCount * s.subsidy.GetInt());

                    // The count and fee spans always appear; the last four spans become empty
                    // strings when SubFee is 0, so the discount line vanishes.
                    TicketSubtotal = new FormattedString
                    {
                        Spans =
                        {
                            new Span { Text = "購票張數 ", FontSize = BasicFont * 16, TextColor = Color.Black, FontAttributes = FontAttributes.Bold },
                            new Span { Text = $"{TicketSelected}", FontSize = BasicFont * 24, TextColor = Color.Red, FontAttributes = FontAttributes.Bold },
                            new Span { Text = $" 張 購票手續費 ", FontSize = BasicFont * 16, TextColor = Color.Black, FontAttributes = FontAttributes.Bold },
                            new Span { Text = $"{ProcessingFee}", FontSize = BasicFont * 24, TextColor = Color.Red, FontAttributes = FontAttributes.Bold },
                            new Span { Text = $" 元", FontSize = BasicFont * 16, TextColor = Color.Black, FontAttributes = FontAttributes.Bold },

                            new Span { Text = $"{ (SubFee > 0 ? Environment.NewLine : "" ) }" },
                            new Span { Text = $"{ (SubFee > 0 ? "扣除優惠折抵 " : "" ) }", FontSize = BasicFont * 16, TextColor = Color.Black, FontAttributes = FontAttributes.Bold },
                            new Span { Text = $"{ (SubFee > 0 ? SubFee.ToString() : "" ) }", FontSize = BasicFont * 24, TextColor = Color.Red, FontAttributes = FontAttributes.Bold },
                            new Span { Text = $"{ (SubFee > 0 ? " 元" : "" ) }", FontSize = BasicFont * 16, TextColor = Color.Black, FontAttributes = FontAttributes.Bold },
                        }
                    };
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary> 頁面所傳入的參數 與抽象化產生頁面 </summary>
        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Parameters are read after the base call; both keys are optional and handled
            // independently.
            base.OnNavigatedTo(parameters);

            try
            {
                //前往[訂票－選擇票劵種類及張數]
                if (parameters.ContainsKey("Data"))
                {
                    // The `as` cast gives null for a missing or wrong-typed value, which skips
                    // loading entirely.
                    var para = parameters["Data"] as Page_2_1_2_ViewModel.OrderDataModel;
                    if (para != null)
                    {
                        OrderData = para;

                        ShowLoading();
                        // Fetches the prices for this run using the order's stations, time,
                        // company, run number and car type.
                        var ticketsResponse = await ApiCentre.Instance.Request0304(para.begStnId, para.endStnId, para.OrderData.schTime, para.OrderData.compId, para.OrderData.schNo, OrderData.carType);

                        // processFee is trimmed here before being stored, and the item handler
                        // later multiplies by it.
                        TicketPickList = ticketsResponse.tktPriceList.Select(s => new Page_2_1_3_ViewModel.Page_2_1_3_ViewData
                        {
                            tktKindId = s.tktKindId,
                            tktKindName = s.tktKindName,
                            tktPrice = s.tktPrice,
                            processFee = s.processFee.Trim(),
                            subsidy = s.subsidy,
                            tktPriceCut = s.tktPriceCut,
                        }).ToList().ToObservableCollection();

                        // The fee shown is the first price entry's untrimmed processFee; an empty
                        // list keeps the default notice.
                        if (TicketPickList.Any())
                        {
                            // 某些場次不一定有
                            TicketNote = "注意事項" + Environment.NewLine + "．每張票劵將收取" + ticketsResponse.tktPriceList.Select(s => s.processFee).FirstOrDefault() + "元購票手續費" + Environment.NewLine + "．本系統提供預訂之票劵種類以各業者" + Environment.NewLine + "　開放為準" + Environment.NewLine + "．每筆交易可購票券張數依各業者規定" + Environment.NewLine + "．如需退票應於票面出發時間前30分鐘" + Environment.NewLine + "　完成退票手續。" + Environment.NewLine + "．日票需於前一天23:30前退票完成" + Environment.NewLine + "．旅遊票劵應依據APP公告之定型化" + Environment.NewLine + "　契約辦理退票";
                        }
                        // Reached only when the request succeeds; an exception goes to the catch
                        // block, which hides the indicator instead.
                        HideLoading();
                    }
                }

                // Checked even when "Data" is absent, so old ticket data can arrive on its own.
                if (parameters.ContainsKey("OldTicketData"))
                {
                    var para = parameters["OldTicketData"] as Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData;
                    if (para != null)
                    {
                        OldTicketData = para;
                    }
                }
            }
            catch (Exception)
            {
                // Covers a failed Request0304 or list build after ShowLoading, so the indicator is
                // not left showing.
                HideLoading();
            }
        }
    }
}
