/*
 * Runs a seat-picking screen. On arrival it takes the chosen ticket kinds and the order, sets the
 * number of seats to pick to the total ticket count, and loads the seat map into five column
 * collections. Tapping a seat toggles it within that limit and refreshes the remaining-seat text.
 * Submitting sends the picked seat numbers, plus one entry per ticket, to the booking request, and
 * on success passes the selection to the next page. A failure reloads the map, offers a fresh
 * login, or leaves the page.
 */
using PRISALIN.Support;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TorlaZa.Models;
using Utility.Toolbox;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;
namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Shared state is the five column collections. Both commands and the subtotal text are
    /// computed over their concatenation, so a seat counts as picked only through its IsSelected
    /// flag.
    /// </summary>
    public class Page_2_1_4_ViewModel : Page_Base_ViewModel
    {
        public ICommand SubmitCommand { get; set; }
        /// <summary>
        /// Takes the tapped seat object as its parameter and toggles its selection.
        /// </summary>
        public ICommand SeatSelectCommamd { get; set; }
        /// <summary>
        /// Holds the "seats left to pick" text. It is rebuilt after each load and each accepted
        /// tap, using SeatLimit minus the current selected count.
        /// </summary>
        public FormattedString SeatsSubtotal { get => _SeatsSubtotal; set => SetProperty(ref _SeatsSubtotal, value); }
        /// <summary>
        /// Each column holds the seats that share one col value, sorted by numeric row, so equal
        /// indexes across the columns form one row of the map.
        /// </summary>
        public ObservableCollection<SeatDataObj> SeatsColumn_1 { get => _SeatsColumn_1; set => SetProperty(ref _SeatsColumn_1, value); }
        public ObservableCollection<SeatDataObj> SeatsColumn_2 { get => _SeatsColumn_2; set => SetProperty(ref _SeatsColumn_2, value); }
        public ObservableCollection<SeatDataObj> SeatsColumn_3 { get => _SeatsColumn_3; set => SetProperty(ref _SeatsColumn_3, value); }
        public ObservableCollection<SeatDataObj> SeatsColumn_4 { get => _SeatsColumn_4; set => SetProperty(ref _SeatsColumn_4, value); }
        public ObservableCollection<SeatDataObj> SeatsColumn_5 { get => _SeatsColumn_5; set => SetProperty(ref _SeatsColumn_5, value); }
        /// <summary>
        /// Holds the ticket kinds with their SelectedCount values. Their sum becomes SeatLimit, and
        /// the collection is expanded per ticket for the booking request and passed on to the next
        /// page.
        /// </summary>
        public ObservableCollection<Page_2_1_3_ViewModel.Page_2_1_3_ViewData> PickTicketData { get; set; }
        public Page_2_1_2_ViewModel.OrderDataModel OrderData { get; set; }
        /// <summary>
        /// Stays at 6 only until OnNavigatedTo receives valid parameters and replaces it with the
        /// ticket total.
        /// </summary>
        public int SeatLimit { get; set; } = 6;
        /// <summary>
        /// A seat that derives its own display colour from status, seatNo and IsSelected.
        /// </summary>
        public class SeatDataObj : ITB_O_0305R_Data
        {
            /// <summary>
            /// Runs after the base raises the change notification, so bindings on the changed
            /// property update first. BackGround is then recomputed from the current values.
            /// </summary>
            protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
            {
                base.OnPropertyChanged(args);
                try
                {
                    // Setting BackGround raises OnPropertyChanged again, but "BackGround" is not
                    // in this list, so it does not recurse.
                    if (args.PropertyName == "status" || args.PropertyName == "seatNo" || args.PropertyName == "IsSelected")
                    {
                        // An empty seatNo always gives Transparent, which lets gaps in the grid
                        // render as blanks. Statuses Y and D switch between the same two colours
                        // by IsSelected. X and A share one fixed colour, while N and M each show a
                        // fixed colour. Any other status leaves the current colour in place.
                        switch (status)
                        {
                            case "Y":
                                BackGround = string.IsNullOrEmpty(seatNo) ? BackGround = Color.Transparent : IsSelected == false ? Color.FromHex("#D8D8D8") : Color.FromHex("#5BC5EF");
                                break;
                            case "X":
                                BackGround = string.IsNullOrEmpty(seatNo) ? Color.Transparent : Color.FromHex("#D0021B");
                                break;
                            case "A":
                                BackGround = string.IsNullOrEmpty(seatNo) ? Color.Transparent : Color.FromHex("#D0021B");
                                break;
                            case "D":
                                BackGround = string.IsNullOrEmpty(seatNo) ? Color.Transparent : IsSelected == true ? Color.FromHex("#5BC5EF") : BackGround = Color.FromHex("#D8D8D8");
                                break;
                            case "N":
                                BackGround = string.IsNullOrEmpty(seatNo) ? Color.Transparent : Color.FromHex("#D8D8D8");
                                break;
                            case "M":
                                BackGround = string.IsNullOrEmpty(seatNo) ? Color.Transparent : Color.FromHex("#5BC5EF");
                                break;
                            default:
                                break;
                        }                        
                    }
                }
                catch (Exception) { }
            }
            public Color BackGround { get => _BackGround; set => SetProperty(ref _BackGround, value); }
            public bool IsSelected { get => _IsSelected; set => SetProperty(ref _IsSelected, value); }
            private Color _BackGround = Color.Transparent;
            private bool _IsSelected;
        }
        private FormattedString _SeatsSubtotal = "";
        private ObservableCollection<SeatDataObj> _SeatsColumn_1 = new ObservableCollection<SeatDataObj>();
        private ObservableCollection<SeatDataObj> _SeatsColumn_2 = new ObservableCollection<SeatDataObj>();
        private ObservableCollection<SeatDataObj> _SeatsColumn_3 = new ObservableCollection<SeatDataObj>();
        private ObservableCollection<SeatDataObj> _SeatsColumn_4 = new ObservableCollection<SeatDataObj>();
        private ObservableCollection<SeatDataObj> _SeatsColumn_5 = new ObservableCollection<SeatDataObj>();
        public Page_2_1_4_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            Title = "選座位";
            NavigationService = navigationService;
            PageDialogService = pageDialogService;            
            SubmitCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // Materialised with ToList, so this list keeps the picked seat objects after
                    // the columns are replaced below.
                    var seatsData = SeatsColumn_1.Concat(SeatsColumn_2).Concat(SeatsColumn_3).Concat(SeatsColumn_4).Concat(SeatsColumn_5).Where(f => f.IsSelected).ToList();
                    var select = seatsData.Count;
                    // Requires exactly SeatLimit picks. For example, with SeatLimit 3 and one
                    // pick, the toast reports 2 seats still to choose and nothing is sent.
                    if (SeatLimit != select)
                    {
                        DataCentre.Instance.ToastMessage($"您尚有 {SeatLimit - select} 個座位未選擇", false); return;
                    }
                    ShowLoading();
                    // Sends one default-seat entry per ticket from ExpandPicketTick together with
                    // the picked seat numbers, both taken from this page's state.
                    var result = await ApiCentre.Instance.Request0306(OrderData.OrderData.compId, OrderData.OrderData.begStnId, OrderData.OrderData.endStnId, OrderData.OrderData.schTime, ExpandPicketTick(), seatsData.Where(f => f.IsSelected).Select(s => s.seatNo).ToList(), OrderData.OrderData.schNo, OrderData.OrderData.carType);
                    HideLoading();
                    if (result.result == "0")
                    {
                        // Replacing the collections clears the bound grid. The seat objects still
                        // travel to the next page through seatsData.
                        SeatsColumn_1 = new ObservableCollection<SeatDataObj>();
                        SeatsColumn_2 = new ObservableCollection<SeatDataObj>();
                        SeatsColumn_3 = new ObservableCollection<SeatDataObj>();
                        SeatsColumn_4 = new ObservableCollection<SeatDataObj>();
                        SeatsColumn_5 = new ObservableCollection<SeatDataObj>();
                        var navigationParams = new NavigationParameters();
                        navigationParams.Add("PickTicketData", PickTicketData);
                        navigationParams.Add("OrderData", OrderData);
                        navigationParams.Add("SeatsData", seatsData);
                        await NavigationService.NavigateAsync("Page_2_1_5", navigationParams);
                    }
                    else if (result.result == "904")
                    {
                        // Confirming navigates to an absolute route, which replaces the navigation
                        // stack. The toast on the next line is shown whether or not the user
                        // confirms.
                        if (await PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消"))
                            await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                        DataCentre.Instance.ToastMessage(result);
                    }
                    else
                    {
                        // ProcessBookSeat is not awaited. It refetches the map and builds new seat
                        // objects, so the user's picks are dropped and only seats with status "D"
                        // come back selected.
                        DataCentre.Instance.ToastMessage("訂位資料有誤，請重新選位", false);
                        ProcessBookSeat();
                    }
                }
                catch (Exception) { HideLoading(); }
            });
            SeatSelectCommamd = new DelegateCommand<SeatDataObj>((obj) =>
            {
                try
                {
                    // Tapping a seat that is already selected clears it.
                    // A seat can be picked only while fewer than SeatLimit seats are selected, and
                    // only if its status is "D" or "Y".
                    if ((obj.IsSelected || SeatsColumn_1.Concat(SeatsColumn_2).Concat(SeatsColumn_3).Concat(SeatsColumn_4).Concat(SeatsColumn_5).Count(s => s.IsSelected) < SeatLimit) && (obj.status == "D" || obj.status == "Y"))
                    {
                        // A seat with status "D" also passes the check, so a pre-selected seat can
                        // be deselected.
                        obj.IsSelected = !obj.IsSelected;
                        var select = SeatsColumn_1.Concat(SeatsColumn_2).Concat(SeatsColumn_3).Concat(SeatsColumn_4).Concat(SeatsColumn_5).Count(f => f.IsSelected);
                        SeatsSubtotal = new FormattedString
                        {
                            Spans =
                        {
                            new Span { Text = "您還有 ", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), TextColor=Color.Black },
                            new Span { Text = $"{SeatLimit - select}", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeMedium"),  TextColor=Color.Red },
                            new Span { Text = " 個空位未選擇", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), TextColor=Color.Black }
                        }
                        };
                    }
                }
                catch (Exception) { }
            });
        }       
        /// <summary>
        /// Loads the seat map and rebuilds every column and the subtotal. It is async void, so
        /// callers cannot await it, and any exception is absorbed by its own catch.
        /// </summary>
        public async void ProcessBookSeat()
        {
            try
            {
            ShowLoading("取得座位...");
            var getSeatResult = await ApiCentre.Instance.Request0305(OrderData.OrderData.compId, OrderData.OrderData.schNo, OrderData.begStnId, OrderData.endStnId, OrderData.schTime, OrderData.carType);
            HideLoading();
            if (getSeatResult.result == "0")
            {
                // Finds the highest numeric row that has a real seat number. For example, if
                // numbered seats end at row 10 and rows 11–12 hold only empty entries, LastSeats
                // is 10. If no entry has a seat number, Max throws and the catch hides the loading
                // indicator.
                var LastSeats = getSeatResult.list.Where(s => !string.IsNullOrEmpty(s.seatNo)).Max(M => M.row.GetInt());
                // Drops the trailing rows beyond LastSeats, so the grid ends at the last real
                // seat.
                var seatsdataSource = getSeatResult.list.Where(f => f.row.GetInt() <= LastSeats);
                // Seats returned with status "D" start selected, so they count toward SeatLimit
                // before the user taps anything.
                SeatsColumn_1 = seatsdataSource.Where(f => f.col == "1").OrderBy(o => o.row.GetInt()).Select(s => new SeatDataObj { col = s.col, row = s.row, status = s.status, seatNo = s.seatNo, IsSelected = s.status == "D" }).ToList().ToObservableCollection();
                SeatsColumn_2 = seatsdataSource.Where(f => f.col == "2").OrderBy(o => o.row.GetInt()).Select(s => new SeatDataObj { col = s.col, row = s.row, status = s.status, seatNo = s.seatNo, IsSelected = s.status == "D" }).ToList().ToObservableCollection();
                SeatsColumn_3 = seatsdataSource.Where(f => f.col == "3").OrderBy(o => o.row.GetInt()).Select(s => new SeatDataObj { col = s.col, row = s.row, status = s.status, seatNo = s.seatNo, IsSelected = s.status == "D" }).ToList().ToObservableCollection();
                SeatsColumn_4 = seatsdataSource.Where(f => f.col == "4").OrderBy(o => o.row.GetInt()).Select(s => new SeatDataObj { col = s.col, row = s.row, status = s.status, seatNo = s.seatNo, IsSelected = s.status == "D" }).ToList().ToObservableCollection();
                SeatsColumn_5 = seatsdataSource.Where(f => f.col == "5").OrderBy(o => o.row.GetInt()).Select(s => new SeatDataObj { col = s.col, row = s.row, status = s.status, seatNo = s.seatNo, IsSelected = s.status == "D" }).ToList().ToObservableCollection();
                HideLoading();
                // For example, with SeatLimit 3 and one "D" seat in the map, select is 1 and the
                // text shows 2.
                var select = SeatsColumn_1.Count(s => s.IsSelected) + SeatsColumn_2.Count(s => s.IsSelected) + SeatsColumn_3.Count(s => s.IsSelected) + SeatsColumn_4.Count(s => s.IsSelected) + SeatsColumn_5.Count(s => s.IsSelected);
                SeatsSubtotal = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "您還有 ", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), TextColor=Color.Black },
                        new Span { Text = $"{SeatLimit - select}", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeMedium"),  TextColor=Color.Red },
                        new Span { Text = " 個空位未選擇", FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), TextColor=Color.Black }
                    }
                };
            }
            else if (getSeatResult.result == "S032")
            {
                await PageDialogService.DisplayAlertAsync("", getSeatResult.message, "確認");
                // Navigates to an absolute route, resetting the stack to the trip-selection flow.
                await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_1_1");
            }
            else
            {
                DataCentre.Instance.ToastMessage(getSeatResult);
                // A message that mentions "token" is treated like the duplicate-login case. Every
                // other failure is reported as too few seats, and the page goes back.
                if (getSeatResult.message.Contains("token"))
                {
                    if (await PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消"))
                        await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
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
        /// Builds one placeholder seat per ticket, each with an empty seatNo and that ticket's
        /// kind. For example, kinds with SelectedCount 2 and 1 give three entries. If
        /// PickTicketData is null, the exception is swallowed and an empty list is returned.
        /// </summary>
        private List<ITB_O_0306_defaultSeat> ExpandPicketTick()
        {
            var DefaultSeat_OrderData = new List<ITB_O_0306_defaultSeat>();
            try
            {
                foreach (var data in PickTicketData)
                {
                    for (int i = 0; i < data.SelectedCount; i++)
                        DefaultSeat_OrderData.Add(new ITB_O_0306_defaultSeat { seatNo = string.Empty, tktKindId = data.tktKindId });
                }
            }
            catch (Exception) { }
            return DefaultSeat_OrderData;
        }
        /// <summary>
        /// Loads the page only when both PickTicketData and OrderData are present with the expected
        /// types. Otherwise nothing is fetched, and SeatLimit and the columns keep their previous
        /// values.
        /// </summary>
        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                if (parameters.ContainsKey("PickTicketData"))
                {
                    var pickTicketData = parameters["PickTicketData"] as ObservableCollection<Page_2_1_3_ViewModel.Page_2_1_3_ViewData>;
                    if (pickTicketData != null)
                    {
                        if (parameters.ContainsKey("OrderData"))
                        {
                            var orderData = parameters["OrderData"] as Page_2_1_2_ViewModel.OrderDataModel;
                            if (orderData != null)
                            {
                                PickTicketData = pickTicketData;
                                OrderData = orderData;
                                // Sets the pick limit to the ticket total. For example, 2 adult
                                // tickets and 1 child ticket give 3.
                                SeatLimit = pickTicketData.Sum(s => s.SelectedCount);
                                ShowLoading();
                                // ProcessBookSeat shows its own loading message, so the indicator
                                // from the previous line is replaced rather than stacked.
                                ProcessBookSeat();
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
