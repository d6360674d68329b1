/*
 * Shows the result of a bus-ticket order or exchange and keeps checking its payment status until
 * it is settled. OnNavigatedTo gets a sale record number, either directly or by first confirming a
 * payment from the "Line" parameter. It then calls CheckPaymentStatusAndRefreshView, which stores
 * the server response, sets PaymentFail and builds the ticket card in TicketData. While the status
 * stays 0, CheckPaymentStatusAutomatically polls for about 31 seconds. The commands read that
 * shared state to decide where to navigate and what to send to the calendar, favourites and ticket
 * detail pages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;
using TorlaZa.Views;
using Toolbox.Interface;
using Utility.Toolbox;
using Utility.Toolbox.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using static TorlaZa.ViewModels.Page_6_1_2_ViewModel;

namespace TorlaZa.ViewModels
{
    public class Page_2_7_1_ViewModel : Page_Base_ViewModel
    {
        private double _ticketHeight;

        public double TicketHeight
        {
            get { return _ticketHeight; }
            set { SetProperty(ref _ticketHeight, value); }
        }

        /// <summary>
        /// Ticket card built from the last successful status response; CalendarCommand and
        /// FavoriteCommand read it and throw (caught) if it is still null.
        /// </summary>
        private Page_6_1_2_MyTicketData _TicketData;

        public Page_6_1_2_MyTicketData TicketData
        {
            get { return _TicketData; }
            set { SetProperty(ref _TicketData, value); }
        }

        /// <summary>
        /// Sale record number that every status check sends; a successful response overwrites it
        /// with the server's value.
        /// </summary>
        private string _SaleRecNo;

        public string SaleRecNo
        {
            get { return _SaleRecNo; }
            set { SetProperty(ref _SaleRecNo, value); }
        }


        /// <summary>
        /// Filled only when the payment status is 1, by a request made in
        /// CheckPaymentStatusAndRefreshView.
        /// </summary>
        private ObservableCollection<ProductObject> _productItems;

        public ObservableCollection<ProductObject> ProductItems
        {
            get { return _productItems; }
            set { SetProperty(ref _productItems, value); }
        }
        /// <summary>
        /// Also filled only on status 1; each item keeps the raw banner record in Data so
        /// BannerCommand can read its type and link.
        /// </summary>
        private ObservableCollection<TorlaZa.Models.TabObject> _ProductBannerList = new ObservableCollection<TorlaZa.Models.TabObject>();
        public ObservableCollection<TorlaZa.Models.TabObject> ProductBannerList
        {
            get { return _ProductBannerList; }
            set { SetProperty(ref _ProductBannerList, value); }
        }

        /// <summary>
        /// Last status response whose result was "0"; null until then, and ConfirmCommand takes the
        /// external app-link branch only when it is set and has a UUID.
        /// </summary>
        ITB_O_0309R RawTicketResult { get; set; } = null;

        /// <summary>
        /// Payment state: -1 before any check, then the server's payStatus, or 2 when a request
        /// fails. The code polls while it is 0, loads products and banners on 1, and sends
        /// ConfirmCommand to Page_2_6_1 on 2.
        /// </summary>
        private int _PaymentFail = -1;

        public int PaymentFail
        {
            get { return _PaymentFail; }
            set { SetProperty(ref _PaymentFail, value); }
        }


        /// <summary>
        /// Countdown text written by the polling loop, replaced by a final message if payment is
        /// still unconfirmed when polling ends.
        /// </summary>
        private string _PaymentCheckStatus;

        public string PaymentCheckStatus
        {
            get { return _PaymentCheckStatus; }
            set { SetProperty(ref _PaymentCheckStatus, value); }
        }
        private string _PointInfo = "";

        public string PointInfo
        {
            get { return _PointInfo; }
            set { SetProperty(ref _PointInfo, value); }
        }

        /// <summary>
        /// Default success text, replaced in CheckPaymentStatusAndRefreshView when any ticket in
        /// the response is an exchange.
        /// </summary>
        private string _PaymentSuccessInfo = "恭喜您訂票成功";

        public string PaymentSuccessInfo
        {
            get { return _PaymentSuccessInfo; }
            set { SetProperty(ref _PaymentSuccessInfo, value); }
        }

        public ICommand CartCommand { get; set; }
        public ICommand ProductCommand { get; set; }
        public ICommand ConfirmCommand { get; set; }
        public ICommand CalendarCommand { get; set; }
        public ICommand FavoriteCommand { get; set; }
        public ICommand TicketCommand { get; set; }

        public ICommand BannerCommand { get; set; }

        /// <summary>
        /// Sets up services, title and commands only; no data is loaded until OnNavigatedTo
        /// supplies a sale record number.
        /// </summary>
        public Page_2_7_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "訂購結果";

            TicketHeight = BasicSpace * -290;
            #region Command
            // The leading slash makes this an absolute Prism URI, so the stack is reset to
            // Page_1_1_1 with Page_6_1_2 on top.
            CartCommand = new DelegateCommand(() =>
            {
                _ = NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_6_1_2");
            });

            // Only ProductObject parameters navigate; the product ID goes to Page_3_1_2 under the
            // key "id", and any navigation error is swallowed.
            ProductCommand = new DelegateCommand<object>(async obj =>
            {
                try
                {
                    if (obj is ProductObject currentSelected)
                    {
                        var navigationParams = new NavigationParameters();
                        navigationParams.Add("id", currentSelected.ID);
                        await NavigationService.NavigateAsync($"Page_3_1_1/Page_3_1_2", navigationParams);
                    }
                }
                catch (Exception)
                {
                }
            });

            //確認訂票按鈕
            ConfirmCommand = new DelegateCommand(async () =>
            {

                // Checked first, so a response carrying a UUID sends the user out through the app
                // link even when PaymentFail is 2.
                if (RawTicketResult != null && RawTicketResult.UmajiUUID.IsAny())
                {
                    // Builds a query string from the stored response. Free-text fields are
                    // URL-encoded, and per-ticket values are joined with "_". totalprice adds
                    // subsidy, price and fee for each ticket as integers; for example, two tickets
                    // of 300 + 0 + 10 give 620. The package name is passed only on Android.
                    DependencyService.Get<IAppLinker>().AppLinkByUrl($"umaji://wdt/complete_booking?uuid=" +
                        $"{RawTicketResult.UmajiUUID}&compid=" +
                        $"{RawTicketResult.compId}&states=" +
                        $"{string.Join("_", RawTicketResult.tktDtlList.Select(s => RawTicketResult.payStatus.ToString()))}&o=" +
                        $"{RawTicketResult.begStnName.URLEncode()}&d=" +
                        $"{RawTicketResult.endStnName.URLEncode()}&starttime=" +
                        $"{RawTicketResult.schTime.URLEncode()}&ticketcount=" +
                        $"{RawTicketResult.tktDtlList.Count}&tickettype=" +
                        $"{string.Join("_", RawTicketResult.tktDtlList.Select(s => s.tktKindName.URLEncode()))}&company=" +
                        $"{RawTicketResult.compName.URLEncode()}&seatno=" +
                        $"{string.Join("_", RawTicketResult.tktDtlList.Select(s => s.seatNo))}&totalprice=" +
                        $"{RawTicketResult.tktDtlList.Sum(s => s.subsidy.GetInt() + s.tktPrice.GetInt() + s.processFee.GetInt())}&equipment=" +
                        $"{RawTicketResult.wifiStr}_{RawTicketResult.usbStr}_{RawTicketResult.wcStr}", Device.RuntimePlatform == "Android" ? "com.umaji.carpool.transit.gps.directions.rideshare.navigate" : "", "正在前往Umaji");

                    // After handing off to the other app, the stack is reset to the home page.
                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/");
                }
                else if (PaymentFail == 2)
                {
                    // A failed payment passes the sale record number on under "TicketSaleRecNo",
                    // which lets the next page act on the same order.
                    var navigationParams = new NavigationParameters();
                    navigationParams.Add("TicketSaleRecNo", SaleRecNo);
                    await NavigationService.NavigateAsync($"/NavigationPage/Page_1_1_1/Page_2_6_1", navigationParams);

                }
                else
                {
                    // Success, pending or unknown states all just return to the home page.
                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/");
                }

            });
            //日曆按鈕
            CalendarCommand = new DelegateCommand(() =>
            {
                try
                {
                    // The event text omits the departure time for day tickets (isDay). ExpireDate
                    // re-parses StartDate and StartTime with the same "yyyy/MM/dd HH:mm" format
                    // they were produced in.
                    var calendar = DependencyService.Get<IDeviceCalendar>();
                    var calendarData = new CalendarEventModel()
                    {
                        Title = "乘車提醒 " + TicketData.StartEndPoint,
                        Description = TicketData.isDay ? TicketData.StartDate + " 搭乘 " + TicketData.BusName : TicketData.StartDate + " " + TicketData.StartTime + " 搭乘 " + TicketData.BusName,
                        ExpireDate = (TicketData.StartDate + " " + TicketData.StartTime).GetDateTime("yyyy/MM/dd HH:mm"),
                        WhereWhen = "",
                        IsDay = TicketData.isDay
                    };
                    // Errors such as a missing TicketData or no calendar implementation are caught
                    // and ignored.
                    calendar.AddAppointment(calendarData);

                   
                }
                catch (Exception)
                {
                }
            });
            // 加到最愛路線
            FavoriteCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // DataObject is the status response set in CheckPaymentStatusAndRefreshView,
                    // so the cast succeeds once a check has passed; otherwise nothing is sent.
                    var tmpdata = TicketData.DataObject as ITB_O_0309R;
                    if (tmpdata != null)
                    {
                        // Saves the route using the company ID and the begin and end station
                        // fields; the response is shown as a toast whatever its result.
                        var response = await ApiCentre.Instance.Request0115(tmpdata.compId, "", tmpdata._begStnName, tmpdata._endStnName, "", "");
                        DataCentre.Instance.ToastMessage(response);
                        if (response.result == "0")
                        {
                            DataCentre.Instance.ToastMessage(response);
                        }
                        else
                        {
                            DataCentre.Instance.ToastMessage(response);
                        }
                    }
                }
                catch (Exception)
                {
                }
            });

            TicketCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // Loads the ticket list and looks for the entry matching SaleRecNo so the
                    // detail page can be opened with a full ticket card.
                    ShowLoading();
                    var response = await ApiCentre.Instance.Request0501();
                    HideLoading();
                    // A failed call shows a toast, but processing continues into the list lookup;
                    // any exception there is swallowed by the catch.
                    if (!response.ApiSuccess)
                    {
                        DataCentre.Instance.ToastMessage(response);
                    }

                    // Only the first ticket with a matching sale record number is used; if none
                    // matches, viewModel is null and no navigation happens.
                    var viewModel = response.list
                                    .Where(f => f.saleRecNo == SaleRecNo)
                                    .Select(s =>
                                    {
                                        // The route label font shrinks in proportion once the
                                        // "area/station → area/station" text passes 13 characters.
                                        // For example, a 26-character label gets 車票起訖文字大小 * 13 /
                                        // 26, which is half the base size.
                                        return new Page_6_1_2_MyTicketData
                                        {
                                            DataObject = s,
                                            StartEndPoint = s.begAreaName + "/" + s.begStnName + " → " + s.endAreaName + "/" + s.endStnName,
                                            BegStation = s.begStnName,
                                            EndStation = s.endStnName,
                                            BegArea = s.begAreaName,
                                            EndArea = s.endAreaName,
                                            BegAreaStation = s.begAreaName + "/" + s.begStnName,
                                            EndAreaStation = s.endAreaName + "/" + s.endStnName,
                                            BusName = s.compName,
                                            BusIcon = s.compLogo,
                                            CompID = s.compId,
                                            TicketSN = s.saleRecNo,
                                            StartPointInfo = new FormattedString()
                                            {
                                                Spans =
                                                    {
                                                        new Span(){ Text = s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"), FontSize = BasicFont*27, TextColor = Color.Black,FontAttributes = FontAttributes.Bold},
                                                        new Span(){ Text = "出發　　", FontSize = BasicFont *14, TextColor = Color.Black,FontAttributes = FontAttributes.Bold},
                                                    }
                                            }, //出發時間
                                            StartDate = s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("yyyy/MM/dd"),
                                            StartTime = s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"),
                                            BegStnNote = s.begStnNote,
                                            SeatsInfo = s.seatNo,//座位
                                            FilterUSB = s.usb,
                                            FilterWC = s.wc,
                                            FilterWIFI = s.wifi,
                                            StartEndPointFontSize = (s.begAreaName + "/" + s.begStnName + " → " + s.endAreaName + "/" + s.endStnName).Length > 13 ? 車票起訖文字大小 * 13 /
                                                     (s.begAreaName + "/" + s.begStnName + " → " + s.endAreaName + "/" + s.endStnName).Length : 車票起訖文字大小,
                                            Subtotal = new FormattedString()
                                            {
                                                Spans =
                                                {
                                                    new Span(){ Text = $"{s.tktDtlList.Sum(sl=>sl.TktPrice.GetInt(0))}元 ", FontSize = BasicFont *18, TextColor = Color.Black},
                                                    new Span(){ Text = "(" + string.Join("、",s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g).Select(ss=> {
                                                        // The second span lists each ticket kind with its
                                                        // count, joined by "、". Its font is BasicFont*14
                                                        // below 14 characters and is scaled by 14/length
                                                        // above that, so a 28-character summary gets half
                                                        // that size.
                                                        var count = ss.Count();
                                                        return $"{ss.Key}x{count}";
                                                        })) + ")",
                                                        FontSize = string.Join("、",s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g)
                                                                .Select(ss=> {
                                                            var count = ss.Count();
                                                            return $"{ss.Key}x{count}";
                                                        })).Length < 14 ? BasicFont *14 : BasicFont *14*14/string.Join("、",s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g).Select(ss=> {
                                                            var count = ss.Count();
                                                            return $"{ss.Key}x{count}";
                                                        })).Length,
                                                        TextColor = Color.Black}
                                                }
                                            }, //票價小計
                                            isDay = s.isDay,

                                            StationMiddleImage = s.isDay ? "icon_ticket_day" : "icon_btn_to"
                                        };
                                    })
                                    .FirstOrDefault();

                    // The card is passed under "TicketData" to Page_6_1_3, with Page_6_1_2 placed
                    // beneath it on the reset stack.
                    if (viewModel != null)
                    {
                        var navigationParams = new NavigationParameters();
                        navigationParams.Add("TicketData", viewModel);
                        await NavigationService.NavigateAsync($"/NavigationPage/Page_1_1_1/Page_6_1_2/Page_6_1_3", navigationParams);

                    }
                }
                catch (Exception)
                {
                }
            });

            // Banner records come from the type "3" request in CheckPaymentStatusAndRefreshView.
            // Any exception from navigation or URI parsing is swallowed.
            BannerCommand = new DelegateCommand<TorlaZa.Models.TabObject>(async (TorlaZa.Models.TabObject obj) =>
            {
                try
                {
                    if (obj is TorlaZa.Models.TabObject item)
                    {
                        // Items without a banner data record are ignored.
                        var data = item.Data as ITB_O_0409R_Data;
                        if (data != null)
                        {
                            // Type "2" opens a link through OpenUrl, type "3" maps deepLink codes
                            // to in-app pages, and type "4" hands the link to the system. Any
                            // other type does nothing.
                            if (data.type == "2" && !string.IsNullOrEmpty(data.link))
                            {
                                //open webpage
                                OpenUrl(data.link, "", false, "/NavigationPage/Page_1_1_1/");
                            }
                            else if (data.type == "3")
                            {
                                // Codes 1, 2, 8 and 9 navigate directly. Codes 3 to 7 need a
                                // logged-in member, and otherwise show an alert and go to
                                // Page_0_1_1. Unknown codes do nothing.
                                switch (data.deepLink)
                                {
                                    case "1":
                                        //首頁
                                        await NavigationService.NavigateAsync($"/NavigationPage/Page_1_1_1");
                                        break;
                                    case "2": //<!--1:立即訂票 2:最愛路線 3:我的/票種(乘車人) 4:活動專區 5:乘車券 6:我的條碼(轉運幣) 7:賺轉運幣 8:註冊會員 9:轉運站-->
                                        await NavigationService.NavigateAsync($"/NavigationPage/Page_1_1_1/Page_2_1_1");
                                        break;
                                    case "3": //<!--1:立即訂票 2:最愛路線 3:我的/票種(乘車人) 4:活動專區 5:乘車券 6:我的條碼(轉運幣) 7:賺轉運幣 8:註冊會員 9:轉運站-->
                                        if (IsLogin) { await NavigationService.NavigateAsync($"/NavigationPage/Page_1_1_1/Page_3_1_1"); }
                                        else
                                        {
                                            await PageDialogService.DisplayAlertAsync("", "此功能為會員專屬服務，請登入會員", "確認");
                                            await NavigationService.NavigateAsync($"/NavigationPage/Page_0_1_1");
                                        }
                                        break;
                                    case "4": //<!--1:立即訂票 2:最愛路線 3:我的/票種(乘車人) 4:活動專區 5:乘車券 6:我的條碼(轉運幣) 7:賺轉運幣 8:註冊會員 9:轉運站-->
                                        if (IsLogin) { await NavigationService.NavigateAsync($"/NavigationPage/Page_1_1_1/Page_5_1_1/Page_5_2_1"); }
                                        else
                                        {
                                            await PageDialogService.DisplayAlertAsync("", "此功能為會員專屬服務，請登入會員", "確認");
                                            await NavigationService.NavigateAsync($"/NavigationPage/Page_0_1_1");
                                        }
                                        break;

                                    case "5":

                                        if (IsLogin) { await NavigationService.NavigateAsync($"/NavigationPage/Page_1_1_1/Page_5_1_1/"); }
                                        else
                                        {
                                            await PageDialogService.DisplayAlertAsync("", "此功能為會員專屬服務，請登入會員", "確認");
                                            await NavigationService.NavigateAsync($"/NavigationPage/Page_0_1_1");
                                        }
                                        break;
                                    //5,6,7 前面都要檢查會員是否已登入 否會有 nullexpection
                                    case "6":
                                        // Unlike the other cases, this path is relative, so
                                        // Page_7_3_1 is pushed onto the current stack instead of
                                        // resetting it.
                                        if (IsLogin) { await NavigationService.NavigateAsync($"Page_7_3_1"); }
                                        else
                                        {
                                            await PageDialogService.DisplayAlertAsync("", "此功能為會員專屬服務，請登入會員", "確認");
                                            await NavigationService.NavigateAsync($"/NavigationPage/Page_0_1_1");
                                        }
                                        break;
                                    case "7":
                                        if (IsLogin) { await NavigationService.NavigateAsync($"/NavigationPage/Page_1_1_1/Page_7_3_1/Page_7_3_1_1"); }
                                        else
                                        {
                                            await PageDialogService.DisplayAlertAsync("", "此功能為會員專屬服務，請登入會員", "確認");
                                            await NavigationService.NavigateAsync($"/NavigationPage/Page_0_1_1");
                                        }
                                        break;
                                    case "8":
                                        //註冊會員
                                        await NavigationService.NavigateAsync($"/NavigationPage/Page_0_1_1/Page_0_2_1");
                                        break;

                                    case "9":
                                        await NavigationService.NavigateAsync($"/NavigationPage/Page_1_1_1/Page_2_0_0");
                                        break;
                                }
                            }
                            else if (data.type == "4")
                            {
                                // new Uri throws on a null or malformed link; the outer catch
                                // absorbs it.
                                Device.OpenUri(new Uri(data.link));
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

            });
            #endregion
        }

        /// <summary>
        /// Returns false only when an exception escapes, after hiding the loading indicator that
        /// may still be showing; both success and server-side failure return true.
        /// </summary>
        public async Task<bool> CheckPaymentStatusAndRefreshView()
        {
            try
            {
                ShowLoading();
                // The query carries only SaleRecNo, so it must be set before this is called.
                var response = await ApiCentre.Instance.Request0309(new ITB_O_0309() { saleRecNo = SaleRecNo });
                HideLoading();
                // Result "0" means the record was read; the payment state itself comes from
                // payStatus.
                if (response.result == "0")
                {
                    RawTicketResult = response;
                    // Any ticket flagged isChange switches the title and success text to the
                    // exchange wording.
                    if(response.tktDtlList.Any(a=>a.isChange))
                    {
                        Title = "換票結果";
                        PaymentSuccessInfo = "恭喜您換票成功";
                    }

                    // Set before TicketData so the polling loop and commands see the new state;
                    // the response's own saleRecNo replaces the current one.
                    PaymentFail = response.payStatus;
                    SaleRecNo = response.saleRecNo;
                    PointInfo = "獲得轉運幣 " + response.bnsPoint + " 點";

                    // Dashes in schTime become slashes so the "yyyy/MM/dd HH:mm" parse succeeds.
                    // StartEndPoint drops "&" from station names. The font size uses the longer
                    // area/station form, with the same 13-character scaling as in TicketCommand.
                    var viewModel = new Page_6_1_2_MyTicketData
                    {
                        DataObject = response,
                        BegStation = response.begStnName,
                        EndStation = response.endStnName,
                        StartEndPoint = response.begStnName.Replace("&", "") + " → " + response.endStnName.Replace("&", ""),
                        BusName = response.compName,
                        BusIcon = response.compLogo,
                        TicketSN = response.schNo,
                        StartPointInfo = new FormattedString()
                        {
                            Spans =
                                {
                                    new Span(){ Text = response.schTime.Replace("-","/").GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"), FontSize = BasicFont*27 , TextColor = Color.Black,FontAttributes = FontAttributes.Bold},
                                    new Span(){ Text = "出發　　", FontSize = BasicFont *14, TextColor = Color.Black,FontAttributes = FontAttributes.Bold},
                                }
                        }, //出發時間
                        StartDate = response.schTime.Replace("-", "/").GetDateTime("yyyy/MM/dd HH:mm").ToString("yyyy/MM/dd"),
                        StartTime = response.schTime.Replace("-", "/").GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"),
                        SeatsInfo = string.Join(",", response.tktDtlList.Select(s => s.seatNo)) + $" 共{response.tktDtlList.Count}張",//座位
                        FilterUSB = response.usb,
                        FilterWC = response.wc,
                        FilterWIFI = response.wifi,
                        StartEndPointFontSize = (response.begAreaName + "/" + response.begStnName + " → " + response.endAreaName + "/" + response.endStnName).Length > 13 ?
                            車票起訖文字大小 * 13 /
                            (response.begAreaName + "/" + response.begStnName + " → " + response.endAreaName + "/" + response.endStnName).Length : 車票起訖文字大小,
                        Subtotal = response.tktDtlList.Sum(s => s.tktPrice.GetInt(0)) + " 元",
                        isDay = response.isDay,
                        StationMiddleImage = response.isDay ? "icon_ticket_day" : "icon_btn_to"
                    };

                    // Setting TicketData raises a change notification, so the bound ticket card
                    // refreshes at once.
                    TicketData = viewModel;


                    // Extra content is loaded only for a confirmed payment (status 1); each poll
                    // that sees status 1 loads it again.
                    if (PaymentFail == 1)
                    {
                        var tasks = new List<Task>();
                        // Product and banner requests run in parallel; each replaces its
                        // collection only when its result is "0".
                        tasks.Add(Task.Run(async () => //商品特賣
                        {
                            var respSale = await ApiCentre.Instance.Request0813(new ITB_O_0813());
                            if (respSale.result == "0")
                            {
                                ProductItems = respSale.list.Select(s => new ProductObject
                                {
                                    ID = s.id,
                                    Image = s.image,
                                    Name = s.title,
                                    ViewPrice = s.ViewPrice > 0 ? s.ViewPrice.ToString() : "",
                                    ViewPoint = s.ViewPoint > 0 ? s.ViewPoint.ToString() : "",
                                    ViewTitle = s.ViewPoint > 0 ? s.ViewPriceTitle : "",
                                }).ToList().ToObservableCollection();
                            }
                        }));

                        tasks.Add(Task.Run(async () => //BANNER
                        {
                            var respBanner = await ApiCentre.Instance.Request0409(new ITB_O_0409() { type = "3" });
                            if (respBanner.result == "0")
                            {
                                ProductBannerList = respBanner.list.Select(s => new TorlaZa.Models.TabObject
                                {
                                    Data = s,
                                    Image = s.image,
                                }).ToList().ToObservableCollection();
                            }
                        }));
                        // The loading indicator stays up until both requests finish; if either
                        // throws, the outer catch hides it and returns false.
                        ShowLoading();
                        await Task.WhenAll(tasks);
                        HideLoading();
                    }
                }
                else if (PaymentFail != 1) //付款失敗(含未付款)
                {
                    // Reached only when the result is not "0". Once the state is already 1, a
                    // later failed check neither toasts nor downgrades it.
                    DataCentre.Instance.ToastMessage(response.message, false);
                    PaymentFail = 2;
                }
                return true;
            }
            catch (Exception)
            {
                HideLoading();
                return false;
            }
        }

        /// <summary>
        /// async void, so callers return at once while it runs. It polls for about 31 seconds and
        /// stops as soon as PaymentFail leaves 0.
        /// </summary>
        public async void CheckPaymentStatusAutomatically()
        {
            try
            {
                int progressTime = 0;
                // The loop wakes every 250 ms but acts only when the whole-second count of the
                // time left changes. That count goes from 30 down to 0.
                var endTime = DateTime.Now.AddSeconds(31);
                while (DateTime.Now < endTime && PaymentFail == 0)
                {
                    if (progressTime != (endTime - DateTime.Now).Seconds)
                    {
                        progressTime = (endTime - DateTime.Now).Seconds;
                        PaymentCheckStatus = $"付款確認中({progressTime})";
                        // Fires a check without awaiting it at 30, 27, … 3 and 0 seconds left, 11
                        // calls in all, so the countdown keeps ticking while requests are in
                        // flight.
                        if (progressTime % 3 == 0)
                        {
                            _ = CheckPaymentStatusAndRefreshView();
                        }
                    }
                    await Task.Delay(250);
                }
                // One last awaited check runs after the window closes; only if that still reports
                // 0 does the user get the message and the ticket-folder redirect.
                if (PaymentFail == 0)
                {
                    await CheckPaymentStatusAndRefreshView();
                    if (PaymentFail == 0)
                    {
                        PaymentCheckStatus = "目前暫時尚未收到" + Environment.NewLine + "銀行的付款確認資訊";
                        await PageDialogService.DisplayAlertAsync("", "支付商尚未回應此筆交易，請至車票夾確認付款狀態", "前往車票夾");
                        await NavigationService.NavigateAsync(@"/NavigationPage/Page_1_1_1/Page_6_1_2");
                    }
                }

            }
            catch (Exception)
            {
            }
        }

        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            try
            {
                if (args.PropertyName == nameof(PaymentFail))
                {
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// async void override. Exactly one path runs: the "Line" payment confirmation, then the
        /// "SaleRecNo" parameter, and otherwise the loading indicator is just hidden.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                // The payment data is first confirmed with the server using its type, order ID,
                // amount and transaction ID; a successful reply supplies the sale record number
                // used by the status check.
                if (parameters.ContainsKey("Line"))
                {
                    var LinePayParams = parameters["Line"] as LinePayLinkData;
                    if (LinePayParams is LinePayLinkData data)
                    {
                        var response = await ApiCentre.Instance.Request0403(new ITB_O_0403()
                        {
                            @type = data.Type,
                            orderId = data.OrderId,
                            amount = data.Amount,
                            transactionId = data.TransactionId
                        });
                        if (response.result == "0")
                        {
                            SaleRecNo = response.saleRecNo;
                            await CheckPaymentStatusAndRefreshView();
                            // Polling starts only when the first check leaves the payment pending
                            // (0).
                            if (PaymentFail == 0) CheckPaymentStatusAutomatically();
                        }
                        else
                        {
                            DataCentre.Instance.ToastMessage(response.message, false);
                            // The failure state makes ConfirmCommand go to Page_2_6_1; the
                            // server's sale record number is kept when present so it can be passed
                            // on.
                            PaymentFail = 2;

                            if (!string.IsNullOrEmpty(response.saleRecNo))
                                SaleRecNo = response.saleRecNo;
                        }
                        return;
                    }
                }
                // Used when no payment confirmation is needed; a non-string value falls through to
                // hiding the loading indicator.
                if (parameters.ContainsKey("SaleRecNo"))
                {
                    var saleRecNo = parameters["SaleRecNo"] as string;
                    if (saleRecNo != null)
                    {
                        SaleRecNo = saleRecNo;
                        await CheckPaymentStatusAndRefreshView();
                        if (PaymentFail == 0) CheckPaymentStatusAutomatically();
                        return;
                    }
                }
                HideLoading();
            }
            catch (Exception)
            {
                HideLoading();
            }
        }
    }
}
