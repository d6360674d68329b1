/*
 * Expands one historical order into one card per ticket and acts on taps according to each
 * ticket's status. The order arrives as ITB_O_0502R_Data under the "TicketData" navigation key.
 * OnNavigatedTo is the only place TicketData gets filled, because AppearingCommand does nothing.
 * Each card's DataObject is rebuilt as an ITB_O_0501R_Data that copies the order but carries that
 * ticket's own price, which is the shape Page_6_4_4 reads when a card is passed on. Used (E) and
 * refunded (R) tickets fetch a certificate link through Request0503 and open it, while O tickets
 * go to Page_6_4_4.
 */
using PRISALIN.Support;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using TorlaZa.Models;
using TorlaZa.ViewModels;
using TorlaZa.Views;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_6_4_3_ViewModel : Page_Base_ViewModel
    {
        public ICommand TicketCommand { get; set; }
        private ObservableCollection<Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData> _TicketData = new ObservableCollection<Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData>();
        public ObservableCollection<Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData> TicketData
        {
            get => _TicketData;
            set => SetProperty(ref _TicketData, value);
        }

        private bool _IsDataEmpty;
        public bool IsDataEmpty
        {
            get => _IsDataEmpty;
            set => SetProperty(ref _IsDataEmpty, value);
        }

        public Page_6_4_3_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            this.Title = "歷史紀錄";

            this.NavigationService = navigationService;
            this.PageDialogService = pageDialogService;

            this.AppearingCommand = new DelegateCommand<object>(async obj =>
            {
                return;
            });
            // A tap on a ticket with a status other than E, R or O does nothing.
            this.TicketCommand = new DelegateCommand<Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData>(async obj =>
            {
                try
                {
                    // Only E and R reach the 0503 call, so its type argument is "boarding" for E
                    // and "refund" for R. If the DataObject is not an ITB_O_0501R_Data, the call
                    // is skipped.
                    if (obj.tktStatus == "E" || obj.tktStatus == "R")
                    {
                        if (obj.DataObject is ITB_O_0501R_Data data)
                        {
                            // The spinner is hidden before the result check, so it clears whether
                            // the link opens or a toast is shown.
                            this.ShowLoading();
                            var response = await ApiCentre.Instance.Request0503(data.compId, data.saleRecNo, obj.tktNo, obj.tktStatus == "E" ? "boarding" : obj.tktStatus == "R" ? "refund" : "pay");
                            this.HideLoading();
                            if (response.result == "0")
                            {
                                // certificateUrl is opened outside the app with Device.OpenUri. A
                                // value that is not an absolute URI makes the Uri constructor
                                // throw, and the catch below takes that exception.
                                Device.OpenUri(new Uri(response.certificateUrl));
                            }
                            else
                            {
                                DataCentre.Instance.ToastMessage(response);
                            }
                            return;
                        }
                    }
                    else if (obj.tktStatus == "O")
                    {
                        // The whole card is passed rather than the raw record. Page_6_4_4 reads it
                        // as Page_6_1_2_MyTicketData and uses its DataObject, tktNo and Qrcode.
                        var tmpPara = new NavigationParameters { { "TicketData", obj } };
                        await NavigationService.NavigateAsync(nameof(Page_6_4_4), tmpPara);
                    }
                }
                catch (Exception ex)
                {
                }
            });
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            try
            {
                if (parameters.ContainsKey("TicketData"))
                {
                    // Any other payload type under this key leaves TicketData as its initial empty
                    // collection.
                    if (parameters["TicketData"] is ITB_O_0502R_Data ticketData)
                    {
                        // Builds one card per detail line, each with TicketCount 1. The nested
                        // tktDtlList copy keeps tktNo, prices, fees, subsidy and seat, so
                        // Page_6_4_4 can look up refProcessFee and subsidy by tktNo. The status
                        // sets the overlay text: E is used, R is refunded, O and D are expired,
                        // and anything else gets none. Only E and O get a button label.
                        this.TicketData = ticketData.tktDtlList.Select(s => new Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData
                        {
                            DataObject = new ITB_O_0501R_Data { begStnName = ticketData.begStnName, endStnName = ticketData.endStnName, begAreaName = ticketData.begAreaName, endAreaName = ticketData.endAreaName, begStnNote = ticketData.begStnNote, compId = ticketData.compId, compName = ticketData.compName, compLogo = ticketData.compLogo, saleRecNo = ticketData.saleRecNo, schTime = ticketData.schTime, wifi = ticketData.wifi, usb = ticketData.usb, wc = ticketData.wc, tktDtlList = ticketData.tktDtlList.Select(st => new ITB_O_0501R_tktDtl() { tktNo = st.tktNo, TktPrice = st.TktPrice, subsidy = st.subsidy, refProcessFee = st.refProcessFee, ProcessFee = st.ProcessFee, seatNo = st.seatNo }).ToList(), tktPrice = s.TktPrice },
                            StartEndPoint = $"{ticketData.begAreaName}/{ticketData.begStnName} → {ticketData.endAreaName}/{ticketData.endStnName}",
                            BusName = ticketData.compName,
                            BusIcon = ticketData.compLogo,
                            TicketSN = s.tktNo,
                            StartPointInfo = new FormattedString()
                            {
                                Spans =
                            {
                                new Span()
                                {
                                    // No dash-to-slash replacement happens here, so schTime must
                                    // already use slashes to match the pattern.
                                    Text = ticketData.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm") ,
                                    FontSize = 27 * BasicFont,
                                    TextColor = Color.Black,
                                    FontAttributes = FontAttributes.Bold
                                },
                                new Span()
                                {
                                    Text = "出發　　" ,
                                    FontSize = 14 * BasicFont,
                                    TextColor = Color.Black,
                                    FontAttributes = FontAttributes.Bold
                                }
                            }
                            },
                            StartDate = ticketData.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("yyyy/MM/dd"),
                            StartTime = ticketData.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"),
                            SeatsInfo = s.seatNo,
                            tktNo = s.tktNo,
                            tktStatus = s.tktStatus,
                            FilterUSB = ticketData.usb,
                            FilterWC = ticketData.wc,
                            FilterWIFI = ticketData.wifi,
                            Subtotal = ticketData.TktPrice,
                            StartEndPointFontSize = ($"{ticketData.begAreaName}/{ticketData.begStnName} → {ticketData.endAreaName}/{ticketData.endStnName}").Length > 13 ? 車票起訖文字大小 * 13 / ($"{ticketData.begAreaName}/{ticketData.begStnName} → {ticketData.endAreaName}/{ticketData.endStnName}").Length : 車票起訖文字大小,
                            TicketCount = 1,
                            BlockText = s.tktStatus == "E" ? "\n已使用" : s.tktStatus == "R" ? "\n已退票" : s.tktStatus == "O" ? "\n過期" : s.tktStatus == "D" ? "\n已過期" : "",
                            BlockButtonText = s.tktStatus == "E" ? "寄送搭乘證明" : s.tktStatus == "O" ? "過期處理" : "",
                            Qrcode = s.qrCode
                        }).ToList().ToObservableCollection();
                        // Set from the rebuilt list, so an order with no detail lines shows the
                        // empty state.
                        this.IsDataEmpty = !this.TicketData.Any();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }


}
