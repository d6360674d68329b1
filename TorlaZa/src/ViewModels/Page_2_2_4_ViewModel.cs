using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using PRISALIN.Support;
#if false // namespaces this app does not have
using PRISALIN.Models.CommResult;
#endif
using System.Collections.ObjectModel;
using System.Windows.Input;
using Prism.Commands;
using Xamarin.Forms;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;


namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Seat picking for one trip. Seats are split into five columns by their col value, pre-marked
    /// with held seats, and capped at the number of tickets bought.
    /// </summary>
    public class Page_2_2_4_ViewModel : Page_Base_ViewModel
    {
        public ICommand SubmitCommand { get; set; }
        public ICommand SeatSelectCommamd { get; set; }

        /// <summary>
        /// Stays empty until the seat map loads or a seat is toggled.
        /// </summary>
        private FormattedString _SeatsSubtotal = (FormattedString)"";
        public FormattedString SeatsSubtotal
        {
            get
            {
                return _SeatsSubtotal;
            }
            set
            {
                SetProperty(ref this._SeatsSubtotal, value);
            }
        }

        private ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj> _SeatsColumn_1 = new ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj>();
        public ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj> SeatsColumn_1
        {
            get
            {
                return _SeatsColumn_1;
            }
            set
            {
                SetProperty(ref this._SeatsColumn_1, value);
            }
        }
        private ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj> _SeatsColumn_2 = new ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj>();
        public ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj> SeatsColumn_2
        {
            get
            {
                return _SeatsColumn_2;
            }
            set
            {
                SetProperty(ref this._SeatsColumn_2, value);
            }
        }
        private ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj> _SeatsColumn_3 = new ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj>();
        public ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj> SeatsColumn_3
        {
            get
            {
                return _SeatsColumn_3;
            }
            set
            {
                SetProperty(ref this._SeatsColumn_3, value);
            }
        }
        private ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj> _SeatsColumn_4 = new ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj>();
        public ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj> SeatsColumn_4
        {
            get
            {
                return _SeatsColumn_4;
            }
            set
            {
                SetProperty(ref this._SeatsColumn_4, value);
            }
        }
        private ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj> _SeatsColumn_5 = new ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj>();
        public ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj> SeatsColumn_5
        {
            get
            {
                return _SeatsColumn_5;
            }
            set
            {
                SetProperty(ref this._SeatsColumn_5, value);
            }
        }

        public ObservableCollection<Page_2_1_3_ViewModel.Page_2_1_3_ViewData> PickTicketData { get; set; }
        public Page_2_1_2_ViewModel.OrderDataModel OrderData { get; set; }
        public int SeatLimit { get; set; } = 6;

        private Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData _OldTicketData;
        public Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData OldTicketData
        {
            get { return _OldTicketData; }
            set { SetProperty(ref _OldTicketData , value); }
        }

        public Page_2_2_4_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            Title = "選座位";
            this.NavigationService = navigationService;
            this.PageDialogService = pageDialogService;
            this.SubmitCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // Seats are collected column 1 through 5 and by row within each column. This
                    // order is passed on both to the request and to the next page.
                    var seatsData = SeatsColumn_1.Concat(SeatsColumn_2).Concat(SeatsColumn_3).Concat(SeatsColumn_4).Concat(SeatsColumn_5).Where(f => f.IsSelected == true).ToList();
                    var count = seatsData.Count;
                    // Submitting needs exactly SeatLimit selected seats. The toast shows SeatLimit
                    // minus the current count, so 3 required with 1 picked reports 2.
                    if (SeatLimit != count)
                    {
                        DataCentre.Instance.ToastMessage($"您尚有 {SeatLimit - count} 個座位未選擇", false);
                        return;
                    }
                    // Loading is shown only after the count check passes. The catch below hides it
                    // if the request throws.
                    ShowLoading("", "", true);
                    var result = await ApiCentre.Instance.Request0306(
                        OrderData.OrderData.compId,
                        OrderData.OrderData.begStnId,
                        OrderData.OrderData.endStnId,
                        OrderData.OrderData.schTime,
                        ExpandPicketTick(),
                        seatsData.Where(f => f.IsSelected == true).Select(s => s.seatNo).ToList(),
                        OrderData.OrderData.schNo,
                        OrderData.OrderData.carType);
                    HideLoading();
                    if (result.result == "0")
                    {
                        // The columns are emptied before leaving. Only ProcessBookSeat fills them
                        // again, and OnNavigatedTo calls it only when both ticket and order data
                        // are passed.
                        SeatsColumn_1 = new ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj>();
                        SeatsColumn_2 = new ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj>();
                        SeatsColumn_3 = new ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj>();
                        SeatsColumn_4 = new ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj>();
                        SeatsColumn_5 = new ObservableCollection<Page_2_1_4_ViewModel.SeatDataObj>();
                        NavigationParameters Param = new NavigationParameters();
                        Param.Add("PickTicketData", PickTicketData);
                        Param.Add("OrderData", OrderData);
                        Param.Add("SeatsData", seatsData);
                        Param.Add("OldTicketData", OldTicketData);
                        await NavigationService.NavigateAsync("Page_2_2_5", Param);
                    }
                    else if (result.result == "904")
                    {
                        if (await PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消"))
                        {
                            // The absolute path replaces the whole navigation stack with the login
                            // page.
                            await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                        }
                        // This toast runs whether or not the user chose to log in again.
                        DataCentre.Instance.ToastMessage(result);
                    }
                    else
                    {
                        DataCentre.Instance.ToastMessage("訂位資料有誤，請重新選位", false);
                        // Reload seat map
                        ProcessBookSeat();
                    }
                }
                catch (Exception)
                {
                    HideLoading();
                }
                
            });
            this.SeatSelectCommamd = new DelegateCommand<Page_2_1_4_ViewModel.SeatDataObj>(obj =>
            {
                try
                {
                    // A seat that is already selected can always be toggled off. A new pick is
                    // allowed only while fewer than SeatLimit seats are selected, and only for
                    // status "D" or "Y".
                    if (obj.IsSelected || (SeatsColumn_1.Concat(SeatsColumn_2).Concat(SeatsColumn_3).Concat(SeatsColumn_4).Concat(SeatsColumn_5).Count(s => s.IsSelected) < SeatLimit && (obj.status == "D" || obj.status == "Y")))
                    {
                        obj.IsSelected = !obj.IsSelected;
                        var count = SeatsColumn_1.Concat(SeatsColumn_2).Concat(SeatsColumn_3).Concat(SeatsColumn_4).Concat(SeatsColumn_5).Count(f => f.IsSelected == true);
                        // Rebuilt after every toggle. For example, SeatLimit 4 with 1 selected
                        // reads "您還有 3 個空位未選擇", with the 3 in red at the medium size.
                        SeatsSubtotal = new FormattedString
                        {
                            Spans =
                            {
                                new Span
                                {
                                    Text = "您還有 ",
                                    FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"),
                                    TextColor = Color.Black
                                },
                                new Span
                                {
                                    Text = $"{SeatLimit-count}",
                                    FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeMedium"),
                                    TextColor = Color.Red
                                },
                                new Span
                                {
                                    Text = $" 個空位未選擇",
                                    FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"),
                                    TextColor = Color.Black
                                }
                            }
                        };
                    }
                }
                catch (Exception)
                {

                }
                return;
            });
        }

        public async void ProcessBookSeat()
        {
            try
            {
            // OnNavigatedTo also shows loading before calling this. Both success and failure paths
            // hide it after the request returns.
            ShowLoading("取得座位...", "", true);
            var result = await ApiCentre.Instance.Request0305(
                    OrderData.OrderData.compId,
                    OrderData.OrderData.schNo,
                    OrderData.begStnId,
                    OrderData.endStnId,
                    OrderData.schTime,
                    OrderData.carType);
            HideLoading();
            if (result.result == "0")
            {
                // Only rows up to the last row holding a real seat number are kept, so trailing
                // rows with no seat numbers are not drawn. For example, if numbered seats reach
                // row 10 and row 11 has only blank cells, row 11 is dropped.
                var LastSeats = result.list.Where(f => !string.IsNullOrEmpty(f.seatNo)).Max(M => M.row.GetInt());
                var templist = result.list.Where(f => f.row.GetInt() <= LastSeats);

                // Seats with status "D" start out selected, so they count against SeatLimit from
                // the moment the map loads.
                SeatsColumn_1 = templist.Where(f => f.col == "1").OrderBy(o => o.row.GetInt()).Select(s => new Page_2_1_4_ViewModel.SeatDataObj { col = s.col, row = s.row, status = s.status, seatNo = s.seatNo, IsSelected = (s.status == "D") ? true : false }).ToList().ToObservableCollection();
                SeatsColumn_2 = templist.Where(f => f.col == "2").OrderBy(o => o.row.GetInt()).Select(s => new Page_2_1_4_ViewModel.SeatDataObj { col = s.col, row = s.row, status = s.status, seatNo = s.seatNo, IsSelected = (s.status == "D") ? true : false }).ToList().ToObservableCollection();
                SeatsColumn_3 = templist.Where(f => f.col == "3").OrderBy(o => o.row.GetInt()).Select(s => new Page_2_1_4_ViewModel.SeatDataObj { col = s.col, row = s.row, status = s.status, seatNo = s.seatNo, IsSelected = (s.status == "D") ? true : false }).ToList().ToObservableCollection();
                SeatsColumn_4 = templist.Where(f => f.col == "4").OrderBy(o => o.row.GetInt()).Select(s => new Page_2_1_4_ViewModel.SeatDataObj { col = s.col, row = s.row, status = s.status, seatNo = s.seatNo, IsSelected = (s.status == "D") ? true : false }).ToList().ToObservableCollection();
                SeatsColumn_5 = templist.Where(f => f.col == "5").OrderBy(o => o.row.GetInt()).Select(s => new Page_2_1_4_ViewModel.SeatDataObj { col = s.col, row = s.row, status = s.status, seatNo = s.seatNo, IsSelected = (s.status == "D") ? true : false }).ToList().ToObservableCollection();
                HideLoading();

                // The remaining count shown at load already subtracts the pre-marked "D" seats.
                var count = SeatsColumn_1.Count(s => s.IsSelected == true) + SeatsColumn_2.Count(s => s.IsSelected == true) + SeatsColumn_3.Count(s => s.IsSelected == true) + SeatsColumn_4.Count(s => s.IsSelected == true) + SeatsColumn_5.Count(s => s.IsSelected == true);
                SeatsSubtotal = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text = "您還有 ",
                            FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"),
                            TextColor = Color.Black
                        },
                        new Span
                        {
                            Text = $"{SeatLimit-count}",
                            FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeMedium"),
                            TextColor = Color.Red
                        },
                        new Span
                        {
                            Text = $" 個空位未選擇",
                            FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"),
                            TextColor = Color.Black
                        }
                    }
                };

            }
            else if(result.result == "S032")
            {
                await PageDialogService.DisplayAlertAsync("", result.message, "確認");
                await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_1_1");
            }
            else
            {
                DataCentre.Instance.ToastMessage(result);
                // A failure message containing "token" is treated as a repeated login. Every other
                // failure is treated as the bus being short of seats and goes back one page.
                if (result.message.Contains("token"))
                {
                    if (await PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消"))
                    {
                        await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                    }
                }
                else
                {
                    await PageDialogService.DisplayAlertAsync("", "該班車坐位數不足，請重新選擇班次", "確認");
                    await NavigationService.GoBackAsync();
                }
            }
            }
            catch (Exception) { HideLoading(); }
        }

        /// <summary>
        /// Expands each ticket kind into one entry per ticket, each with an empty seat number. For
        /// example, kind A with count 2 and kind B with count 1 give three entries: A, A, B. If an
        /// exception is thrown, the entries built so far are returned.
        /// </summary>
        List<ITB_O_0306_defaultSeat> ExpandPicketTick()
        {
            var reval = new List<ITB_O_0306_defaultSeat>();
            try
            {
                foreach (var ticketItem in this.PickTicketData)
                {
                    for (int ticketCount = 0; ticketCount < ticketItem.SelectedCount; ticketCount++)
                    {
                        reval.Add(new ITB_O_0306_defaultSeat { seatNo = string.Empty, tktKindId = ticketItem.tktKindId });
                    }
                }
            }
            catch (Exception)
            { }

            return reval;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                if (parameters.ContainsKey("PickTicketData"))
                {
                    var _PickTicketData = parameters["PickTicketData"] as ObservableCollection<Page_2_1_3_ViewModel.Page_2_1_3_ViewData>;
                    if (_PickTicketData != null)
                    {
                        if (parameters.ContainsKey("OrderData"))
                        {
                            var _OrderData = parameters["OrderData"] as Page_2_1_2_ViewModel.OrderDataModel;
                            if (_OrderData != null)
                            {
                                PickTicketData = _PickTicketData;
                                OrderData = _OrderData;
                                // SeatLimit becomes the total number of tickets bought. The
                                // default of 6 only applies until this runs.
                                SeatLimit = PickTicketData.Sum(s => s.SelectedCount);
                                ShowLoading("", "", true);
                                ProcessBookSeat();
                            }
                        }
                    }
                }

                // Read separately from the ticket and order data, so it is kept even when those
                // are absent.
                if (parameters.ContainsKey("OldTicketData"))
                {
                    var _OldTicketData = parameters["OldTicketData"] as Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData;
                    if (_OldTicketData != null)
                    {
                        OldTicketData = _OldTicketData;
                    }
                }
            }
            catch (Exception)
            { }

        }
    }
}
