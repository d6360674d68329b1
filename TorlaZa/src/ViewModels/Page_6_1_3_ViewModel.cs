/*
 * Shows the tickets of one purchase with a live QR-code countdown, and lets the user act on a
 * single ticket: share, refund, return, take back, change, add a calendar reminder, pick seats or
 * confirm boarding. OnNavigatedTo builds TicketData from the ticket passed in by the previous
 * page, merges in QR codes from the 0511 request, and restarts a ten-minute validity window. A 500
 * ms timer started in the constructor rewrites each ticket's countdown note and, once the window
 * has passed, alerts the user and leaves the page. Boarding runs as a small state machine in
 * BoardingMessageStatus, driven by BoardingCommand, with ApiRequest0316 loading one hour of
 * schedules for self-boarding tickets. The commands share IsFuctionEnable as a tap guard, and
 * CurrentBrightness holds the screen brightness to restore on the way out.
 */
using PRISALIN.Support;

using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using TorlaZa.Models;

using Toolbox.Interface;

using Utility.Toolbox.Extensions;

using Xamarin.Forms;
using Xamarin.Essentials;
using System.Collections.Generic;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Most ticket actions read the tapped ticket from the command parameter; only the calendar,
    /// seat and 繼續 steps rely on Position instead.
    /// </summary>
    public class Page_6_1_3_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// Ticket actions bound from the view. Each takes the ticket item as its parameter, except
        /// CalendarCommand and SettingSeatsCommand, which use TicketData[Position].
        /// </summary>
        public ICommand SettingSeatsCommand { get; set; }
        public ICommand ShareCommand { get; set; }
        public ICommand RefundCommand { get; set; }
        public ICommand ReturnCommand { get; set; }
        public ICommand ChangeTicketCommand { get; set; }
        public ICommand TakeBackCommand { get; set; }
        public ICommand CalendarCommand { get; set; }

        /// <summary>
        /// BoardingCommand takes either a ticket, which opens the boarding flow, or a button string
        /// from the dialog. Next/PreviousTimeCommand move the schedule window by one hour, and
        /// ListSelectCommand picks a schedule row.
        /// </summary>
        public ICommand BoardingCommand { get; set; }
        public ICommand NextTimeCommand { get; set; }
        public ICommand PreviousTimeCommand { get; set; }
        public ICommand ListSelectCommand { get; set; }

        /// <summary>
        /// Index of the ticket in view within TicketData. CalendarCommand and SettingSeatsCommand
        /// act on that entry, and the 繼續 boarding step advances it.
        /// </summary>
        private int _position = 0;
        public int Position
        {
            get { return _position; }
            set { SetProperty(ref _position, value); }
        }

        /// <summary>
        /// Tickets of the purchase, rebuilt on each forward navigation. Replacing it with an empty
        /// collection also stops the timer's countdown and expiry check, because both only run
        /// while it has items.
        /// </summary>
        private ObservableCollection<Page_6_1_3_MyTicketData> _TicketData = new ObservableCollection<Page_6_1_3_MyTicketData>();
        public ObservableCollection<Page_6_1_3_MyTicketData> TicketData
        {
            get { return _TicketData; }
            set { SetProperty(ref _TicketData, value); }
        }

        /// <summary>
        /// Ticket whose boarding flow is open. BoardingCommand sets it, and the 0314 and 0316
        /// requests read its company, sale record, ticket number and station ids from it.
        /// </summary>
        private Page_6_1_3_MyTicketData _BoardingData = new Page_6_1_3_MyTicketData();
        public Page_6_1_3_MyTicketData BoardingData
        {
            get { return _BoardingData; }
            set { SetProperty(ref _BoardingData, value); }
        }

        /// <summary>
        /// Schedule rows from the 0316 search; each search replaces the whole collection.
        /// </summary>
        private ObservableCollection<Page_6_1_3_MyTicketData> _TicketList = new ObservableCollection<Page_6_1_3_MyTicketData>();
        public ObservableCollection<Page_6_1_3_MyTicketData> TicketList
        {
            get { return _TicketList; }
            set { SetProperty(ref _TicketList, value); }
        }

        /// <summary>
        /// Boarding state. "" is idle; "1" awaits confirmation for a normal ticket; "4" awaits
        /// confirmation for a self-boarding ("P") ticket; "2" follows a Y or R reply; "3" follows
        /// any other reply or no reply. Pressing 確認 in "2" or "3" returns to "".
        /// </summary>
        private string _BoardingMessageStatus = "";
        public string BoardingMessageStatus
        {
            get { return _BoardingMessageStatus; }
            set { SetProperty(ref _BoardingMessageStatus, value); }
        }

        /// <summary>
        /// Note from the last boarding reply. A fixed retry message replaces it when the reply is
        /// missing or carries no note.
        /// </summary>
        private string _BoardingNote = "";
        public string BoardingNote
        {
            get { return _BoardingNote; }
            set { SetProperty(ref _BoardingNote, value); }
        }


        /// <summary>
        /// Set once the timer has raised the expiry alert, so the alert is not repeated on every
        /// 500 ms tick. OnPropertyChanged clears it on a QrcodeAvailableTime notification.
        /// </summary>
        public bool IsQrcodeExpire { get; set; } = false;
        /// <summary>
        /// Brightness read on appearing. It is written back on disappearing, on back, and before
        /// each navigation that leaves the page.
        /// </summary>
        public float CurrentBrightness { get; set; } = 0.0f;
        /// <summary>
        /// End of the QR-code validity window, reset to ten minutes from now on each forward
        /// navigation that brings ticket data.
        /// </summary>
        public DateTime QrcodeAvailableTime = DateTime.Now.AddMinutes(10);
        /// <summary>
        /// Start of the one-hour schedule search window. It is set at construction and moved in
        /// one-hour steps, so it carries over between boarding flows on this instance.
        /// </summary>
        private DateTime 開始時間 = DateTime.Now;
        /// <summary>
        /// Display text for the search window's date; "ddd" appends the current culture's
        /// abbreviated day name.
        /// </summary>
        private string _LineDate = DateTime.Today.ToString("yyyy/MM/dd ddd");
        public string LineDate
        {
            get { return _LineDate; }
            set { SetProperty(ref _LineDate, value); }
        }

        /// <summary>
        /// Display text for the window's start, e.g. a 14:20 start shows as "14:20 ~".
        /// </summary>
        private string _LineTime = DateTime.Now.ToString("HH:mm ~");
        public string LineTime
        {
            get { return _LineTime; }
            set { SetProperty(ref _LineTime, value); }
        }
        /// <summary>
        /// Schedule row picked in the list. A self-boarding ticket cannot be confirmed without one,
        /// and each schedule search clears it.
        /// </summary>
        Page_6_1_3_MyTicketData 選中的班次;

        /// <summary>
        /// Wires every command and starts the countdown timer. No handle to the timer is kept, and
        /// the callback always returns true, so the timer keeps firing for the life of the app.
        /// </summary>
        public Page_6_1_3_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            Title = "車票資訊";
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            // Every 500 ms, while this page is current and has tickets: before the deadline it
            // writes a countdown into every ticket, e.g. "09:05" with 9 minutes 5 seconds left;
            // after the deadline it raises the expiry alert once.
            Xamarin.Forms.Device.StartTimer(new TimeSpan(0, 0, 0, 0, 500), () =>
            {
                if (IsCurrentPage && TicketData.Any())
                {
                    if (QrcodeAvailableTime > DateTime.Now)
                    {
                        TimeSpan timeSpan = QrcodeAvailableTime - DateTime.Now;
                        // Covers the deadline passing between the comparison above and this
                        // subtraction.
                        if (timeSpan > new TimeSpan(0, 0, 0))
                        {
                            // One FormattedString is built per tick and the same instance is given
                            // to every ticket.
                            var timeNote = new FormattedString()
                            {
                                Spans ={new Span() {Text = "電子票證Qrcode 倒數 ", FontSize = BasicFont*20, TextColor = Color.Black},
                                        new Span() {Text = timeSpan.ToString("mm\\:ss"), FontSize = BasicFont*20, TextColor = GetStaticResourceColor("colorMain")},
                                        new Span() {Text = Environment.NewLine+"以翻拍、截圖方式傳輸至其它設備使用無效", FontSize = BasicFont*12, TextColor = Color.Black},},
                            };
                            // All is used only to visit each item; the lambda returns true so
                            // iteration never stops early.
                            TicketData.All(def => { def.BorderTimeNote = timeNote; return true; });
                        }
                    }
                    else if (!IsQrcodeExpire)
                    {
                        // The flag is set before the alert so later ticks skip it while the dialog
                        // is still open.
                        IsQrcodeExpire = true;
                        AlertQrCodeExpired();
                    }
                }
                return true;
            });
            // Records the brightness to restore, then sets the screen to full brightness (1.0)
            // while the page shows. Failures to read or set brightness are swallowed.
            AppearingCommand = new DelegateCommand(
                 () =>
                 {
                     try
                     {
                         // Re-enables actions in case a guard left them disabled when the page was
                         // last shown.
                         IsFuctionEnable = true;
                         CurrentBrightness = DataCentre.Instance.Device.GetScreenBrightness();
                         DataCentre.Instance.Device.SetScreenBrightness(1.0f);
                     }
                     catch (Exception)
                     {
                     }
                 });
            // Puts back the brightness recorded on appearing.
            DisappearingCommand = new DelegateCommand(
                 () =>
                 {
                     try
                     {
                         DataCentre.Instance.Device.SetScreenBrightness(CurrentBrightness);
                     }
                     catch (Exception)
                     {
                     }
                 });
            // Empties the tickets before leaving so the timer stops updating them and cannot raise
            // the expiry alert. It then restores brightness and goes back without awaiting.
            BackCommand = new DelegateCommand<object>(
                 (obj) =>
                 {
                     try
                     {
                         TicketData = new ObservableCollection<Page_6_1_3_MyTicketData>();
                         DataCentre.Instance.Device.SetScreenBrightness(CurrentBrightness);
                         NavigationService.GoBackAsync();
                     }
                     catch (Exception)
                     {
                     }
                 });
            // Adds a reminder for the ticket in view. All-day tickets (isDay) get a description
            // without the time. ExpireDate comes from GetDateTime on StartDate and StartTime
            // joined by a space, with the format "yyyy/MM/dd HH:mm".
            CalendarCommand = new DelegateCommand<object>(
                 (obj) =>
                 {
                     try
                     {
                         // TicketData can be replaced with a shorter list, so Position is
                         // range-checked before indexing.
                         if (Position < TicketData.Count)
                         {
                             Page_6_1_3_MyTicketData data = TicketData[Position];
                             if (data != null)
                             {
                                 // Calendar access comes from whatever IDeviceCalendar
                                 // implementation the platform registers with DependencyService.
                                 IDeviceCalendar Calendar = DependencyService.Get<IDeviceCalendar>();
                                 CalendarEventModel calendarEvent = new CalendarEventModel();
                                 calendarEvent.Title = "乘車提醒 " + data.StartEndPoint;
                                 calendarEvent.Description = data.isDay ? data.StartDate + " 搭乘 " + data.BusName : data.StartDate + " " + data.StartTime + " 搭乘 " + data.BusName;
                                 calendarEvent.ExpireDate = (data.StartDate + " " + data.StartTime).GetDateTime("yyyy/MM/dd HH:mm");
                                 calendarEvent.WhereWhen = "";
                                 calendarEvent.IsDay = data.isDay;
                                 Calendar.AddAppointment(calendarEvent);
                             }
                         }
                     }
                     catch (Exception)
                     {
                     }
                 });
            // Opens seat selection (Page_6_1_4) for the ticket in view, passing it under the key
            // "TicketData".
            SettingSeatsCommand = new DelegateCommand<object>(
                 (obj) =>
                 {
                     try
                     {
                         Page_6_1_3_MyTicketData ticketData = TicketData[Position];
                         NavigationParameters Data = new NavigationParameters();
                         Data.Add("TicketData", ticketData);
                         NavigationService.NavigateAsync("Page_6_1_4", Data);
                     }
                     catch (Exception)
                     {
                     }
                 });
            // Shares a ticket. Request 0504 returns a share URL and a pickup code, both placed in
            // the share text, and then the system share sheet opens through Xamarin.Essentials.
            ShareCommand = new DelegateCommand<object>(
                 async (obj) =>
                 {
                     try
                     {
                         // Tap guard: while IsFuctionEnable is false the command does nothing.
                         // Setting it to false starts the 3-second re-enable in OnPropertyChanged.
                         if (!IsFuctionEnable)
                             return;
                         IsFuctionEnable = false;
                         var ticketData = obj as Page_6_1_3_MyTicketData;
                         if (ticketData != null)
                         {
                             // The purchase record supplies compId and saleRecNo; tktNo comes from
                             // the item itself.
                             var tktData = ticketData.DataObject as ITB_O_0501R_Data;
                             if (tktData != null)
                             {
                                 ShowLoading();
                                 var response = await ApiCentre.Instance.Request0504(tktData.compId, tktData.saleRecNo, ticketData.tktNo);
                                 HideLoading();
                                 if (response.result == "0")
                                 {
                                     string ShareString = "我分享了一張電子票證給你，立即前往臺北轉運站APP領取吧！(" + response.shareTktUrl + ")" + Environment.NewLine + "領票代碼：" + response.shareTktCode + Environment.NewLine + "貼心提醒：若您非臺北轉運站APP會員，請下載APP並註冊後，再次點擊網址前往領票。";
                                     // Clears any loading overlay so it does not cover the share
                                     // sheet.
                                     DependencyService.Get<ILodingPageService>().ClearLoading();
                                     await Xamarin.Essentials.Share.RequestAsync(new ShareTextRequest
                                     {
                                         Text = ShareString,
                                         Title = "分享車票"
                                     });
                                     // Marks the item locally with the same Type 2 and status text
                                     // that OnNavigatedTo gives tktStatus "S", without reloading
                                     // from the server.
                                     ticketData.Type = 2;
                                     ticketData.TicketStatus = "分票中";
                                 }
                                 else
                                 {
                                     // On a failed request the whole response is handed to the
                                     // toast.
                                     DataCentre.Instance.ToastMessage(response);
                                 }
                             }
                         }
                     }
                     catch (Exception)
                     {
                     }                 });
            // Refund. Request 0510 checks first. With result "0" and a popupMsg, flag true asks
            // for confirmation and cancel stops the flow, while flag false only informs and stops.
            // With an empty popupMsg the flow continues. A non-"0" result is toasted, yet the flow
            // still opens Page_6_2_1 with the ticket and the check result.
            RefundCommand = new DelegateCommand<object>(
                 async (obj) =>
                 {
                     try
                     {
                         if (!IsFuctionEnable)
                             return;
                         IsFuctionEnable = false;
                         var ticketData = obj as Page_6_1_3_MyTicketData;
                         if (ticketData != null)
                         {
                             var tktData = ticketData.DataObject as ITB_O_0501R_Data;
                             if (tktData != null)
                             {
                                 var checkRefundResult = await ApiCentre.Instance.Request0510(new ITB_O_0510()
                                 { compId = tktData.compId, tktNo = ticketData.tktNo, saleRecNo = tktData.saleRecNo });
                                 if (checkRefundResult.result == "0")
                                 {
                                     if (!string.IsNullOrEmpty(checkRefundResult.popupMsg))
                                     {
                                         if (checkRefundResult.flag)
                                         {
                                             if (!await PageDialogService.DisplayAlertAsync("", checkRefundResult.popupMsg, "確認", "取消"))
                                                 return;
                                         }
                                         else
                                         {
                                             await PageDialogService.DisplayAlertAsync("", checkRefundResult.popupMsg, "確認");
                                             return;
                                         }
                                     }
                                 }
                                 else
                                 {
                                     DataCentre.Instance.ToastMessage(checkRefundResult.message, false);
                                 }
                                 // Restores brightness before moving to the refund page.
                                 DataCentre.Instance.Device.SetScreenBrightness(CurrentBrightness);
                                 NavigationParameters Data = new NavigationParameters();
                                 Data.Add("TicketData", ticketData);
                                 Data.Add("RefundData", checkRefundResult);
                                 await NavigationService.NavigateAsync("Page_6_2_1", Data);
                             }
                         }
                     }
                     catch (Exception)
                     {
                     }
                 });
            // Return. After confirmation, request 0509 runs. On success every QR code is blanked,
            // TicketData is emptied, and navigation is reset with an absolute URI to
            // Page_1_1_1/Page_6_1_2, so this page leaves the stack.
            ReturnCommand = new DelegateCommand<object>(
                 async (obj) =>
                 {
                     try
                     {
                         if (!IsFuctionEnable)
                             return;
                         IsFuctionEnable = false;
                         var ticketData = obj as Page_6_1_3_MyTicketData;
                         if (ticketData != null)
                         {
                             var tktData = ticketData.DataObject as ITB_O_0501R_Data;
                             if (tktData != null)
                             {
                                 if (!await PageDialogService.DisplayAlertAsync("", "是否確認退回車票? ", "確認", "取消"))
                                     return;
                                 var response = await ApiCentre.Instance.Request0509(new ITB_O_0509()
                                 { compId = tktData.compId, saleRecNo = tktData.saleRecNo, tktNo = ticketData.tktNo });
                                 if (response.result == "0")
                                 {
                                     DataCentre.Instance.ToastMessage(response);
                                     // QR codes are blanked on the items before the collection is
                                     // dropped, so the old items no longer carry a code.
                                     foreach (var data in TicketData)
                                         data.qrCode = "";
                                     TicketData = new ObservableCollection<Page_6_1_3_MyTicketData>();
                                     DataCentre.Instance.Device.SetScreenBrightness(CurrentBrightness);
                                     await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_6_1_2");
                                 }
                                 else
                                 {
                                     DataCentre.Instance.ToastMessage(response);
                                 }
                             }
                         }
                     }
                     catch (Exception)
                     {
                     }
                 });
            // Change. Request 0512 is checked with the same popupMsg and flag rules as refund.
            // Then QR codes and tickets are cleared and Page_2_2_1 opens with the ticket under
            // "OldTicketData".
            ChangeTicketCommand = new DelegateCommand<object>(
                 async (obj) =>
                 {
                     try
                     {
                         var ticketData = obj as Page_6_1_3_MyTicketData;
                         if (ticketData != null)
                         {
                             var data = ticketData.DataObject as ITB_O_0501R_Data;
                             if (data != null)
                             {
                                 var checkChangeResult = await ApiCentre.Instance.Request0512(new ITB_O_0512()
                                 { compId = data.compId, tktNo = ticketData.tktNo, saleRecNo = data.saleRecNo });
                                 if (checkChangeResult.result == "0")
                                 {
                                     if (!string.IsNullOrEmpty(checkChangeResult.popupMsg))
                                     {
                                         if (checkChangeResult.flag)
                                         {
                                             if (!await PageDialogService.DisplayAlertAsync("", checkChangeResult.popupMsg, "確認", "取消"))
                                                 return;
                                         }
                                         else
                                         {
                                             await PageDialogService.DisplayAlertAsync("", checkChangeResult.popupMsg, "確認");
                                             return;
                                         }
                                     }
                                 }
                                 else
                                 {
                                     DataCentre.Instance.ToastMessage(checkChangeResult.message, false);
                                 }
                                 DataCentre.Instance.Device.SetScreenBrightness(CurrentBrightness);
                                 // Same clearing as after a return, done before leaving for the
                                 // change flow.
                                 foreach (var def in TicketData)
                                     def.qrCode = "";
                                 TicketData = new ObservableCollection<Page_6_1_3_MyTicketData>();

                                 NavigationParameters Data = new NavigationParameters();
                                 Data.Add("OldTicketData", ticketData);
                                 await NavigationService.NavigateAsync("Page_2_2_1", Data);
                             }
                         }
                     }
                     catch (Exception)
                     {
                     }
                 });
            // Take back. It follows the same steps as ReturnCommand, with its own confirmation
            // text and request 0505 in place of 0509.
            TakeBackCommand = new DelegateCommand<object>(
                 async (obj) =>
                 {
                     try
                     {
                         if (!IsFuctionEnable)
                             return;
                         IsFuctionEnable = false;
                         var ticketData = obj as Page_6_1_3_MyTicketData;
                         if (ticketData != null)
                         {
                             var tktData = ticketData.DataObject as ITB_O_0501R_Data;
                             if (tktData != null)
                             {
                                 if (!await PageDialogService.DisplayAlertAsync("", "是否確認收回車票? ", "確認", "取消"))
                                     return;
                                 var response = await ApiCentre.Instance.Request0505(new ITB_O_0505()
                                 { compId = tktData.compId, saleRecNo = tktData.saleRecNo, tktNo = ticketData.tktNo });
                                 if (response.result == "0")
                                 {
                                     DataCentre.Instance.ToastMessage(response);
                                     foreach (var data in TicketData)
                                         data.qrCode = "";
                                     TicketData = new ObservableCollection<Page_6_1_3_MyTicketData>();
                                     DataCentre.Instance.Device.SetScreenBrightness(CurrentBrightness);
                                     await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_6_1_2");
                                 }
                                 else
                                 {
                                     DataCentre.Instance.ToastMessage(response);
                                 }
                             }
                         }
                     }
                     catch (Exception)
                     {
                     }
                 });
            // Highlights the tapped schedule row and turns every other row Gray, matching on
            // schNo, so rows sharing a schNo are highlighted together. The tapped row is recorded
            // as 選中的班次. Nothing happens while BoardingData is null.
            ListSelectCommand = new DelegateCommand<object>(
                 (obj) =>
                 {
                     if (obj is Page_6_1_3_MyTicketData data && BoardingData != null)
                     {
                         for (int i = 0; i < TicketList.Count; i++)
                         {
                             var buff = TicketList[i];
                             if (buff.schNo.Equals(data.schNo))
                             { buff.selectColor = Color.FromHex("#FF6F61"); }
                             else
                             { buff.selectColor = Color.Gray; }
                         }
                         選中的班次 = data;
                     }
                 });
            // Drives the boarding dialog. A ticket whose DataObject is a purchase record opens it
            // at "4" (SelfBoarding "P", which also loads schedules) or at "1". The string 確認 sends
            // request 0314 from "1"/"4" and resets from "2"/"3". 取消 resets. 繼續 resets and moves to
            // the next ticket, or goes back after the last one.
            BoardingCommand = new DelegateCommand<object>(
                 async (obj) =>
                 {
                     try
                     {
                         if (obj is string cmd && BoardingData != null)
                         {
                             if (cmd == "確認")
                             {
                                 // A self-boarding ticket needs a schedule row. Without one the
                                 // alert shows and the state stays at "4".
                                 if ("P".Equals(BoardingData.SelfBoarding) && 選中的班次 == null)
                                 {
                                     await PageDialogService.DisplayAlertAsync("", "非本班次驗票,請先選擇班次!", "確認");
                                     return;
                                 }
                                 // Any other state, such as "", matches no case and has no effect.
                                 switch (BoardingMessageStatus)
                                 {
                                     case "1":
                                     case "4":
                                         {
                                             ShowLoading();
                                             var reqObj = new ITB_O_0314();

                                             reqObj.compId = BoardingData.CompID;
                                             reqObj.saleRecNo = BoardingData.SaleRecNo;
                                             reqObj.tktNo = BoardingData.tktNo;
                                             // Only self-boarding tickets send the picked
                                             // schedule's schNo and schTime; other tickets send
                                             // company, sale record and ticket number alone.
                                             if ("P".Equals(BoardingData.SelfBoarding))
                                             {
                                                 reqObj.schNo = 選中的班次.schNo;
                                                 reqObj.schTime = 選中的班次.schTime;
                                             }
                                             var responseObj = await ApiCentre.Instance.Request0314(reqObj);
                                             HideLoading();
                                             if (responseObj != null)
                                             {
                                                 BoardingNote = responseObj.note;
                                                 // Y and R both count as success. Anything else shows
                                                 // state "3" with the note, or with the retry text
                                                 // when the note is empty.
                                                 if (responseObj.status == "Y" || responseObj.status == "R")
                                                     BoardingMessageStatus = "2";
                                                 else
                                                 {
                                                     BoardingMessageStatus = "3";
                                                     if (BoardingNote.IsEmpty())
                                                         BoardingNote = "連線可能出現問題，請嘗試重新操作";
                                                 }
                                             }
                                             else
                                             {
                                                 BoardingMessageStatus = "3";
                                                 BoardingNote = "連線可能出現問題，請嘗試重新操作";
                                             }
                                         }
                                         break;
                                     case "2":
                                     case "3":
                                         {
                                             BoardingMessageStatus = "";
                                             BoardingNote = "";
                                         }
                                         break;
                                 }
                             }
                             else if (cmd == "取消")
                             {
                                 BoardingMessageStatus = "";
                             }
                             else if (cmd == "繼續")
                             {
                                 BoardingMessageStatus = "";
                                 // Example with 3 tickets: at Position 0 or 1 it moves on; at
                                 // Position 2 (Count - 1) the page goes back.
                                 if (Position < TicketData.Count - 1)
                                     Position++;
                                 else
                                     await NavigationService.GoBackAsync();
                             }
                         }
                         else if (obj is Page_6_1_3_MyTicketData data)
                         {
                             if (data.DataObject is ITB_O_0501R_Data)
                             {
                                 // Opening the flow is guarded, so repeat taps within the
                                 // re-enable delay are ignored.
                                 if (!IsFuctionEnable)
                                     return;
                                 IsFuctionEnable = false;
                                 BoardingData = data;
                                 if ("P".Equals(BoardingData.SelfBoarding))
                                 {
                                     BoardingMessageStatus = "4";
                                     // Loads schedules for the current 開始時間 window. The call is
                                     // not awaited, so state "4" is shown while the list loads.
                                     ApiRequest0316();
                                 }
                                 else
                                     BoardingMessageStatus = "1";
                             }
                         }
                     }
                     catch (Exception)
                     {
                     }
                 });
            // Shifts the window forward one hour and reloads, e.g. a 14:20 start becomes 15:20 and
            // the search covers 15:20 to 16:20.
            NextTimeCommand = new DelegateCommand(
                 () =>
                 {
                     開始時間 = 開始時間.AddHours(1);
                     ApiRequest0316();
                 });
            // Shifts the window back one hour and reloads the schedules.
            PreviousTimeCommand = new DelegateCommand(
                 () =>
                 {
                     開始時間 = 開始時間.AddHours(-1);
                     ApiRequest0316();
                 });
        }
        /// <summary>
        /// Searches schedules between BoardingData's stations for one hour from 開始時間. It first
        /// refreshes the header texts, then replaces TicketList with one row per result.
        /// BoardingData must already be set. The search times use "yyyy-MM-dd HH:mm", unlike the
        /// display formats above.
        /// </summary>
        public async void ApiRequest0316()
        {
            LineDate = 開始時間.ToString("yyyy/MM/dd ddd");
            LineTime = 開始時間.ToString("HH:mm ~");
            ShowLoading();
            DateTime 結束時間 = 開始時間.AddHours(1);
            var reqObj = new ITB_O_0316()
            {
                compId = BoardingData.CompID,
                begStnId = BoardingData.BegStnId,
                endStnId = BoardingData.EndStnId,
                searchTimeS = 開始時間.ToString("yyyy-MM-dd HH:mm"),
                searchTimeE = 結束時間.ToString("yyyy-MM-dd HH:mm")
            };
            var responseObj = await ApiCentre.Instance.Request0316(reqObj);
            if (responseObj.result == "0")
            {
                // Loading is hidden in both branches, before the list is built or before the error
                // toast.
                HideLoading();
                ObservableCollection<Page_6_1_3_MyTicketData> list = new ObservableCollection<Page_6_1_3_MyTicketData>();
                for (int i = 0; i < responseObj.list.Count; i++)
                {
                    ITB_O_0316R_Data tciketBean2 = responseObj.list[i];
                    list.Add(new Page_6_1_3_MyTicketData()
                    {
                        schNo = tciketBean2.schNo,
                        lineName = tciketBean2.lineName,
                        schDate = tciketBean2.schDate,
                        schTime = tciketBean2.schTime,
                        driverId = tciketBean2.driverId,
                        driverName = tciketBean2.driverName,
                        busId = tciketBean2.busId,
                    });
                }
                // Rows from the previous search do not belong to the new list, so the pick is
                // cleared and a self-boarding confirmation needs a new one.
                選中的班次 = null;
                TicketList = list;
            }
            else
            {
                HideLoading();
                DataCentre.Instance.ToastMessage(responseObj);
            }
        }
        /// <summary>
        /// Shows the expiry notice and then runs BackCommand, which empties the tickets and
        /// restores brightness. It does nothing if the page is no longer current.
        /// </summary>
        public async void AlertQrCodeExpired()
        {
            try
            {
                if (!IsCurrentPage)
                    return;
                await PageDialogService.DisplayAlertAsync("", "電子票證Qrcode 時效已過期，請重新開啟車票", "確認");
                BackCommand.Execute(null);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Reacts to property notifications after the base class has handled them. A
        /// QrcodeAvailableTime notification clears the expiry flag. An IsFuctionEnable notification
        /// reporting false waits 3000 ms and sets it back to true, which is what re-enables actions
        /// after each guarded command.
        /// </summary>
        protected override async void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            try
            {
                if (args.PropertyName == nameof(QrcodeAvailableTime))
                {
                    IsQrcodeExpire = false;
                }
                if (args.PropertyName == nameof(IsFuctionEnable))
                {
                    if (IsFuctionEnable == false)
                    {
                        await Task.Delay(3000);
                        IsFuctionEnable = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Builds TicketData on forward arrival from the ticket passed as "TicketData". Back
        /// navigation returns early, so coming back from the seat or refund pages keeps the list
        /// and the running countdown.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                if (parameters.GetNavigationMode() == NavigationMode.Back)
                    return;
                if (parameters.ContainsKey("TicketData"))
                {
                    var data = parameters["TicketData"];
                    var ticketData = data as Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData;
                    if (ticketData != null)
                    {
                        // Each forward visit restarts the ten-minute window.
                        QrcodeAvailableTime = DateTime.Now.AddMinutes(10);
                        data = ticketData.DataObject;
                        var ticketDataObject = data as ITB_O_0501R_Data;
                        if (ticketDataObject != null)
                        {
                            // On failure the list stays empty and each ticket falls back to its
                            // own qrCode below.
                            List<ITB_O_0511R_Data> qrCodeList = new List<ITB_O_0511R_Data>();
                            var responseQrcode = await ApiCentre.Instance.Request0511(new ITB_O_0511 { compId = ticketDataObject.compId, saleRecNo = ticketDataObject.saleRecNo });
                            if (responseQrcode.result == "0")
                            {
                                qrCodeList = responseQrcode.list;
                            }
                            else if (responseQrcode.message.Contains("token"))
                            {
                                // A failure whose message mentions "token" offers re-login at
                                // Page_0_1_1 or goes back. The ticket list below is still built in
                                // either case.
                                if (await PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消"))
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                                else
                                    await NavigationService.GoBackAsync();
                            }
                            // One item per ticket detail. Index is the detail's position in
                            // tktDtlList; route, station and operator fields come from the
                            // purchase record and from the previous page's item.
                            TicketData = ticketDataObject.tktDtlList.Select<ITB_O_0501R_tktDtl, Page_6_1_3_MyTicketData>((ITB_O_0501R_tktDtl s, int i) =>
                            {
                                var buffData = new Page_6_1_3_MyTicketData
                                {
                                    Index = i,
                                    DataObject = ticketData.DataObject,
                                    TypeID = ticketDataObject.typeId,
                                    IsChange = s.isChange,
                                    BegStation = ticketDataObject.begStnName,
                                    BegArea = ticketDataObject.begAreaName,
                                    EndStation = ticketDataObject.endStnName,
                                    EndArea = ticketDataObject.endAreaName,
                                    BegStnId = ticketDataObject.begStnId,
                                    EndStnId = ticketDataObject.endStnId,
                                    BegAreaStation = ticketDataObject.begAreaName + "/" + ticketDataObject.begStnName,
                                    EndAreaStation = ticketDataObject.endAreaName + "/" + ticketDataObject.endStnName,
                                    BusIcon = ticketData.BusIcon,
                                    BusName = ticketData.BusName,
                                    CompID = ticketData.CompID,
                                    FilterUSB = ticketData.FilterUSB,
                                    FilterWC = ticketData.FilterWC,
                                    FilterWIFI = ticketData.FilterWIFI,
                                    TicketSN = s.tktNo,
                                    SaleRecNo = ticketDataObject.saleRecNo,
                                    TktKindName = s.TktKindName,
                                    tktNo = s.tktNo,
                                    BegStnNote = ticketDataObject.begStnNote,
                                    SeatsInfo = s.seatNo,
                                    TicketPrice = s.TktPrice,
                                    RefProcessFee = s.refProcessFee,
                                    subsidy = s.subsidy,
                                };
                                // Status text: S gives "分票中", C gives a two-line text, E gives
                                // "已使用", and any other code gives an empty string.
                                buffData.TicketStatus = s.tktStatus == "S" ? "分票中" : (s.tktStatus == "C" ? ("支付狀況" + Environment.NewLine + "確認中") : (s.tktStatus == "E" ? "已使用" : ""));
                                // Type codes: N gives 0, G gives 1, S gives 2, C gives 4, E gives
                                // 99, and anything else gives 0. For example, tktStatus "C" yields
                                // Type 4.
                                buffData.Type = s.tktStatus == "N" ? 0 : (s.tktStatus == "G" ? 1 : (s.tktStatus == "S" ? 2 : (s.tktStatus == "C" ? 4 : (s.tktStatus == "E" ? 99 : 0))));
                                buffData.StartDate = ticketData.StartDate;
                                buffData.StartTime = ticketData.StartTime;
                                // Initial note, replaced by the timer's countdown on its next tick
                                // while the window is open.
                                buffData.BorderTimeNote = new FormattedString()
                                {
                                    Spans ={new Span() {Text = "請出示電子票證以進行登車　", FontSize = BasicFont*12, TextColor = Color.Black},
                                            },
                                };
                                buffData.StartEndPoint = ticketData.StartEndPoint;
                                buffData.StartEndPointFontSize = ticketData.StartEndPointFontSize;
                                // Timed trips show a large bold start time followed by a smaller
                                // suffix. All-day trips get an empty FormattedString through the
                                // conversion from a string.
                                buffData.StartPointInfo = !ticketData.isDay ?
                                new FormattedString()
                                {
                                    Spans ={new Span() {Text = ticketData.StartTime, FontSize = BasicFont*27, TextColor = Color.Black,FontAttributes = FontAttributes.Bold},
                                            new Span() {Text = "出發　　", FontSize = BasicFont*14, TextColor = Color.Black,FontAttributes = FontAttributes.Bold},
                                            },
                                }
                                : (FormattedString)"";
                                buffData.Subtotal = new FormattedString()
                                {
                                    Spans ={new Span() {Text = s.TktPrice + "元 ", FontSize = BasicFont*18, TextColor = Color.Black},
                                            new Span() {Text = "("+ s.TktKindName+ ")", FontSize = BasicFont*14, TextColor = Color.Black},
                                            },
                                };
                                buffData.isDay = ticketData.isDay;
                                buffData.StationMiddleImage = ticketData.StationMiddleImage;
                                // Example: a ticket with tktNo "A1" takes its code from a 0511
                                // entry with tktNo "A1"; without such an entry it keeps s.qrCode.
                                buffData.qrCode = qrCodeList.Any(a => a.tktNo == s.tktNo) ? qrCodeList.FirstOrDefault(f => f.tktNo == s.tktNo)?.qrCode : s.qrCode;
                                buffData.IsSelfBoarding = s.isSelfBoarding;
                                buffData.SelfBoarding = s.selfBoarding;
                                return buffData;
                            }).ToList<Page_6_1_3_MyTicketData>().ToObservableCollection<Page_6_1_3_MyTicketData>();
                        }
                        // Returns here whenever the passed item has the right type, even if its
                        // DataObject is not a purchase record, so only a missing or mistyped
                        // parameter reaches the log line below.
                        return;
                    }
                }
                IssueLogWriteLine("OnNavigatedTo CheckFail:parameters");
            }
            catch (Exception exc)
            {
                ExcLogWriteLine(exc);
            }
        }
        /// <summary>
        /// Ticket item for this page, also used for the schedule rows of the 0316 search. It
        /// extends the previous page's item with schedule, price, QR, status and self-boarding
        /// fields. Properties written through SetProperty notify bindings; the auto-properties do
        /// not.
        /// </summary>
        public class Page_6_1_3_MyTicketData : Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData
        {
            private string _schNo = "";
            public string schNo
            {
                get { return _schNo; }
                set { SetProperty(ref _schNo, value); }
            }
            private string _lineName = "";
            public string lineName
            {
                get { return _lineName; }
                set { SetProperty(ref _lineName, value); }
            }
            private string _schDate = "";
            public string schDate
            {
                get { return _schDate; }
                set { SetProperty(ref _schDate, value); }
            }
            private string _schTime = "";
            public string schTime
            {
                get { return _schTime; }
                set { SetProperty(ref _schTime, value); }
            }
            private string _driverId = "";
            public string driverId
            {
                get { return _driverId; }
                set { SetProperty(ref _driverId, value); }
            }
            private string _driverName = "";
            public string driverName
            {
                get { return _driverName; }
                set { SetProperty(ref _driverName, value); }
            }
            private string _busId = "";
            public string busId
            {
                get { return _busId; }
                set { SetProperty(ref _busId, value); }
            }
            /// <summary>
            /// The Gray default matches the unselected color that ListSelectCommand assigns.
            /// </summary>
            private Color _selectColor = Color.Gray;
            public Color selectColor
            {
                get { return _selectColor; }
                set { SetProperty(ref _selectColor, value); }
            }
            public string TicketPrice { get; set; } = String.Empty;
            public string SaleRecNo { get; set; } = String.Empty;
            public string TktKindName { get; set; } = String.Empty;
            public int Index { get; set; }
            public string RefProcessFee { get; set; } = String.Empty;
            public string subsidy { get; set; } = String.Empty;

            /// <summary>
            /// Keeps "NS" until OnNavigatedTo assigns a code. Return, take back and change blank it
            /// to "".
            /// </summary>
            private string _qrCode = "NS";
            public string qrCode
            {
                get { return _qrCode; }
                set { SetProperty(ref _qrCode, value); }
            }
            /// <summary>
            /// Excluded from Newtonsoft.Json serialization, like BorderTimeNote.
            /// </summary>
            [JsonIgnore]
            public string UmajiID { get; set; } = "";
            public string TypeID { get; set; } = "";
            private string _TicketStatus = null;
            public string TicketStatus
            {
                get { return _TicketStatus; }
                set { SetProperty(ref _TicketStatus, value); }
            }
            private bool _IsSelfBoarding = false;
            public bool IsSelfBoarding
            {
                get { return _IsSelfBoarding; }
                set { SetProperty(ref _IsSelfBoarding, value); }
            }
            /// <summary>
            /// The value "P" marks a self-boarding ticket, which needs a schedule pick and starts
            /// the boarding flow at state "4".
            /// </summary>
            public string SelfBoarding { get; set; } = "";
            /// <summary>
            /// Numeric status set from tktStatus in OnNavigatedTo, and set to 2 after a successful
            /// share.
            /// </summary>
            private int _Type = 0;
            public int Type
            {
                get { return _Type; }
                set { SetProperty(ref _Type, value); }
            }
            /// <summary>
            /// Starts as an empty FormattedString through its conversion from a string; later holds
            /// the boarding hint or the timer's countdown.
            /// </summary>
            private FormattedString _BorderTimeNote = "";
            [JsonIgnore]
            public FormattedString BorderTimeNote
            {
                get { return _BorderTimeNote; }
                set { SetProperty(ref _BorderTimeNote, value); }
            }
            public bool IsChange { get; set; } = false;
            private bool _TicketChangeExpand = false;
            public bool TicketChangeExpand
            {
                get { return _TicketChangeExpand; }
                set { SetProperty(ref _TicketChangeExpand, value); }
            }
        }
    }
}
