/*
 * View model for the "我的票券" ticket list page. When the page is navigated to as New or Back, it
 * calls Request0501, sorts the returned records by schTime and projects each one into a bindable
 * Page_6_1_2_MyTicketData item. It then publishes the whole list through TicketData and sets
 * IsDataEmpty. TicketCheckCommand rechecks payment for one blocked item through Request0312, may
 * reload the list with the same projection, and then runs a 10-second cooldown shown on that
 * item's button text. The same record-to-item projection appears three times, so a display change
 * must be made in all three places to keep the page consistent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using PRISALIN.Support;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;
using TorlaZa.Views;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Page view model built on Page_Base_ViewModel. All command handlers are created in the
    /// constructor, and all list loading goes through ApiCentre.Instance.Request0501.
    /// </summary>
    public class Page_6_1_2_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// Backing field for IsDataEmpty. It starts false, so an empty state is shown only after a
        /// load succeeds and returns no records.
        /// </summary>
        bool _IsDataEmpty = false;

        public ICommand TicketCommand { get; set; }

        public ICommand SplitCommand { get; set; }

        public ICommand HistoryCommand { get; set; }

        public ICommand CartCommand { get; set; }

        public ICommand TicketCheckCommand { get; set; }

        /// <summary>
        /// Items bound to the ticket list. It is a plain List, so in-place edits raise no
        /// collection notifications; each load or clear assigns a new list so that SetProperty
        /// raises the change.
        /// </summary>
        public List<Page_6_1_2_MyTicketData> TicketData
        {
            get => _TicketData;
            set => SetProperty(ref _TicketData, value);
        }
        List<Page_6_1_2_MyTicketData> _TicketData = new List<Page_6_1_2_MyTicketData>();

        /// <summary>
        /// True only after a successful Request0501 load produced zero items; failed loads leave it
        /// unchanged.
        /// </summary>
        public bool IsDataEmpty
        {
            get => _IsDataEmpty;
            set => SetProperty(ref _IsDataEmpty, value);
        }

        /// <summary>
        /// Sets the title and stores the Prism services. On iOS it also passes three page names to
        /// ClearPageFromNavigationStack, then wires every command.
        /// </summary>
        public Page_6_1_2_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base()
        {
            Title = "我的票券";
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            if (Device.RuntimePlatform == Device.iOS)
            {
                ClearPageFromNavigationStack("Page_6_1_3");
                ClearPageFromNavigationStack("Page_6_2_1");
                ClearPageFromNavigationStack("Page_2_5_1");
            }

            AppearingCommand = new DelegateCommand<object>(async (p) =>
             {
             });

            // Assigns an empty list before GoBackAsync so that this view model holds no items
            // while leaving. Any exception is swallowed.
            BackCommand = new DelegateCommand<object>(async (p) =>
            {
                try
                {
                    TicketData = new List<Page_6_1_2_MyTicketData>();
                    await NavigationService.GoBackAsync();
                }
                catch (Exception)
                {
                }
            });

            CartCommand = new DelegateCommand<object>(async (p) =>
            {
                try
                {
                    // Passes "Page_3_2_2" to ClearPageFromNavigationStack before navigating to
                    // that same page.
                    ClearPageFromNavigationStack("Page_3_2_2");
                    await NavigationService.NavigateAsync("Page_3_2_2");
                }
                catch (Exception)
                {
                }
            });

            TicketCommand = new DelegateCommand<object>(async (p) =>
            {
                try
                {
                    // Opens the detail page only for items whose BlockText is empty and whose
                    // DataObject is an ITB_O_0501R_Data. Failed records ("D") and unpaid ones
                    // ("C") get a BlockText in the projection, so they never open. The item itself
                    // is passed under the key "TicketData".
                    if (p is Page_6_1_2_MyTicketData data && string.IsNullOrEmpty(data.BlockText) && data.DataObject is ITB_O_0501R_Data)
                    {
                        var naviPara = new NavigationParameters();
                        naviPara.Add("TicketData", data);
                        await NavigationService.NavigateAsync("Page_6_1_3", naviPara);
                    }
                    else IssueLogWriteLine("TicketCommand CheckFail:" + p.GetType().Name);
                }
                catch (Exception ee)
                {
                    // Exceptions are logged through ExcLogWriteLine rather than shown to the user.
                    ExcLogWriteLine(ee);
                }
            });

            TicketCheckCommand = new DelegateCommand<object>(async (p) =>
            {
                try
                {
                    // The button label doubles as a state flag: work starts only when it equals
                    // exactly "確認付款狀態". While the query runs it reads "查詢訂單狀態中...", and during the
                    // cooldown it shows a countdown, so taps in those states are ignored until the
                    // label is reset.
                    if (p is Page_6_1_2_MyTicketData ticketData && ticketData.DataObject is ITB_O_0501R_Data tData && ticketData.BlockButtonText == "確認付款狀態")
                    {
                        ticketData.BlockButtonText = "查詢訂單狀態中...";
                        // Queries the order by the record's saleRecNo. Any popupMsg in the reply
                        // is shown in an alert before the result is examined.
                        var pRe = await ApiCentre.Instance.Request0312(new ITB_O_0312() { saleRecNo = tData.saleRecNo });
                        if (pRe.popupMsg.IsAny()) await PageDialogService.DisplayAlertAsync("", pRe.popupMsg, "確認");
                        // Result "0" means the query succeeded. BlockText is then cleared if
                        // isPay, or set to "付款尚未成功" if not. Clearing it lets TicketCommand open
                        // the item.
                        if (pRe.result == "0")
                        {
                            ticketData.BlockText = pRe.isPay ? "" : "付款尚未成功";
                            // The list is reloaded only when payment succeeded or the order status
                            // is "D". This way the refreshed items pick up the server's new
                            // saleRecStatus and tktStatus values. An unpaid order keeps its
                            // current items.
                            if (pRe.isPay || pRe.status == "D") await Task.Run(async () =>
                              {
                                  try
                                  {
                                      ShowLoading();
                                      var re = await ApiCentre.Instance.Request0501();
                                      HideLoading();
                                      if (re.result == "0")
                                      {
                                          // Same projection as in OnNavigatedTo: records are
                                          // sorted by schTime and each becomes one display item.
                                          // This run has no else branch, so a failed reload here
                                          // leaves the previous list in place without a message.
                                          TicketData = re.list.OrderBy(o => o.schTime).Select(s =>
                                          {
                                              var output = new Page_6_1_2_MyTicketData
                                              {
                                                  DataObject = s,
                                                  BG_bottom_Source = s.tktDtlList.Count == 1 ? "bg_ticket_bottom_single" : "bg_ticket_bottom_mutli",
                                                  StartEndPoint = s.begAreaName + "/" + s.begStnName + " → " + s.endAreaName + "/" + s.endStnName,
                                                  BegStation = s.begStnName,
                                                  EndStation = s.endStnName,
                                                  BegArea = s.begAreaName,
                                                  EndArea = s.endAreaName,
                                                  BegAreaStation = s.begAreaName + "/" + s.begStnName,
                                                  EndAreaStation = s.endAreaName + "/" + s.endStnName,
                                                  CompID = s.compId,
                                                  BusName = s.compName,
                                                  BusIcon = s.compLogo,
                                                  TicketSN = s.saleRecNo,
                                                  StartPointInfo = s.isDay ? (FormattedString)"" : new FormattedString()
                                                  {
                                                      Spans = { new Span(){ Text = s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"),
                                                              FontSize =BasicFont * 27,TextColor=Color.Black,FontAttributes=FontAttributes.Bold},
                                                            new Span(){ Text="出發\u3000\u3000" ,
                                                              FontSize =BasicFont * 14,TextColor=Color.Black,FontAttributes=FontAttributes.Bold} }
                                                  },
                                                  StartDate = s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("yyyy/MM/dd"),
                                                  StartTime = s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"),
                                                  BegStnNote = s.begStnNote,
                                                  SeatsInfo = s.seatNo,
                                                  FilterUSB = s.usb,
                                                  FilterWC = s.wc,
                                                  FilterWIFI = s.wifi,
                                                  StartEndPointFontSize = (s.begAreaName + "/" + s.begStnName + " → " + s.endAreaName + "/" + s.endStnName).Length > 13 ? 車票起訖文字大小 * 13 / (s.begAreaName + "/" + s.begStnName + " → " + s.endAreaName + "/" + s.endStnName).Length : 車票起訖文字大小,
                                                  Subtotal = new FormattedString()
                                                  {
                                                      Spans = { new Span(){ Text = s.tktDtlList.Sum(sl=>sl.TktPrice.GetInt()) + "元 ",
                                                              FontSize =BasicFont * 18,TextColor=Color.Black},
                                                            new Span(){ Text="("+ string.Join("、",s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g).Select(ss=>$"{ss.Key}x{ss.Count()}"))+")",
                                                              FontSize = string.Join("、",s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g).Select(ss=>$"{ss.Key}x{ss.Count()}")).Length<14 ? BasicFont * 14 : (BasicFont * 14 * 14) / ( string.Join("、",s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g).Select(ss=>$"{ss.Key}x{ss.Count()}"))).Length
                                                                ,TextColor=Color.Black} }
                                                  },
                                                  TicketCount = s.tktDtlList.Count,
                                                  BlockText = s.saleRecStatus == "D" ? "購票失敗" + Environment.NewLine + "請重新購票" : s.tktDtlList.Any(a => a.tktStatus == "C") || s.saleRecStatus == "C" ? "付款尚未成功" : "",
                                                  BlockButtonText = s.tktDtlList.Any(a => a.tktStatus == "C") || s.saleRecStatus == "C" ? "確認付款狀態" : "",
                                                  isDay = s.isDay,
                                                  StationMiddleImage = s.isDay ? "icon_ticket_day" : "icon_btn_to"
                                              };
                                              return output;
                                          }
                                            ).ToList();
                                          // Recomputed from the newly assigned list, so an empty
                                          // reply switches the page to its empty state.
                                          IsDataEmpty = !TicketData.Any();
                                      }
                                  }
                                  catch (Exception)
                                  {
                                  }
                              });
                        }
                        else
                        {
                            // This branch runs when the 0312 query did not return "0". The list is
                            // reloaded anyway, and afterwards the 0312 response is passed to
                            // ToastMessage.
                            await Task.Run(async () =>
                              {
                                  ShowLoading();
                                  var re = await ApiCentre.Instance.Request0501();
                                  HideLoading();
                                  if (re.result == "0")
                                  {
                                      // Same projection as in OnNavigatedTo. Keep the three copies
                                      // identical.
                                      TicketData = re.list.OrderBy(o => o.schTime).Select(s =>
                                      {
                                          var output = new Page_6_1_2_MyTicketData
                                          {
                                              DataObject = s,
                                              BG_bottom_Source = s.tktDtlList.Count == 1 ? "bg_ticket_bottom_single" : "bg_ticket_bottom_mutli",
                                              StartEndPoint = s.begAreaName + "/" + s.begStnName + " → " + s.endAreaName + "/" + s.endStnName,
                                              BegStation = s.begStnName,
                                              EndStation = s.endStnName,
                                              BegArea = s.begAreaName,
                                              EndArea = s.endAreaName,
                                              BegAreaStation = s.begAreaName + "/" + s.begStnName,
                                              EndAreaStation = s.endAreaName + "/" + s.endStnName,
                                              CompID = s.compId,
                                              BusName = s.compName,
                                              BusIcon = s.compLogo,
                                              TicketSN = s.saleRecNo,
                                              StartPointInfo = s.isDay ? (FormattedString)"" : new FormattedString()
                                              {
                                                  Spans = { new Span(){ Text = s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"),
                                                              FontSize =BasicFont * 27,TextColor=Color.Black,FontAttributes=FontAttributes.Bold},
                                                            new Span(){ Text="出發\u3000\u3000" ,
                                                              FontSize =BasicFont * 14,TextColor=Color.Black,FontAttributes=FontAttributes.Bold} }
                                              },
                                              StartDate = s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("yyyy/MM/dd"),
                                              StartTime = s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"),
                                              BegStnNote = s.begStnNote,
                                              SeatsInfo = s.seatNo,
                                              FilterUSB = s.usb,
                                              FilterWC = s.wc,
                                              FilterWIFI = s.wifi,
                                              StartEndPointFontSize = (s.begAreaName + "/" + s.begStnName + " → " + s.endAreaName + "/" + s.endStnName).Length > 13 ? 車票起訖文字大小 * 13 / (s.begAreaName + "/" + s.begStnName + " → " + s.endAreaName + "/" + s.endStnName).Length : 車票起訖文字大小,
                                              Subtotal = new FormattedString()
                                              {
                                                  Spans = { new Span(){ Text = s.tktDtlList.Sum(sl=>sl.TktPrice.GetInt()) + "元 ",
                                                              FontSize =BasicFont * 18,TextColor=Color.Black},
                                                            new Span(){ Text="("+ string.Join("、",s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g).Select(ss=>$"{ss.Key}x{ss.Count()}"))+")",
                                                              FontSize = string.Join("、",s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g).Select(ss=>$"{ss.Key}x{ss.Count()}")).Length<14 ? BasicFont * 14 : (BasicFont * 14 * 14) / ( string.Join("、",s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g).Select(ss=>$"{ss.Key}x{ss.Count()}"))).Length
                                                                ,TextColor=Color.Black} }
                                              },
                                              TicketCount = s.tktDtlList.Count,
                                              BlockText = s.saleRecStatus == "D" ? "購票失敗" + Environment.NewLine + "請重新購票" : s.tktDtlList.Any(a => a.tktStatus == "C") || s.saleRecStatus == "C" ? "付款尚未成功" : "",
                                              BlockButtonText = s.tktDtlList.Any(a => a.tktStatus == "C") || s.saleRecStatus == "C" ? "確認付款狀態" : "",
                                              isDay = s.isDay,
                                              StationMiddleImage = s.isDay ? "icon_ticket_day" : "icon_btn_to"
                                          };
                                          return output;
                                      }
                                        ).ToList();
                                      // Only updated when the reload succeeds.
                                      IsDataEmpty = !TicketData.Any();
                                  }
                                  else
                                  {
                                      // On a failed reload, the response goes to ToastMessage. If
                                      // its message contains "token", a dialog offers to log in
                                      // again.
                                      DataCentre.Instance.ToastMessage(re);
                                      if (re.message.Contains("token"))
                                      {
                                          if (await PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消"))
                                          {
                                              // The leading slash gives an absolute Prism
                                              // navigation URI, which replaces the whole
                                              // navigation stack with NavigationPage and
                                              // Page_0_1_1.
                                              await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                                          }
                                      }
                                  }
                              });
                            // Runs after the awaited reload task finishes, so the 0312 toast
                            // appears after any reload toast or dialog.
                            DataCentre.Instance.ToastMessage(pRe);
                        }

                        // A cooldown follows only when the item is still blocked. When payment
                        // succeeded, BlockText is empty and this block is skipped.
                        if (!string.IsNullOrEmpty(ticketData.BlockText))
                        {
                            // For 10 seconds the label is updated every 250 ms with the whole
                            // seconds left. TimeSpan.Seconds truncates, so about 9.99 s left shows
                            // 9, and the last updates show 0.
                            var endTime = DateTime.Now.AddSeconds(10);
                            while (DateTime.Now < endTime)
                            {
                                ticketData.BlockButtonText = $"請等候{(endTime - DateTime.Now).Seconds}秒再次確認";
                                await Task.Delay(250);
                            }
                            // Restoring the exact trigger text re-enables the check, because the
                            // guard compares against this literal.
                            ticketData.BlockButtonText = $"確認付款狀態";
                        }
                    }
                }
                catch (Exception)
                {
                }
            });

            // NavigateAsync is not awaited here, so the command returns at once, and the catch
            // sees only exceptions thrown before the task is returned.
            SplitCommand = new DelegateCommand<object>((p) =>
            {
                try
                {
                    NavigationService.NavigateAsync("Page_6_5_1");
                }
                catch (Exception)
                {
                }
            });

            // Same pattern as SplitCommand: navigation to Page_6_4_2 is started without being
            // awaited.
            HistoryCommand = new DelegateCommand<object>((p) =>
            {
                try
                {
                    NavigationService.NavigateAsync("Page_6_4_2");
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// The list is loaded only for New and Back navigation, so a return to this page always
        /// refetches. Because the method is async void, every exception must be caught here, and
        /// the outer catch swallows them all.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // The base handler runs first, before any loading.
            base.OnNavigatedTo(parameters);
            try
            {
                // GetNavigationMode is read from the Prism parameters. Other modes skip the fetch
                // and keep the current list.
                if (parameters.GetNavigationMode() == NavigationMode.New || parameters.GetNavigationMode() == NavigationMode.Back)
                {
                    // The loading indicator surrounds only the network call. If Request0501
                    // throws, HideLoading is skipped and the exception goes to the outer catch.
                    ShowLoading();
                    var resp = await ApiCentre.Instance.Request0501();
                    HideLoading();
                    if (resp.result == "0")
                    {
                        // Records are ordered by schTime, and each field of the item is filled
                        // from the record. BG_bottom_Source uses the single image when exactly one
                        // ticket detail exists. StartEndPoint is "area/station → area/station".
                        // StartPointInfo is empty for isDay records; otherwise it holds the
                        // departure time in bold at BasicFont*27 plus "出發" at BasicFont*14. Date
                        // and time are read with the "yyyy/MM/dd HH:mm" pattern and re-formatted.
                        // The route font shrinks once the route text exceeds 13 characters: 26
                        // characters gives 車票起訖文字大小*13/26, which is half size.
                        TicketData = resp.list.OrderBy(o => o.schTime).Select(s =>
                        {
                            // Subtotal is the sum of the TktPrice values followed by "元 ", then
                            // the ticket kinds grouped with counts. For example, kinds A, A, B
                            // give "(Ax2、Bx1)". That second span keeps BasicFont*14 below 14
                            // characters and otherwise scales by 14/length, so 28 characters gives
                            // BasicFont*7. BlockText is the two-line failure text for
                            // saleRecStatus "D". It becomes "付款尚未成功" when any detail or the record
                            // itself has status "C", and is empty otherwise. BlockButtonText is
                            // set only in the "C" case, so "D" records show text but no check
                            // button.
                            var output = new Page_6_1_2_MyTicketData
                            {
                                DataObject = s,
                                BG_bottom_Source = s.tktDtlList.Count == 1 ? "bg_ticket_bottom_single" : "bg_ticket_bottom_mutli",
                                StartEndPoint = s.begAreaName + "/" + s.begStnName + " → " + s.endAreaName + "/" + s.endStnName,
                                BegStation = s.begStnName,
                                EndStation = s.endStnName,
                                BegArea = s.begAreaName,
                                EndArea = s.endAreaName,
                                BegAreaStation = s.begAreaName + "/" + s.begStnName,
                                EndAreaStation = s.endAreaName + "/" + s.endStnName,
                                CompID = s.compId,
                                BusName = s.compName,
                                BusIcon = s.compLogo,
                                TicketSN = s.saleRecNo,
                                StartPointInfo = s.isDay ? (FormattedString)"" : new FormattedString()
                                {
                                    Spans = { new Span(){ Text = s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"),
                                                              FontSize =BasicFont * 27,TextColor=Color.Black,FontAttributes=FontAttributes.Bold},
                                                            new Span(){ Text="出發\u3000\u3000" ,
                                                              FontSize =BasicFont * 14,TextColor=Color.Black,FontAttributes=FontAttributes.Bold} }
                                },
                                StartDate = s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("yyyy/MM/dd"),
                                StartTime = s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"),
                                BegStnNote = s.begStnNote,
                                SeatsInfo = s.seatNo,
                                FilterUSB = s.usb,
                                FilterWC = s.wc,
                                FilterWIFI = s.wifi,
                                StartEndPointFontSize = (s.begAreaName + "/" + s.begStnName + " → " + s.endAreaName + "/" + s.endStnName).Length > 13 ? 車票起訖文字大小 * 13 / (s.begAreaName + "/" + s.begStnName + " → " + s.endAreaName + "/" + s.endStnName).Length : 車票起訖文字大小,
                                Subtotal = new FormattedString()
                                {
                                    Spans = { new Span(){ Text = s.tktDtlList.Sum(sl=>sl.TktPrice.GetInt()) + "元 ",
                                                              FontSize =BasicFont * 18,TextColor=Color.Black},
                                                            new Span(){ Text="("+ string.Join("、",s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g).Select(ss=>$"{ss.Key}x{ss.Count()}"))+")",
                                                              FontSize = string.Join("、",s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g).Select(ss=>$"{ss.Key}x{ss.Count()}")).Length<14 ? BasicFont * 14 : (BasicFont * 14 * 14) / ( string.Join("、",s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g).Select(ss=>$"{ss.Key}x{ss.Count()}"))).Length
                                                                ,TextColor=Color.Black} }
                                },
                                TicketCount = s.tktDtlList.Count,
                                BlockText = s.saleRecStatus == "D" ? "購票失敗" + Environment.NewLine + "請重新購票" : s.tktDtlList.Any(a => a.tktStatus == "C") || s.saleRecStatus == "C" ? "付款尚未成功" : "",
                                BlockButtonText = s.tktDtlList.Any(a => a.tktStatus == "C") || s.saleRecStatus == "C" ? "確認付款狀態" : "",
                                isDay = s.isDay,
                                StationMiddleImage = s.isDay ? "icon_ticket_day" : "icon_btn_to"
                            };
                            // The built item is returned to Select. ToList fixes the list before
                            // it is assigned, so the binding sees one complete replacement.
                            return output;
                        }
                            ).ToList();
                        // Derived from the new list, so a successful reply with no records shows
                        // the empty state.
                        IsDataEmpty = !TicketData.Any();
                    }
                    else
                    {
                        // Failed loads keep the previous list. A message containing "token" offers
                        // re-login through an absolute navigation that resets the stack.
                        DataCentre.Instance.ToastMessage(resp);
                        if (resp.message.Contains("token"))
                        {
                            if (await PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消"))
                            {
                                await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                            }
                        }
                    }
                }
                // Reads "PickTicketData" with an as cast, so a value of another type yields null
                // instead of throwing.
                if (parameters.ContainsKey("PickTicketData"))
                {
                    var ob = parameters["PickTicketData"] as ObservableCollection<Page_2_1_3_ViewModel.Page_2_1_3_ViewData>;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Bindable display model for one ticket card. Most properties raise change notifications
        /// through SetProperty, and the defaults apply until the projection overwrites them.
        /// </summary>
        public class Page_6_1_2_MyTicketData : BaseBindableClass
        {
            /// <summary>
            /// The top background image name has no other assignment in this view model, so the
            /// default applies.
            /// </summary>
            public string BG_top_Source { get => _BG_top_Source; set => SetProperty(ref _BG_top_Source, value); }
            string _BG_top_Source = "bg_ticket_top";

            public string BG_bottom_Source { get => _BG_bottom_Source; set => SetProperty(ref _BG_bottom_Source, value); }
            string _BG_bottom_Source = "bg_ticket_bottom_mutli";

            /// <summary>
            /// The default disabled background image is likewise not assigned in this view model.
            /// </summary>
            public string BG_disable_Source { get => _BG_disable_Source; set => SetProperty(ref _BG_disable_Source, value); }
            string _BG_disable_Source = "bg_ticket_bottom_disable_single";

            /// <summary>
            /// BegStnId and EndStnId are not filled by the projection in this view model, so they
            /// stay as empty strings.
            /// </summary>
            public string BegStnId { get => _BegStnId; set => SetProperty(ref _BegStnId, value); }
            string _BegStnId = "";
            public string EndStnId { get => _EndStnId; set => SetProperty(ref _EndStnId, value); }
            string _EndStnId = "";


            public string BegStation { get => _BegStation; set => SetProperty(ref _BegStation, value); }
            string _BegStation = "";
            public string BegArea { get => _BegArea; set => SetProperty(ref _BegArea, value); }
            string _BegArea = "";
            public string BegAreaStation { get => _BegAreaStation; set => SetProperty(ref _BegAreaStation, value); }
            string _BegAreaStation = "";
            public string EndStation { get => _EndStation; set => SetProperty(ref _EndStation, value); }
            string _EndStation = "";
            public string EndArea { get => _EndArea; set => SetProperty(ref _EndArea, value); }
            string _EndArea = "";
            public string EndAreaStation { get => _EndAreaStation; set => SetProperty(ref _EndAreaStation, value); }
            string _EndAreaStation = "";
            /// <summary>
            /// Holds the raw record and raises no notification. TicketCommand and
            /// TicketCheckCommand require it to be an ITB_O_0501R_Data, and the check reads
            /// saleRecNo from it.
            /// </summary>
            public object DataObject { get; set; }
            public string BusName { get => _BusName; set => SetProperty(ref _BusName, value); }
            string _BusName = "";
            public string BusIcon { get => _BusIcon; set => SetProperty(ref _BusIcon, value); }
            /// <summary>
            /// This default icon name shows until the projection assigns compLogo.
            /// </summary>
            string _BusIcon = "icon_bottomnavi_companies_on";
            public string CompID { get => _CompID; set => SetProperty(ref _CompID, value); }
            string _CompID = "";

            public string StartEndPoint { get => _StartEndPoint; set => SetProperty(ref _StartEndPoint, value); }
            string _StartEndPoint = "";

            public double StartEndPointFontSize { get => _StartEndPointFontSize; set => SetProperty(ref _StartEndPointFontSize, value); }
            /// <summary>
            /// The default of 22 is replaced by the projection with 車票起訖文字大小, or a scaled-down
            /// value for long routes.
            /// </summary>
            double _StartEndPointFontSize = 22;

            /// <summary>
            /// FormattedString values are excluded from Newtonsoft serialization through
            /// JsonIgnore. The same applies to the other marked members.
            /// </summary>
            [JsonIgnore]
            public FormattedString StartPointInfo { get => _StartPointInfo; set => SetProperty(ref _StartPointInfo, value); }
            FormattedString _StartPointInfo = "";

            public string StartDate { get => _StartDate; set => SetProperty(ref _StartDate, value); }
            string _StartDate = "";
            public string StartTime { get => _StartTime; set => SetProperty(ref _StartTime, value); }
            string _StartTime = "";

            /// <summary>
            /// Set to "icon_ticket_day" for isDay records and "icon_btn_to" otherwise. It is null
            /// until assigned.
            /// </summary>
            [JsonIgnore]
            public string StationMiddleImage { get => _StationMiddleImage; set => SetProperty(ref _StationMiddleImage, value); }
            string _StationMiddleImage;

            /// <summary>
            /// The three amenity flags default to true and are copied from the record's wifi, usb
            /// and wc values.
            /// </summary>
            public bool FilterWIFI { get => _FilterWIFI; set => SetProperty(ref _FilterWIFI, value); }
            bool _FilterWIFI = true;
            public bool FilterUSB { get => _FilterUSB; set => SetProperty(ref _FilterUSB, value); }
            bool _FilterUSB = true;
            public bool FilterWC { get => _FilterWC; set => SetProperty(ref _FilterWC, value); }
            bool _FilterWC = true;
            public string TicketSN { get => _TicketSN; set => SetProperty(ref _TicketSN, value); }
            string _TicketSN = "";
            /// <summary>
            /// tktNo and tktStatus are not filled by the projection in this view model.
            /// </summary>
            public string tktNo { get => _tktNo; set => SetProperty(ref _tktNo, value); }
            string _tktNo = "";
            public string tktStatus { get => _tktStatus; set => SetProperty(ref _tktStatus, value); }
            string _tktStatus = "";
            /// <summary>
            /// Each setter of SeatsInfo and BegStnNote rebuilds SeatInfoView, so the result does
            /// not depend on the order they are set. For example, seats "A1" with note "N" gives
            /// "A1 (N)", and an empty or null note gives just "A1".
            /// </summary>
            public string SeatsInfo { get => _SeatsInfo; set { SetProperty(ref _SeatsInfo, value); SeatInfoView = SeatsInfo + (string.IsNullOrEmpty(BegStnNote) ? "" : " (" + BegStnNote + ")"); } }
            string _SeatsInfo = "";
            /// <summary>
            /// The backing field name differs in case from the property, and both setters read
            /// BegStnNote through its getter.
            /// </summary>
            public string BegStnNote { get => _begStnNote; set { SetProperty(ref _begStnNote, value); SeatInfoView = SeatsInfo + (string.IsNullOrEmpty(BegStnNote) ? "" : " (" + BegStnNote + ")"); } }
            string _begStnNote = "";

            /// <summary>
            /// A combined display string kept in sync by the SeatsInfo and BegStnNote setters.
            /// Writing it directly is overwritten by the next change to either source.
            /// </summary>
            [JsonIgnore]
            public string SeatInfoView { get => _SeatInfoView; set => SetProperty(ref _SeatInfoView, value); }
            string _SeatInfoView = "";

            [JsonIgnore]
            public FormattedString Subtotal { get => _Subtotal; set => SetProperty(ref _Subtotal, value); }
            FormattedString _Subtotal = "";

            /// <summary>
            /// Set to the number of ticket detail rows in the record.
            /// </summary>
            public int TicketCount { get => _TicketCount; set => SetProperty(ref _TicketCount, value); }
            int _TicketCount;

            /// <summary>
            /// A non-empty value blocks opening the detail page and triggers the cooldown after a
            /// payment check.
            /// </summary>
            public string BlockText { get => _BlockText; set => SetProperty(ref _BlockText, value); }
            string _BlockText = "";
            /// <summary>
            /// The check button's label and also its state. Only the exact text "確認付款狀態" lets
            /// TicketCheckCommand run.
            /// </summary>
            public string BlockButtonText { get => _BlockButtonText; set => SetProperty(ref _BlockButtonText, value); }
            string _BlockButtonText = "";

            /// <summary>
            /// A plain auto-property with no change notification, set once by the projection. It is
            /// excluded from serialization.
            /// </summary>
            [JsonIgnore]
            public bool isDay { get; set; }

            /// <summary>
            /// The Qrcode value starts empty and is not assigned anywhere in this view model.
            /// </summary>
            public string Qrcode { get => _Qrcode; set => SetProperty(ref _Qrcode, value); }
            string _Qrcode = "";
        }
    }
}
