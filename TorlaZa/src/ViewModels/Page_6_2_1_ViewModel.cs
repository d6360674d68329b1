using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using ZXing;
using ZXing.Common;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;
using TorlaZa.Views;
using TorlaZa.Models;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;
using Plugin.Settings;
#if false // namespaces this app does not have
using IntelligentCommunication.src.ViewModels;
using IntelligentCommunication.src;
#endif
using System.Net.Http;
using System.Drawing.Printing;
using Utility.Toolbox.Extensions;
using SkiaSharp.Views.Forms;
using FFImageLoading;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Refund details for one ticket. OnNavigatedTo fills in the route, time, fee, coins and total.
    /// RefundCommand submits the refund, going to the electronic invoicing page first when
    /// RefundData asks for it.
    /// </summary>
    public class Page_6_2_1_ViewModel : Page_Base_ViewModel
    {
        #region Property
        #region Command
        public ICommand RefundCommand { get; set; }
        #endregion Command

        private string _StartEndPoint = "";

        public string StartEndPoint
        {
            get { return _StartEndPoint; }
            set { SetProperty(ref _StartEndPoint, value); }
        }

        private double _StartEndPointFontSize = 22;

        public double StartEndPointFontSize
        {
            get { return _StartEndPointFontSize; }
            set { SetProperty(ref _StartEndPointFontSize, value); }
        }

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

        private FormattedString _Subtotal = "";

        public FormattedString Subtotal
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
        private FormattedString _TicketTotal = "";

        public FormattedString TicketTotal
        {
            get { return _TicketTotal; }
            set { SetProperty(ref _TicketTotal, value); }
        }

        /// <summary>
        /// TicketData, OrderData and RefundData are assigned together, only in OnNavigatedTo, and
        /// RefundCommand reads all three.
        /// </summary>
        private Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData TicketData { get; set; }
        public ITB_O_0510R RefundData { set; get; }

        private ITB_O_0501R_Data _OrderData;

        public ITB_O_0501R_Data OrderData
        {
            get { return _OrderData; }
            set { SetProperty(ref _OrderData, value); }
        }
        #endregion Property

        public Page_6_2_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            Title = "退票明細";
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            // This is the starting size. OnNavigatedTo shrinks it when the route text is long.
            StartEndPointFontSize = 車票起訖文字大小;

            RefundCommand = new DelegateCommand<object>(async (obj) =>
            {
                try
                {
                    // The refund amounts come from the matching line in the order's ticket list,
                    // not from TicketData. If there is no match, an alert is shown and the command
                    // stops.
                    var _Ticket = OrderData.tktDtlList.FirstOrDefault(f => f.tktNo == TicketData.tktNo);

                    if (_Ticket == null)
                    {
                        await PageDialogService.DisplayAlertAsync("", "找不到正確的車票", "確認");
                        return;
                    }

                    NavigationParameters navParam = new NavigationParameters();
                    // When UmajiID has a value, the company and sale record number come from
                    // TicketData instead of the order. The ticket number sent is TicketSN, while
                    // the lookup above matched on tktNo.
                    ITB_O_0508 InvoiceResData = new ITB_O_0508
                    {
                        compId = TicketData.UmajiID.IsAny() ? TicketData.CompID : OrderData.compId,
                        saleRecNo = TicketData.UmajiID.IsAny() ? TicketData.SaleRecNo : OrderData.saleRecNo,
                        tktNo = TicketData.TicketSN,
                        tktPrice = _Ticket.TktPrice,
                        subsidy = _Ticket.subsidy,
                        refProcessFee = _Ticket.refProcessFee
                    };
                    // The invoicing page receives this same object under "TicketRefundData". It
                    // receives UmajiID only when that has a value.
                    navParam.Add("TicketRefundData", InvoiceResData);

                    if (TicketData.UmajiID.IsAny())
                    {
                        navParam.Add("UmajiID", TicketData.UmajiID);
                    }

                    // isInvoice decides the path. When set, the user goes to the electronic
                    // invoicing page with these parameters; otherwise the refund is sent from this
                    // page.
                    if (RefundData.isInvoice)
                    {
                        //開電子發票
                        await NavigationService.NavigateAsync("Page_2_5_1", navParam);
                    }
                    else
                    {
                        // Not awaited. RunTicketRefund catches its own exceptions, and the command
                        // returns at once.
                        RunTicketRefund(InvoiceResData);
                    }
                }
                catch (Exception ex)
                {
                    // Any error in the command ends silently, apart from closing the loading
                    // indicator.
                    HideLoading();
                }
            });
        }

        /// <summary>
        /// Sends the refund request. When result is "0", it shows a confirmation popup whose
        /// confirm button leads to Page_6_1_2; any other result is shown as a toast. Exceptions are
        /// swallowed.
        /// </summary>
        public async void RunTicketRefund(ITB_O_0508 TicketRefundData)
        {
            try
            {
                Page CurrentPage = null;
                NavigationPage naviPage;
                // This is written onto the caller's object before sending, so the same instance
                // carries a blank invoiceType afterwards.
                TicketRefundData.invoiceType = "";
                ShowLoading();
                ITB_O_0508R _CheckingParams = await ApiCentre.Instance.Request0508(TicketRefundData);
                // The indicator is closed before the result is checked, so it is gone for both the
                // popup and the toast.
                HideLoading();
                if (_CheckingParams.result == "0")
                {
                    CurrentPage = Application.Current.MainPage;

                    // The popup is pushed only when the main page is a NavigationPage. Otherwise a
                    // successful refund shows nothing.
                    if ((naviPage = CurrentPage as NavigationPage) != null)
                    {
                        // When refundResult is true, a fixed message explains the fee deduction
                        // and the coin reversal. Otherwise the server's refundResultMsg is shown.
                        var PopupPage = new Popup_6_2_2(message: _CheckingParams.refundResult ? $"已付款項將扣除手續費後，退還至{Environment.NewLine}原付款帳戶，所獲之會員轉運幣亦將進行扣除" : _CheckingParams.refundResultMsg);

                        PopupPage.Confirmed += (s, e) =>
                        {
                            if (s is Rg.Plugins.Popup.Pages.PopupPage popupPage)
                            {
                                naviPage.Navigation.PopAllPopupAsync();
                                // Neither call is awaited. iOS navigates relatively. Other
                                // platforms use an absolute URI, which rebuilds the stack as
                                // Page_1_1_1 followed by Page_6_1_2.
                                NavigationService.NavigateAsync(Xamarin.Forms.Device.RuntimePlatform == "iOS" ? "Page_6_1_2" : "/NavigationPage/Page_1_1_1/Page_6_1_2");
                            }
                        };

                        await naviPage.Navigation.PushPopupAsync(PopupPage);
                    }
                }
                else
                {
                    DataCentre.Instance.ToastMessage(_CheckingParams);
                }
            }
            catch (Exception ex)
            {

            }
        }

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
                            // The screen is filled only when TicketData holds order data and
                            // RefundData is an ITB_O_0510R. Otherwise every field keeps its
                            // default.
                            if (parameters.ContainsKey("RefundData"))
                            {
                                if (parameters["RefundData"] is ITB_O_0510R _Data)
                                {
                                    TicketData = _TicketData;
                                    OrderData = _TicketObj;
                                    RefundData = _Data;

                                    StartEndPoint = _TicketObj.begAreaName + "/" + _TicketObj.begStnName + " → " + _TicketObj.endAreaName + "/" + _TicketObj.endStnName;

                                    // Long routes scale the font down in proportion, so the text
                                    // keeps about the width of 13 characters. A 26-character route
                                    // gets half of 車票起訖文字大小.
                                    if (StartEndPoint.Length > 13)
                                    {
                                        StartEndPointFontSize = 車票起訖文字大小 * 13d / StartEndPoint.Length;
                                    }

                                    // When isDay is set, no departure time is shown. Otherwise the
                                    // bold time is shown, followed by a departure label.
                                    StartPointInfo = (_TicketObj.isDay ? (FormattedString)"" : new FormattedString()
                                    {
                                        Spans =
                                        {
                                            new Span(){
                                                // Dashes in schTime become slashes so that the
                                                // yyyy/MM/dd HH:mm format parses. Only the hour and
                                                // minute are shown.
                                                Text = _TicketObj.schTime.Replace("-","/").GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"),
                                                FontSize = BasicFont * 27,
                                                TextColor = Color.Black,
                                                FontAttributes = FontAttributes.Bold
                                            },
                                            new Span(){
                                                Text = "出發　　",
                                                FontSize = BasicFont * 14,
                                                TextColor = Color.Black,
                                                FontAttributes = FontAttributes.Bold
                                            }
                                        }
                                    });
                                    StartDate = _TicketObj.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("yyyy/MM/dd");
                                    FilterWIFI = _TicketObj.wifi;
                                    FilterUSB = _TicketObj.usb;
                                    FilterWC = _TicketObj.wc;
                                    SeatsInfo = _TicketData.SeatsInfo;
                                    Subtotal = _TicketData.Subtotal;

                                    // The fee and coin breakdown appears only if either value is
                                    // present. Otherwise TicketSubtotal stays as it was, which is
                                    // initially empty.
                                    if (_TicketData.RefProcessFee.IsAny() || _TicketData.subsidy.IsAny())
                                    {
                                        TicketSubtotal = new FormattedString
                                        {
                                            Spans =
                                            {
                                                new Span(){
                                                    Text = "扣除退票手續費 ",
                                                    FontSize = BasicFont * 16,
                                                    TextColor = Color.Black,
                                                    FontAttributes = FontAttributes.Bold
                                                },
                                                new Span(){
                                                    Text = _TicketData.RefProcessFee,
                                                    FontSize = BasicFont * 24,
                                                    TextColor = Color.Red,
                                                    FontAttributes = FontAttributes.Bold
                                                },
                                                new Span(){
                                                    Text = " 元",
                                                    FontSize = BasicFont * 16,
                                                    TextColor = Color.Black,
                                                    FontAttributes = FontAttributes.Bold
                                                },
                                                new Span(){
                                                    Text = Environment.NewLine+"轉運幣 ",
                                                    FontSize = BasicFont * 16,
                                                    TextColor = Color.Black,
                                                    FontAttributes = FontAttributes.Bold
                                                },
                                                new Span(){
                                                    Text = _TicketData.subsidy,
                                                    FontSize = BasicFont * 24,
                                                    TextColor = Color.Red,
                                                    FontAttributes = FontAttributes.Bold
                                                },
                                                new Span(){
                                                    Text = " 元(返還)",
                                                    FontSize = BasicFont * 16,
                                                    TextColor = Color.Black,
                                                    FontAttributes = FontAttributes.Bold
                                                },
                                            }
                                        };
                                    }

                                    // The total refund is the ticket price minus the fee minus the
                                    // coins, each read with GetInt. For example, 500 − 20 − 30
                                    // gives 450.
                                    TicketTotal = new FormattedString()
                                    {
                                        Spans =
                                        {
                                            new Span(){
                                                Text = "退費總金額 ",
                                                FontSize = BasicFont * 16,
                                                TextColor = Color.Black,
                                                FontAttributes = FontAttributes.Bold
                                            },
                                            new Span(){
                                                Text = (_TicketData.TicketPrice.GetInt()- _TicketData.RefProcessFee.GetInt() - _TicketData.subsidy.GetInt()).ToString(),
                                                FontSize = BasicFont * 24,
                                                TextColor = Color.Red,
                                                FontAttributes = FontAttributes.Bold
                                            },
                                            new Span(){
                                                Text = " 元",
                                                FontSize = BasicFont * 16,
                                                TextColor = Color.Black,
                                                FontAttributes = FontAttributes.Bold
                                            }
                                        }
                                    };
                                }
                            }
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
