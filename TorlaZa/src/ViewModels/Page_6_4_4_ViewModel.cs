/*
 * Shows one expired ticket with its QR code and lets the user start a refund. OnNavigatedTo takes
 * the Page_6_1_2_MyTicketData card sent by Page_6_4_3, requires its DataObject to be an
 * ITB_O_0501R_Data, and copies it into the Page_6_1_3_MyTicketData shape. RefundCommand later
 * hands that shape to Page_6_2_1. While the page is visible the screen runs at full brightness:
 * AppearingCommand records the previous level in CurrentBrightness, and DisappearingCommand
 * restores it.
 */
using PRISALIN.Support;
using Prism.Commands;
using System;
using System.Linq;
using System.Windows.Input;
using TorlaZa.Models;
using TorlaZa.Views;

namespace TorlaZa.ViewModels
{
    public class Page_6_4_4_ViewModel : Page_Base_ViewModel
    {
        private string _QrCode;

        public ICommand RefundCommand { get; set; }


        private Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData _TicketData = new Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData();
        public Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData TicketData
        {
            get => _TicketData;
            set => SetProperty(ref _TicketData, value);
        }

        public String QrCode
        {
            get => _QrCode;
            set => SetProperty(ref _QrCode, value);
        }

        /// <summary>
        /// Holds the screen brightness saved on appearing. It stays 0 until AppearingCommand reads
        /// it.
        /// </summary>
        public float CurrentBrightness { get; set; }

        public Page_6_4_4_ViewModel(Prism.Navigation.INavigationService navigationService, Prism.Services.IPageDialogService pageDialogService)
        {
            this.Title = "過期票券";

            this.NavigationService = navigationService;
            this.PageDialogService = pageDialogService;

            this.AppearingCommand = new DelegateCommand(() =>
            {
                try
                {
                    // The read must come before the set below, or the restore on disappearing
                    // would write back 1.0 instead of the earlier level.
                    this.CurrentBrightness = DataCentre.Instance.Device.GetScreenBrightness();
                    DataCentre.Instance.Device.SetScreenBrightness(1.0f);
                }
                catch (Exception ex)
                {
                }
            });
            this.DisappearingCommand = new DelegateCommand(() =>
            {
                try
                {
                    DataCentre.Instance.Device.SetScreenBrightness(this.CurrentBrightness);
                }
                catch (Exception ex)
                {
                }
            });
            RefundCommand = new DelegateCommand<object>(async obj =>
            {

                try
                {
                    // TicketData already has this type, so the match fails only when it is null,
                    // and then the tap does nothing.
                    if (this.TicketData is Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData ticketData)
                    {
                        // Page_6_2_1 gets the display data under "TicketData" and the 0510
                        // response under "RefundData". The ids sent are the CompID, tktNo and
                        // SaleRecNo copied in OnNavigatedTo.
                        var tmpPara = new Prism.Navigation.NavigationParameters { { "TicketData", ticketData } };
                        // The refund page also needs the 0510 pre-check, as Page_6_1_3 passes it.
                        tmpPara.Add("RefundData", await ApiCentre.Instance.Request0510(new ITB_O_0510 { compId = ticketData.CompID, tktNo = ticketData.tktNo, saleRecNo = ticketData.SaleRecNo }));
                        this.NavigationService.NavigateAsync(nameof(Page_6_2_1), tmpPara);
                    }
                }
                catch (Exception ex)
                {
                }
            });
        }

        public override async void OnNavigatedTo(Prism.Navigation.INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                if (parameters.ContainsKey("TicketData"))
                {
                    // The as cast yields null for any other payload, which leaves TicketData as
                    // its default empty instance.
                    var initTicketData = parameters["TicketData"] as Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData;
                    if (initTicketData != null)
                    {
                        if (initTicketData.DataObject is ITB_O_0501R_Data ticketData)
                        {
                            // RefProcessFee and subsidy come from the detail line whose tktNo
                            // matches the card, or "" when no line matches. Subtotal and
                            // TicketPrice both take tktPrice, which Page_6_4_3 set to this one
                            // ticket's price.
                            this.TicketData = new Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData()
                            {
                                DataObject = initTicketData.DataObject,
                                StartEndPoint = initTicketData.StartEndPoint,
                                StartEndPointFontSize = initTicketData.StartEndPointFontSize,
                                StartPointInfo = initTicketData.StartPointInfo,
                                StartDate = initTicketData.StartDate,
                                BusIcon = initTicketData.BusIcon,
                                BusName = initTicketData.BusName,
                                TicketSN = initTicketData.TicketSN,
                                tktNo = initTicketData.tktNo,
                                CompID = ticketData.compId,
                                SaleRecNo = ticketData.saleRecNo,
                                RefProcessFee = ticketData.tktDtlList.FirstOrDefault(f => f.tktNo == initTicketData.tktNo)?.refProcessFee ?? "",
                                subsidy = ticketData.tktDtlList.FirstOrDefault(f => f.tktNo == initTicketData.tktNo)?.subsidy ?? "",
                                FilterWIFI = initTicketData.FilterWIFI,
                                FilterUSB = initTicketData.FilterUSB,
                                FilterWC = initTicketData.FilterWC,
                                BegStnNote = initTicketData.BegStnNote,
                                SeatsInfo = initTicketData.SeatsInfo,
                                Subtotal = ticketData.tktPrice,
                                TicketPrice = ticketData.tktPrice
                            };
                            // QrCode is bound separately from TicketData and holds the qrCode that
                            // Page_6_4_3 copied onto the card.
                            this.QrCode = initTicketData.Qrcode;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
