using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using TorlaZa.Views;
using TorlaZa.Models;
#if false // namespaces this app does not have
using IntelligentCommunication.src.ViewModels;
using IntelligentCommunication.src;
#endif
using Utility.Toolbox.Extensions;
using Newtonsoft.Json;
using static TorlaZa.ViewModels.Page_2_1_4_ViewModel;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Seat map of one booked trip. Seats are split into five column collections, one per seat
    /// column, each ordered by row, with the ticket's booked seats marked as selected.
    /// </summary>
    public class Page_6_1_4_ViewModel : Page_Base_ViewModel
    {
        #region Command
        public ICommand SettingSeatsCommand { get; set; }

        public ICommand ShareCommand { get; set; }

        public ICommand RefundCommand { get; set; }
        #endregion Command
        #region Property

        private ObservableCollection<SeatDataObj> _SeatsColumn_1 = new ObservableCollection<SeatDataObj>();

        public ObservableCollection<SeatDataObj> SeatsColumn_1
        {
            get { return _SeatsColumn_1; }
            set { SetProperty(ref _SeatsColumn_1, value); }
        }
        private ObservableCollection<SeatDataObj> _SeatsColumn_2 = new ObservableCollection<SeatDataObj>();

        public ObservableCollection<SeatDataObj> SeatsColumn_2
        {
            get { return _SeatsColumn_2; }
            set { SetProperty(ref _SeatsColumn_2, value); }
        }
        private ObservableCollection<SeatDataObj> _SeatsColumn_3 = new ObservableCollection<SeatDataObj>();

        public ObservableCollection<SeatDataObj> SeatsColumn_3
        {
            get { return _SeatsColumn_3; }
            set { SetProperty(ref _SeatsColumn_3, value); }
        }
        private ObservableCollection<SeatDataObj> _SeatsColumn_4 = new ObservableCollection<SeatDataObj>();

        public ObservableCollection<SeatDataObj> SeatsColumn_4
        {
            get { return _SeatsColumn_4; }
            set { SetProperty(ref _SeatsColumn_4, value); }
        }
        private ObservableCollection<SeatDataObj> _SeatsColumn_5 = new ObservableCollection<SeatDataObj>();

        public ObservableCollection<SeatDataObj> SeatsColumn_5
        {
            get { return _SeatsColumn_5; }
            set { SetProperty(ref _SeatsColumn_5, value); }
        }
        #endregion Property

        public Page_6_1_4_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            Title = "座位表";
            NavigationService = navigationService;
            PageDialogService = pageDialogService;

            AppearingCommand = new DelegateCommand<object>((obj) =>
            {
            });
        }

        /// <summary>
        /// Loads the seat map only when the TicketData parameter carries order data of type
        /// ITB_O_0501R_Data. Otherwise nothing is requested and the columns stay empty.
        /// </summary>
        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            try
            {
                if (parameters.ContainsKey("TicketData"))
                {
                    if (parameters["TicketData"] is Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData _TicketData)
                    {
                        if (_TicketData.DataObject is ITB_O_0501R_Data _TicketObj)
                        {
                            ShowLoading();

                            // Every seat number in the ticket's detail list is sent, along with
                            // the company and the schedule number.
                            var _Result = await ApiCentre.Instance.Request0507(new ITB_O_0507
                            {
                                compId = _TicketObj.compId,
                                seatNo = _TicketObj.tktDtlList.Select(s => s.seatNo).ToList(),
                                schNo = _TicketObj.schNo
                            });

                            if (_Result.ApiSuccess)
                            {
                                // LastSeats is the highest row that still holds a real seat
                                // number, and rows after it are trimmed from the map. For example,
                                // seats in rows 1–10 with empty rows 11–12 give LastSeats 10. If
                                // no entry has a seat number, Max throws and the catch below only
                                // hides the loading indicator.
                                int LastSeats = _Result.list.Where(s => !string.IsNullOrEmpty(s.seatNo)).Max(M => M.row.GetInt());
                                var _ResultList = _Result.list.Where(f => f.row.GetInt() <= LastSeats);

                                // Columns are matched by the strings "1" to "5", so entries with
                                // any other col value are not shown. Rows are sorted numerically,
                                // so row "10" follows "9". Status "D" is what marks a seat as
                                // selected.
                                SeatsColumn_1 = _ResultList.Where(f => f.col == "1").OrderBy(o => o.row.GetInt()).Select(s => new SeatDataObj
                                {
                                    col = s.col,
                                    row = s.row,
                                    status = s.status,
                                    seatNo = s.seatNo,
                                    IsSelected = s.status == "D"
                                }).ToList().ToObservableCollection();

                                SeatsColumn_2 = _ResultList.Where(f => f.col == "2").OrderBy(o => o.row.GetInt()).Select(s => new SeatDataObj
                                {
                                    col = s.col,
                                    row = s.row,
                                    status = s.status,
                                    seatNo = s.seatNo,
                                    IsSelected = s.status == "D"
                                }).ToList().ToObservableCollection();

                                SeatsColumn_3 = _ResultList.Where(f => f.col == "3").OrderBy(o => o.row.GetInt()).Select(s => new SeatDataObj
                                {
                                    col = s.col,
                                    row = s.row,
                                    status = s.status,
                                    seatNo = s.seatNo,
                                    IsSelected = s.status == "D"
                                }).ToList().ToObservableCollection();

                                SeatsColumn_4 = _ResultList.Where(f => f.col == "4").OrderBy(o => o.row.GetInt()).Select(s => new SeatDataObj
                                {
                                    col = s.col,
                                    row = s.row,
                                    status = s.status,
                                    seatNo = s.seatNo,
                                    IsSelected = s.status == "D"
                                }).ToList().ToObservableCollection();

                                SeatsColumn_5 = _ResultList.Where(f => f.col == "5").OrderBy(o => o.row.GetInt()).Select(s => new SeatDataObj
                                {
                                    col = s.col,
                                    row = s.row,
                                    status = s.status,
                                    seatNo = s.seatNo,
                                    IsSelected = s.status == "D"
                                }).ToList().ToObservableCollection();
                            }

                            // Reached after a successful call and after a failed one alike. On
                            // failure the columns keep their previous contents.
                            HideLoading();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error ends here with the loading indicator closed and no message to the
                // user.
                HideLoading();
            }
        }
    }
}
