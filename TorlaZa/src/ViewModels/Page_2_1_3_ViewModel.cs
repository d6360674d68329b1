/*
 * Drives the step of a booking flow where the user picks ticket kinds and counts. On arrival it
 * takes the order passed in as "Data", caps how many tickets may be booked, loads the ticket kinds
 * for that trip and exposes them as a bindable pick list. Whenever a pick list is assigned,
 * OnPropertyChanged hooks each of its items, so that changing any SelectedCount recomputes the
 * total, the remaining allowance, the fees and the formatted subtotal. SubmitCommand checks the
 * counts, then either passes the picks on to seat selection or books at once through Request0310
 * and opens the next page with the returned seats. OrderData must be set by OnNavigatedTo before
 * SubmitCommand runs, because the command reads it directly.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_2_1_3_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// Sum over all kinds of SelectedCount times the kind's processFee, recomputed by
        /// TicketPickViewData_PropertyChanged on every count change.
        /// </summary>
        private int _ProcessingFee;

        /// <summary>
        /// Total tickets picked across all kinds, kept in step with the items by the change
        /// handler.
        /// </summary>
        private int _TicketSelected;

        public System.Windows.Input.ICommand SubmitCommand { get; set; }

        public int ProcessingFee
        {
            get => _ProcessingFee;
            set => SetProperty(ref _ProcessingFee, value);
        }

        public int TicketSelected
        {
            get => _TicketSelected;
            set => SetProperty(ref _TicketSelected, value);
        }

        /// <summary>
        /// Rich text built by the change handler; it stays empty until the first count change.
        /// </summary>
        private FormattedString _TicketSubtotal = "";
        public FormattedString TicketSubtotal
        {
            get => _TicketSubtotal;
            set => SetProperty(ref _TicketSubtotal, value);
        }

        private ObservableCollection<Page_2_1_3_ViewData> _TicketPickList = new();
        public ObservableCollection<Page_2_1_3_ViewData> TicketPickList
        {
            get => _TicketPickList;
            set => SetProperty(ref _TicketPickList, value);
        }

        public Page_2_1_2_ViewModel.OrderDataModel OrderData { get; set; }

        /// <summary>
        /// Starts at 6 and is replaced on arrival by the smaller of the order's tktLimit and
        /// EmptySeats, so a limit of 6 with 4 empty seats gives 4.
        /// </summary>
        public int TicketLimit { get; set; } = 6;

        /// <summary>
        /// Default notice shown until OnNavigatedTo rebuilds it with the fee value of the first
        /// loaded ticket kind.
        /// </summary>
        private string _TicketNote = $"注意事項{Environment.NewLine}．每張票劵將收取購票手續費{Environment.NewLine}．本系統提供預訂之票劵種類以各業者{Environment.NewLine}　開放為準{Environment.NewLine}．每筆交易可購票張數依各業者規定{Environment.NewLine}．如需退票應於票面出發時間前30分鐘{Environment.NewLine}　完成退票手續。{Environment.NewLine}．日票需於前一天23:30前退票完成{Environment.NewLine}．旅遊票劵應依據APP公告之定型化{Environment.NewLine}　契約辦理退票";
        public string TicketNote
        {
            get => _TicketNote;
            set => SetProperty(ref _TicketNote, value);
        }

        public Page_2_1_3_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            Title = "確認票劵種類及張數";

            NavigationService = navigationService;
            PageDialogService = pageDialogService;

            // The over-limit check runs before the nothing-picked check, so only one toast appears
            // and the command returns before any navigation or request.
            SubmitCommand = new DelegateCommand(async () =>
            {
                try
                {
                    if (TicketPickList.Sum(s => s.SelectedCount) > TicketLimit)
                    {
                        DataCentre.Instance.ToastMessage($"本車本次訂票最多 {TicketLimit} 張", true);
                        return;
                    }

                    if (!TicketPickList.Any(s => s.SelectedCount > 0))
                    {
                        DataCentre.Instance.ToastMessage("請設定車票種類與張數", true);
                        return;
                    }

                    // With AssignSeat set, no booking is made here: the whole pick list, zero
                    // counts included, goes to Page_2_1_4 together with the order.
                    if (OrderData.AssignSeat)
                    {
                        var p = new NavigationParameters { { "PickTicketData", this.TicketPickList }, { "OrderData", OrderData } };
                        await NavigationService.NavigateAsync("Page_2_1_4", p);
                        return;
                    }

                    // 直接開始訂票

                    ShowLoading();

                    // Only kinds with a count above zero are sent, each count turned into a string
                    // in num; counts of 2, 0 and 1 send two entries.
                    var response = await ApiCentre.Instance.Request0310(OrderData.OrderData.compId,
                        OrderData.OrderData.schNo,
                        OrderData.begStnId,
                        OrderData.endStnId,
                        OrderData.schTime,
                        TicketPickList.Where(f => f.SelectedCount > 0)
                            .Select(s => new ITB_O_0310_Tick { tktKindId = s.tktKindId, num = s.SelectedCount.ToString() })
                            .ToList(), OrderData.carType);

                    HideLoading();

                    // A result of "0" counts as success, and each returned seatNo becomes a
                    // SeatDataObj handed on to Page_2_1_5.
                    if (response.result == "0")
                    {
                        // 正常訂票，直接前往 2_1_5
                        var seatsData = new System.Collections.Generic.List<Page_2_1_4_ViewModel.SeatDataObj>();
                        seatsData = response.list.Select(s => new Page_2_1_4_ViewModel.SeatDataObj { seatNo = s.seatNo }).ToList();

                        var p = new NavigationParameters { { "PickTicketData", this.TicketPickList }, { "OrderData", OrderData }, { "SeatsData", seatsData } };
                        await NavigationService.NavigateAsync("Page_2_1_5", p);
                        return;
                    }
                    else
                    {
                        // Any other result shows the server's own message; the loading indicator
                        // was already hidden before the result check.
                        DataCentre.Instance.ToastMessage(response.message, false);
                    }
                }
                catch (Exception)
                {
                    // Hides the loading indicator so it does not stay on screen after a failure.
                    // A message tells the traveller that the booking did not go through.
                    HideLoading();
                    DataCentre.Instance.ToastMessage("訂票失敗，請稍後再試", true);
                }
            });
        }

        /// <summary>
        /// SetProperty reports changes through this override, which hooks the items of each newly
        /// assigned TicketPickList so that their count changes reach the view model.
        /// </summary>
        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);

            try
            {
                // A null PropertyName throws here and is swallowed by the empty catch. Only items
                // present at assignment are subscribed; items added to the same collection later
                // are not hooked.
                if (args.PropertyName.Equals("TicketPickList"))
                {
                    foreach (var item in TicketPickList)
                    {
                        item.PropertyChanged += TicketPickViewData_PropertyChanged;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reacts only to SelectedCount changes and rebuilds every derived value from the full
        /// list, not just from the item that sent the event.
        /// </summary>
        private void TicketPickViewData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName.Equals(nameof(Page_2_1_3_ViewData.SelectedCount)))
                {
                    // 計算選取數量
                    TicketSelected = TicketPickList.Sum(s => s.SelectedCount);

                    // 計算尚可選取數量
                    var left = TicketLimit - TicketSelected;
                    // Every item gets the same remaining allowance: a limit of 6 with counts of 2
                    // and 1 gives TicketSelected 3 and CountLeft 3 on each item. Picking past the
                    // limit gives a negative value, such as 6 minus 7 giving -1.
                    foreach (var item in TicketPickList)
                    {
                        item.CountLeft = left;
                    }

                    // 購票手續費
                    ProcessingFee = TicketPickList.Sum(s => s.SelectedCount * s.processFee.GetInt(0));

                    // 優惠費
                    var subsidy = TicketPickList.Sum(s => s.SelectedCount * s.subsidy.GetInt(0));

                    // 小計顯示
                    TicketSubtotal = new FormattedString
                    {
                        Spans = {
                            new Span{
                                // Labels are black at 16 times BasicFont and values red at 24
                                // times BasicFont. The second line, for the subsidy, has text only
                                // when subsidy is above zero; with no subsidy its four spans are
                                // empty and only the count and fee line shows.
                                Text = $"購票張數 ",
                                FontSize = BasicFont*16,
                                TextColor = Color.Black,
                                FontAttributes = FontAttributes.Bold
                            },
                            new Span{
                                Text = $"{TicketSelected}",
                                FontSize = BasicFont*24,
                                TextColor = Color.Red,
                                FontAttributes = FontAttributes.Bold
                            },
                            new Span{
                                Text = $" 張 購票手續費 ",
                                FontSize = BasicFont*16,
                                TextColor = Color.Black,
                                FontAttributes = FontAttributes.Bold
                            },
                            new Span{
                                Text = $"{ProcessingFee}",
                                FontSize = BasicFont*24,
                                TextColor = Color.Red,
                                FontAttributes = FontAttributes.Bold
                            },
                            new Span{
                                Text = $" 元",
                                FontSize = BasicFont*16,
                                TextColor = Color.Black,
                                FontAttributes = FontAttributes.Bold
                            },

                            new Span{
                                Text = subsidy>0? Environment.NewLine : ""
                            },

                            new Span{
                                Text = subsidy>0? "扣除優惠折抵 " : "",
                                FontSize = BasicFont*16,
                                TextColor = Color.Black,
                                FontAttributes = FontAttributes.Bold
                            },
                            new Span{
                                Text = subsidy>0? subsidy.ToString() : "",
                                FontSize = BasicFont*24,
                                TextColor = Color.Red,
                                FontAttributes = FontAttributes.Bold
                            },
                            new Span{
                                Text = subsidy>0? " 元" : "",
                                FontSize = BasicFont*16,
                                TextColor = Color.Black,
                                FontAttributes = FontAttributes.Bold
                            },

                        }
                    };
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Being async void, this method has no caller to receive its errors, so the catch below
        /// handles failures of the request and of building the list.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            try
            {
                // If "Data" is missing or is not an OrderDataModel, nothing is loaded and
                // OrderData keeps its earlier value.
                if (parameters.ContainsKey("Data"))
                {
                    var p = parameters["Data"] as Page_2_1_2_ViewModel.OrderDataModel;
                    if (p is not null)
                    {
                        // 保存訂單資料
                        this.OrderData = p;

                        // 實際訂票上限還需要考量空位數量
                        this.TicketLimit = Math.Min(p.tktLimit, p.EmptySeats);

                        // The indicator stays up until the ticket kinds are loaded and the notice
                        // is rebuilt, or until the catch hides it.
                        ShowLoading();

                        // 取得該趟 排程編號 網路編號 的所有票種
                        var response = await ApiCentre.Instance.Request0304(p.begStnId, p.endStnId, p.OrderData.schTime, p.OrderData.compId, p.OrderData.schNo, OrderData.carType);

                        // processFee is trimmed as it is stored, and assigning the new collection
                        // goes through OnPropertyChanged, which hooks its items.
                        this.TicketPickList = response.tktPriceList.Select(s => new Page_2_1_3_ViewData
                        {
                            tktKindId = s.tktKindId,
                            tktKindName = s.tktKindName,
                            tktPrice = s.tktPrice,
                            processFee = s.processFee.Trim(),
                            subsidy = s.subsidy,
                            tktPriceCut = s.tktPriceCut
                        }).ToList().ToObservableCollection();

                        // 注意事項內容
                        if(this.TicketPickList.Any())
                            TicketNote = $"注意事項{Environment.NewLine}．每張票劵將收取{response.tktPriceList.Select(s => s.processFee).FirstOrDefault()}元購票手續費{Environment.NewLine}．本系統提供預訂之票劵種類以各業者{Environment.NewLine}　開放為準{Environment.NewLine}．每筆交易可購票券張數依各業者規定{Environment.NewLine}．如需退票應於票面出發時間前30分鐘{Environment.NewLine}　完成退票手續。{Environment.NewLine}．日票需於前一天23:30前退票完成{Environment.NewLine}．旅遊票劵應依據APP公告之定型化{Environment.NewLine}　契約辦理退票";

                        HideLoading();
                    }
                }
            }
            catch (Exception)
            {
                // A failed request or projection also hides the indicator and tells the user that
                // the ticket kinds could not be loaded.
                HideLoading();
                DataCentre.Instance.ToastMessage("無法取得票種資料，請稍後再試", true);
            }
        }

        /// <summary>
        /// A ticket kind row from the 0304 response with two bindable counts added for the picker.
        /// </summary>
        public class Page_2_1_3_ViewData : ITB_O_0304R_Data
        {
            private int _SelectedCount;

            /// <summary>
            /// Starts at 5 and keeps that value until the first SelectedCount change sets it from
            /// TicketLimit.
            /// </summary>
            private int _CountLeft = 5;

            /// <summary>
            /// 使用者選取數量
            /// </summary>
            public int SelectedCount
            {
                get => _SelectedCount;
                set => SetProperty(ref _SelectedCount, value);
            }

            /// <summary>
            /// 剩下還可以選取數量
            /// </summary>
            public int CountLeft
            {
                get => _CountLeft;
                set => SetProperty(ref _CountLeft, value);
            }
        }
    }
}
