/*
 * Runs a startup sequence each time this page is navigated to. It checks the app version, builds a
 * share message, checks the stored member token, and then routes the user to a page picked by the
 * runtime type of the object received as the "Action" navigation parameter. OnNavigatedTo stores
 * that object in PushType and calls OnStartUp, which reads PushType to choose both the route and
 * the parameters passed with it. Results go into the DataCentre singleton and into
 * PRISALIN.Support.Settings. A missing token, a failed member lookup or an exception leads to
 * Page_0_1_1.
 */
using DLToolkit.Forms.Controls;
using PRISALIN.Support;
using Plugin.Settings;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using TorlaZa.Models;
using Toolbox.Interface;
using Utility;
using Utility.Toolbox.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
	/// <summary>
	/// Acts as a dispatcher with no content of its own: its only work is the startup checks and one
	/// absolute or relative navigation away from this page.
	/// </summary>
	public class PageMain_ViewModel : Page_Base_ViewModel
	{
        #region Properties

        /// <summary>
        /// 呼叫此畫面推播的類別
        /// </summary>
        public object PushType { get; set; }

        #endregion Proeprties

        /// <summary>
        /// The two Prism services go into base-class properties, because OnStartUp reaches dialogs
        /// and navigation through them rather than through constructor fields.
        /// </summary>
        public PageMain_ViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService)
        {
            this.NavigationService = navigationService;
            this.PageDialogService = pageDialogService;

            this.Title = "訊息中心";

            // The appearing handler is empty, so showing the page does no work; the startup
            // sequence runs from OnNavigatedTo instead.
            this.AppearingCommand = new DelegateCommand(async () =>
            {
            });
        }

        #region Private Methods


        #endregion Private Methods

        #region Overrides

        /// <summary>
        /// Because this method is async void, OnNavigatedTo returns as soon as the first await is
        /// reached. The catch-all block is the only place where errors from the API calls and from
        /// routing are handled, and it sends the user to Page_0_1_1.
        /// </summary>
        private async void OnStartUp()
        {
            try
            {
                // By the convention used throughout this method, a result of "0" on these API
                // responses means success.
                var dbObj0406 = await ApiCentre.Instance.Request0406();

                if (dbObj0406.result == "0")
                {
                    string currentVersion = DependencyService.Get<IDevice>(DependencyFetchTarget.GlobalInstance).Version;
                    // The update alert appears only when RunCompareVersion returns true for the
                    // device's current version and the server's version.
                    if (DataCentre.Instance.RunCompareVersion(currentVersion, dbObj0406.version))
                    {
                        await PageDialogService.DisplayAlertAsync("版本過期", "您的APP版本不是最新的唷，為了最佳化的體驗，請點選【確認】前往更新版本，謝謝", "確認");
                        // The store target is chosen by platform: one identifier on iOS and the
                        // other on every other platform.
                        DependencyService.Get<IAppLinker>(DependencyFetchTarget.GlobalInstance).GetStoreNewVersion(Device.RuntimePlatform == "iOS" ? "APP_STORE_ID" : "ANDROID_PACKAGE_ID");
                        // After the five-second wait, execution goes on into the rest of startup,
                        // so an outdated app is still routed as usual.
                        await Task.Delay(5000);
                    }
                }
                else
                {
                    // A failed version check only shows the server message; the share-text and
                    // login steps still run.
                    DataCentre.Instance.ToastMessage(dbObj0406.message);
                }

                // The share text is updated only when the call reports ApiSuccess and the status
                // field is "1"; in any other case the previous ShareLinkMessage stays.
                var dbObj0412 = await ApiCentre.Instance.Request0412(new ITB_O_0412());
                if (dbObj0412.ApiSuccess && dbObj0412.status == "1")
                {
                    // The message is rebuilt if any one of the three fields IsAny. The layout is
                    // the content, a blank line, then the iOS label and link, then the Android
                    // label and link, each on its own line.
                    if (dbObj0412.link_ios.IsAny() || dbObj0412.link_android.IsAny() || dbObj0412.content.IsAny())
                        DataCentre.Instance.ShareLinkMessage = $"{dbObj0412.content}{Environment.NewLine}{Environment.NewLine}IOS下載連結：{Environment.NewLine}{dbObj0412.link_ios}{Environment.NewLine}Android下載連結：{Environment.NewLine}{dbObj0412.link_android}";
                }

                // An empty or null MemberToken skips the member lookup and all PushType routing,
                // and goes straight to Page_0_1_1.
                if (!string.IsNullOrEmpty(PRISALIN.Support.Settings.MemberToken))
                {
                    this.ShowLoading("取得用戶資料", "", true);

                    var dbObj0110 = await ApiCentre.Instance.Request0110();

                    this.HideLoading();

                    if (dbObj0110.result == "0")
                    {
                        // The login mode is set before any routing, so the pages opened below
                        // already see a member session.
                        DataCentre.Instance.LoginInfo.LoginMode = ELoginMode.MEMBER;
                        // The type tests run in order and the first match wins. A PushType that
                        // matches none of them, including null, ends at Page_1_1_1.
                        if (PushType is ITB_O_0303_ViewData)
                        {
                            NavigationParameters param = new NavigationParameters();
                            // The key is spelled "Conditon", and the receiving page has to read it
                            // with that same spelling.
                            param.Add("Conditon", PushType);
                            await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_1_1/Page_2_1_2", param);
                        }
                        else if (PushType is UmajiRefundData umajiReturnData)
                        {
                            // The refund request uses the company id, ticket number and sale
                            // record number carried by the push data. The loading indicator stays
                            // up until one of the branches below hides it.
                            this.ShowLoading("正在確認退票資訊", "", true);
                            var dbObj0510 = await ApiCentre.Instance.Request0510(new ITB_O_0510 { compId = umajiReturnData.compId, tktNo = umajiReturnData.tktNo, saleRecNo = umajiReturnData.saleRecNo });
                            ITB_O_0510R CtrlObj0510 = dbObj0510;
                            if (CtrlObj0510.result == "0")
                            {
                                // A non-empty popupMsg is shown before flag is checked, so it
                                // appears whether the refund goes ahead or not.
                                if (!string.IsNullOrEmpty(CtrlObj0510.popupMsg))
                                {
                                    await PageDialogService.DisplayAlertAsync("", CtrlObj0510.popupMsg.ToString(), "確認");
                                }

                                // When flag is true, the ticket list from Request0501 is searched
                                // for this ticket. When it is false, the user is sent to the
                                // ticket folder page Page_6_1_2.
                                if (CtrlObj0510.flag)
                                {
                                    var dbObj0501 = await ApiCentre.Instance.Request0501();
                                    this.HideLoading();
                                    ITB_O_0501R CtrlObj0501 = dbObj0501;
                                    // A match needs a record with the same saleRecNo and compId
                                    // that also holds a detail line with the same tktNo.
                                    if ((CtrlObj0501.result == "0" && CtrlObj0501.list.Any(a => a.saleRecNo == umajiReturnData.saleRecNo && a.compId == umajiReturnData.compId && a.tktDtlList.Any(aa => aa.tktNo == umajiReturnData.tktNo))))
                                    {
                                        // The predicate is the same as in the Any check above, so
                                        // this lookup and the one for targetData both find an item
                                        // here.
                                        var ctrlObj0501_Data = CtrlObj0501.list.FirstOrDefault(a => a.saleRecNo == umajiReturnData.saleRecNo && a.compId == umajiReturnData.compId && a.tktDtlList.Any(aa => aa.tktNo == umajiReturnData.tktNo));
                                        var targetData = ctrlObj0501_Data.tktDtlList.FirstOrDefault(f => f.tktNo == umajiReturnData.tktNo);

                                        Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData transData = new Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData();
                                        transData.UmajiID = umajiReturnData.UmajiID;
                                        transData.DataObject = ctrlObj0501_Data;
                                        // A record with exactly one ticket gets the single-ticket
                                        // background; two or more get the multi-ticket one.
                                        transData.BG_bottom_Source = ctrlObj0501_Data.tktDtlList.Count == 1 ? "bg_ticket_bottom_single" : "bg_ticket_bottom_mutli";

                                        transData.StartEndPoint = $"{ctrlObj0501_Data.begAreaName}/{ctrlObj0501_Data.begStnName} → {ctrlObj0501_Data.endAreaName}/{ctrlObj0501_Data.endStnName}";
                                        transData.BegStation = ctrlObj0501_Data.begStnName;
                                        transData.EndStation = ctrlObj0501_Data.endStnName;
                                        transData.BusName = ctrlObj0501_Data.compName;
                                        transData.BusIcon = ctrlObj0501_Data.compLogo;
                                        transData.CompID = ctrlObj0501_Data.compId;
                                        transData.TicketSN = umajiReturnData.tktNo;
                                        transData.SaleRecNo = umajiReturnData.saleRecNo;
                                        // Day tickets (isDay true) get an empty string, which
                                        // converts to a FormattedString with no spans. Other
                                        // tickets get the departure time in large bold text,
                                        // followed by a smaller bold departure label.
                                        transData.StartPointInfo = !ctrlObj0501_Data.isDay ? new FormattedString()
                                        {
                                            Spans =
                                                                {
                                                                    new Span(){
                                                                        // schTime is read with the pattern "yyyy/MM/dd
                                                                        // HH:mm" and only the time part is kept; a value
                                                                        // whose time is 14:30 gives "14:30".
                                                                        Text = ctrlObj0501_Data.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"),
                                                                        FontSize = (this.BasicFont * 27)
                                                                        ,TextColor = Color.Black
                                                                        ,FontAttributes = FontAttributes.Bold
                                                                    },
                                                                     new Span(){
                                                                        Text = "出發\u3000\u3000",
                                                                        FontSize = (this.BasicFont * 14),
                                                                        TextColor = Color.Black ,FontAttributes = FontAttributes.Bold
                                                                    },
                                                                }
                                        } : "";
                                        // The date and time are taken from the same parsed schTime
                                        // value, so both pages show the same departure.
                                        transData.StartDate = ctrlObj0501_Data.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("yyyy/MM/dd");
                                        transData.StartTime = ctrlObj0501_Data.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm");
                                        transData.BegStnNote = ctrlObj0501_Data.begStnNote;

                                        transData.SeatsInfo = targetData.seatNo;
                                        transData.FilterUSB = ctrlObj0501_Data.usb;
                                        transData.FilterWC = ctrlObj0501_Data.wc;
                                        transData.FilterWIFI = ctrlObj0501_Data.wifi;
                                        // Route text up to 13 characters uses 車票起訖文字大小 unchanged.
                                        // Longer text is scaled by 13 divided by its length, so a
                                        // 26-character route is drawn at half that size.
                                        transData.StartEndPointFontSize = $"{ctrlObj0501_Data.begAreaName}/{ctrlObj0501_Data.begStnName} → {ctrlObj0501_Data.endAreaName}/{ctrlObj0501_Data.endStnName}".Length > 13 ? (this.車票起訖文字大小 * 13) / $"{ctrlObj0501_Data.begAreaName}/{ctrlObj0501_Data.begStnName} → {ctrlObj0501_Data.endAreaName}/{ctrlObj0501_Data.endStnName}".Length : this.車票起訖文字大小;
                                        transData.Subtotal = new FormattedString
                                        {
                                            Spans =
                                                   {
                                                        new Span(){
                                                            // The subtotal adds up GetInt(0) over every ticket
                                                            // price in the record. Two tickets priced "300" and
                                                            // "250" give "550元 ".
                                                            Text = $"{ctrlObj0501_Data.tktDtlList.Sum(sl=>sl.TktPrice.GetInt(0))}元 ",
                                                            FontSize = (this.BasicFont * 18)
                                                            ,TextColor = Color.Black
                                                        },
                                                        new Span()
                                                        {
                                                            Text = $"({string.Join("、", ctrlObj0501_Data.tktDtlList.Select(sl => sl.TktKindName).GroupBy(g => g).Select(ss => $"{ss.Key}x{ss.Count()}"))})",
                                                            FontSize = string.Join("、", ctrlObj0501_Data.tktDtlList.Select(sl => sl.TktKindName).GroupBy(g => g).Select(ss => $"{ss.Key}x{ss.Count()}")).Length < 14 ? this.BasicFont * 14 : (this.BasicFont * 14 * 14) / string.Join("、", ctrlObj0501_Data.tktDtlList.Select(sl => sl.TktKindName).GroupBy(g => g).Select(ss => $"{ss.Key}x{ss.Count()}")).Length
                                                            , TextColor = Color.Black
                                                        }
                                                   }
                                        };
                                        // Price, refund processing fee and subsidy come from the
                                        // single matched ticket, while the subtotal above covers
                                        // the whole record.
                                        transData.TicketPrice = targetData.TktPrice;
                                        transData.RefProcessFee = targetData.refProcessFee;
                                        transData.subsidy = targetData.subsidy;
                                        transData.TicketCount = ctrlObj0501_Data.tktDtlList.Count;
                                        // Sale status "D" is checked first and shows the
                                        // purchase-failed text. Otherwise, status "C" on the
                                        // record or on any ticket shows the unpaid text. Any other
                                        // case leaves the block text empty.
                                        transData.BlockText = (ctrlObj0501_Data.saleRecStatus == "D") ? $"購票失敗{Environment.NewLine}請重新購票" : (ctrlObj0501_Data.tktDtlList.Any(a => a.tktStatus == "C") || ctrlObj0501_Data.saleRecStatus == "C") ? "付款尚未成功" : "";
                                        // The payment-status button text uses only the "C"
                                        // condition, so it does not depend on the "D" check above.
                                        transData.BlockButtonText = (ctrlObj0501_Data.tktDtlList.Any(a => a.tktStatus == "C") || ctrlObj0501_Data.saleRecStatus == "C") ? "確認付款狀態" : "";
                                        transData.isDay = ctrlObj0501_Data.isDay;
                                        // The middle icon follows isDay, the same flag that
                                        // decided StartPointInfo.
                                        transData.StationMiddleImage = ctrlObj0501_Data.isDay ? "icon_ticket_day" : "icon_btn_to";

                                        NavigationParameters param = new NavigationParameters();
                                        param.Add("TicketData", transData);

                                        // The ticket detail page takes the whole assembled object
                                        // under the key "TicketData".
                                        await NavigationService.NavigateAsync("/NavigationPage/Page_6_1_2/Page_6_2_1", param);
                                    }
                                    else
                                    {
                                        // When the ticket is not in this member's list, the user
                                        // is told, the calling app is reopened through its URL
                                        // scheme with the same identifiers and status=0, and this
                                        // app moves to the ticket folder. The query keys saleReNo
                                        // and tkNo differ from the property names, and the
                                        // receiving side reads these spellings. The package name
                                        // is passed only on Android.
                                        await PageDialogService.DisplayAlertAsync("", $"查無此車票號碼，請確認車票夾內容{Environment.NewLine}{Environment.NewLine}改用購買此車票的用戶登入臺北轉運站APP", "確認");
                                        DependencyService.Get<IAppLinker>(DependencyFetchTarget.GlobalInstance).AppLinkByUrl($"umaji://wdt/cancel_booking?compId={umajiReturnData.compId}&saleReNo={umajiReturnData.saleRecNo}&tkNo={umajiReturnData.tktNo}&umajiID={umajiReturnData.UmajiID}&status=0", Device.RuntimePlatform == "Android" ? "com.umaji.carpool.transit.gps.directions.rideshare.navigate" : "", "正在返回Umaji");
                                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_6_1_2");

                                    }
                                }
                                else
                                {
                                    // When flag is false, popupMsg is shown again here, after the
                                    // earlier non-empty check.
                                    this.HideLoading();
                                    await PageDialogService.DisplayAlertAsync("", CtrlObj0510.popupMsg, "確認");

                                    await this.NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_6_1_2");
                                }
                            }
                            else
                            {
                                // The loading indicator is hidden on this path too, because it was
                                // opened before Request0510 and none of the other branches run.
                                this.HideLoading();
                                // The message is read through ResponseBase because the failure
                                // text lives on the base result.
                                DataCentre.Instance.ToastMessage((dbObj0510 as ResponseBase).message);
                                await this.NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_6_1_2");
                            }
                        }
                        else if (PushType is ShareTicketData)
                        {
                            NavigationParameters param = new NavigationParameters();
                            // Only the ticket number is passed, under the key "TicketNO", to the
                            // page opened on top of the ticket folder.
                            param.Add("TicketNO", (PushType as ShareTicketData).TicketNo);
                            await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_6_1_2/Page_6_5_1", param);
                        }
                        else if (PushType is FCMCloudMessage)
                        {
                            FCMCloudMessage fCMCloudMessageObj = PushType as FCMCloudMessage;

                            // A type that is not listed, such as "6", matches no case, so no
                            // navigation happens and the user stays on the current page.
                            switch (fCMCloudMessageObj.type)
                            {
                                case "1": // 最新消息內頁
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1");
                                    break;

                                case "2": // 廣告分活動頁 || 活動頁
                                    // An empty link leaves the user on the current page.
                                    if (!string.IsNullOrEmpty(fCMCloudMessageObj.link))
                                    {
                                        // Links that start with "http" are opened as web pages.
                                        // Any other value is treated as a category id for the
                                        // activity list page.
                                        if (fCMCloudMessageObj.link.StartsWith("http"))
                                        {
                                            if (Device.RuntimePlatform == "iOS" && fCMCloudMessageObj.link.Contains("http:/"))
                                            {
                                                Device.OpenUri(new System.Uri(fCMCloudMessageObj.link));
                                            }
                                            else
                                            {
                                                NavigationParameters param = new NavigationParameters();
                                                param.Add("Source", fCMCloudMessageObj.link);
                                                // This path is relative, so the WebView is pushed
                                                // onto the current stack instead of resetting it
                                                // like the absolute paths elsewhere.
                                                await NavigationService.NavigateAsync("Page_WebView", param);
                                            }
                                        }
                                        else
                                        {
                                            NavigationParameters param = new NavigationParameters();
                                            param.Add("category_id", fCMCloudMessageObj.link);
                                            await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_1_3_1", param);
                                        }
                                    }
                                    break;

                                case "3": // 旅遊資訊內頁
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_1_1");
                                    break;

                                case "4": // 通知公告
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_3_1_1");
                                    break;

                                case "5": // 優惠券
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1/Page_5_2_1");
                                    break;

                                case "7": // 優惠券
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1");
                                    break;

                                case "8": // Cova
                                    // IsLogin comes from the base view model; a guest is sent to
                                    // Page_0_1_1 after the members-only alert.
                                    if (!IsLogin)
                                    {
                                        await PageDialogService.DisplayAlertAsync("", "此功能為會員專屬服務，請登入會員", "確認");
                                        await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                                    }
                                    else
                                    {
                                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1/Page_7_1_1");
                                    }
                                    break;

                                case "9": // 滿意度問卷 || 要走問卷所請其他API，不然畫面也會一直發生100%送出，所以才開這一支畫面來做網頁轉跳
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_0_0");
                                    break;
                            }
                        }
                        else if (PushType is LinePayLinkData)
                        {
                            var data = PushType as LinePayLinkData;
                            NavigationParameters param = new NavigationParameters();
                            // Types "1" and "2" pass the whole object under "Line". Types "3" and
                            // "4" pass OrderId to the same page, under different keys, so that
                            // page can tell a ticket order from a shop order by the key alone.
                            switch (data.Type)
                            {
                                case "1":
                                    param.Add("Line", data);
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_7_1", param);
                                    break;
                                case "2":
                                    param.Add("Line", data);
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_3_1_8", param);
                                    break;
                                case "3":
                                    param.Add("TicketSaleRecNo", data.OrderId);
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_6_1", param);
                                    break;
                                case "4":
                                    param.Add("ShopSaleRecNo", data.OrderId);
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_6_1", param);
                                    break;
                                default:
                                    // An unknown order type only shows a toast with that type
                                    // value, and no navigation happens.
                                    DataCentre.Instance.ToastMessage($"無法處理的訂單類別 Type=[{data.Type}]");
                                    break;
                            }
                        }
                        else if (PushType is JKosLinkData)
                        {
                            var data = PushType as JKosLinkData;
                            NavigationParameters param = new NavigationParameters();
                            // SaleRecNo is added before the switch, so both known types share the
                            // same parameter and only the target page differs.
                            param.Add("SaleRecNo", data.SaleRecNo);
                            switch (data.Type)
                            {
                                case "1"://logo進入serword繳款單
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_7_1", param);
                                    break;
                                case "2":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_3_1_8", param);
                                    break;
                                default:
                                    DataCentre.Instance.ToastMessage($"無法處理的訂單類別 Type=[{data.Type}]");
                                    break;
                            }
                        }
                        else if (PushType is CovidRegData)
                        {
                            var data = PushType as CovidRegData;
                            NavigationParameters param = new NavigationParameters();
                            // The id is passed to Page_1_1_1 under "Covid", and that page has to
                            // act on it.
                            param.Add("Covid", data.Id);
                            await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1", param);
                        }
                        else
                        {
                            await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1");
                        }
                    }
                    else// 一般控制項執行失敗
                    {
                        // The ticket search condition is kept in DataCentre so it still exists
                        // after the user logs in again on Page_0_1_1.
                        if (PushType is ITB_O_0303_ViewData)
                        {
                            DataCentre.Instance.TicketSearchCondition = PushType as ITB_O_0303_ViewData;
                        }
                        // The stored token and invoice template are cleared only when the failure
                        // message contains "token". Any other failure keeps the token and still
                        // goes to Page_0_1_1.
                        if (dbObj0110.message.Contains("token"))
                        {
                            PRISALIN.Support.Settings.MemberToken = string.Empty;
                            PRISALIN.Support.Settings.InvoiceTemplate = string.Empty;
                            DataCentre.Instance.ToastMessage("用戶資訊失效 請重新登入");
                        }
                        await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                    }
                }
                else
                {
                    await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                }
            }
            catch (Exception)
            {
                await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
            }
        }

        /// <summary>
        /// The startup sequence runs on every navigation to this page. PushType is replaced only
        /// when "Action" is present, so without it the previous value stays and is routed again.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (parameters.ContainsKey("Action"))
            {
                this.PushType = parameters["Action"];
            }

            // OnStartUp is not awaited: navigation completes here while the checks and routing go
            // on in the background.
            OnStartUp();
        }

        #endregion Overrides
    }
}
