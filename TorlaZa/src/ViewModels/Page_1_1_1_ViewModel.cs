/*
 * Runs the home screen. The constructor moves the push-notification routing to this instance,
 * through a toast action and a MessagingCenter subscription held in static fields. It also starts
 * a 5-second banner rotation timer and creates every command the page binds to. OnNavigatedTo
 * calls RefreshView on a new navigation, which fetches ads, banners, favourites, tickets and
 * activity categories in parallel and sets the bound properties; a back navigation reloads only
 * the tickets. The notification handlers, BannerCommand and the ad commands route by string type
 * and deep-link codes, mostly to absolute paths under "/NavigationPage/Page_1_1_1". The ticket
 * list is built from Request0501 records by one mapping repeated in four places.
 */
using Acr.UserDialogs;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TorlaZa.Models;
using TorlaZa.Views;
using TorlaZa.ViewModels;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// View model for the home page. It loads banners, ads, activities, favourites and tickets,
    /// rotates the banner, and routes notification and ad taps.
    /// </summary>
    public class Page_1_1_1_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// The "spaceSizeMicro" resource must hold a double. The unboxing cast throws during
        /// construction otherwise.
        /// </summary>
        double _favoritePadding = (double)Application.Current.Resources["spaceSizeMicro"];

        /// <summary>
        /// Index of the banner on screen. The rotation timer moves it through 0 to BannerList.Count
        /// - 1 and wraps it to 0. RefreshView replaces BannerList without resetting this index.
        /// </summary>
        int _BannerPosition;
        /// <summary>
        /// Starts empty so bindings have a collection before any data arrives. Only the logged-in
        /// branch of RefreshView replaces it.
        /// </summary>
        ObservableCollection<FavoriteObject> _favoriteTabs = new ObservableCollection<FavoriteObject>();
        /// <summary>
        /// Refilled from Request0201's categoryList on each RefreshView.
        /// </summary>
        ObservableCollection<ITB_O_0201R_CategoryDetail> _activityBanners = new ObservableCollection<ITB_O_0201R_CategoryDetail>();
        int _activityPosition;
        ObservableCollection<OfferObject> _offerTabs = new ObservableCollection<OfferObject>();
        int _weekendTravelPosition;
        ObservableCollection<FansObject> _fansList = new ObservableCollection<FansObject>();
        /// <summary>
        /// The rotation timer reads this list's count on every tick, so an empty list pauses
        /// rotation.
        /// </summary>
        ObservableCollection<TabObject> _BannerList = new ObservableCollection<TabObject>();
        /// <summary>
        /// Filled by the Request0409 call with type "2". BannerList comes from the type "1" call.
        /// </summary>
        ObservableCollection<TabObject> _ProductBannerList = new ObservableCollection<TabObject>();
        /// <summary>
        /// Starts as an empty list. It is replaced as a whole by each Request0501 reload: in
        /// RefreshView, on back navigation in OnNavigatedTo, and in TicketCheckCommand.
        /// </summary>
        List<Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData> _TicketData = new List<Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData>();

        /// <summary>
        /// Both ads start hidden with empty image strings, so nothing shows until RefreshView has a
        /// Request0410 result.
        /// </summary>
        bool _AD_FullPageVisible = false;
        string _AD_FullPage = "";
        bool _AD_WidthPageVisible = false;
        string _AD_WidthPage = "";
        /// <summary>
        /// Static, so every instance shares it. It holds the view model currently subscribed to
        /// "AndroidNotifyAction", which lets the next constructor unsubscribe that instance before
        /// subscribing itself.
        /// </summary>
        static object _notifyActionSubscriber;
        /// <summary>
        /// Static for the same reason. It holds the handler last attached to
        /// DataCentre.Instance.Device.Notification, and that handler captures the instance that
        /// created it. The next constructor uses it to detach that handler.
        /// </summary>
        static EventHandler<FCMCloudMessage> _notification;
        /// <summary>
        /// Everything is wired here: the two static notification handlers move to this instance,
        /// the rotation timer starts, and every command is created. Nothing is fetched in the
        /// constructor; data loads later through OnNavigatedTo and RefreshView.
        /// </summary>
        public Page_1_1_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            // These base-class properties are set before any handler is built, because the lambdas
            // below read them when they run.
            NavigationService = navigationService;
            PageDialogService = pageDialogService;

            Title = "臺北轉運站";

            // Shows an incoming notification as a 5 s toast at the bottom, on the main thread, and
            // only if its body is non-empty. The toast's "看更多" action routes by the message type.
            // Only the newest home page shows it: each navigation home makes another view model.
            DataCentre.Instance.Device.Notification -= _notification;
            // The handler is stored in the static field in the same statement that attaches it. So
            // when the next instance is constructed, the -= above removes exactly this handler.
            DataCentre.Instance.Device.Notification += _notification = (s, e) =>
            {
                // A notification with a null or empty body gets no toast, so this handler does not
                // route it at all.
                if (!string.IsNullOrEmpty(e.body))
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // BeginInvokeOnMainThread queues the toast on the UI thread, whichever
                        // thread raised the event. The routing below runs only if the user taps
                        // the toast's action while it is on screen.
                        UserDialogs.Instance.Toast(new ToastConfig(e.body)
                                                       .SetBackgroundColor(System.Drawing.Color.FromArgb(63, 149, 240))
                                                       .SetMessageTextColor(System.Drawing.Color.FromArgb(255, 255, 255))
                                                       .SetDuration(TimeSpan.FromSeconds(5))
                                                       .SetPosition(ToastPosition.Bottom)
                                                       .SetAction(x =>
                                                       {
                                                           // The action text and its colour are set inside
                                                           // SetAction. The async action captures e, so a tap
                                                           // routes the message that produced this toast.
                                                           x.SetText("看更多")
                                                            .SetTextColor(System.Drawing.Color.FromArgb(255, 255, 255))
                                                            .SetAction( async () =>
                                                            {
                                                                // e.type is compared as a string, and a type with no
                                                                // case here does nothing. Paths beginning with "/"
                                                                // rebuild the navigation stack from NavigationPage,
                                                                // so the target page sits above a fresh home page
                                                                // and Back returns home.
                                                                switch (e.type)
                                                                {
                                                                    case "1":
                                                                        // Navigating to this absolute path builds a fresh
                                                                        // Page_1_1_1. Its view model's constructor then
                                                                        // takes over both static handlers from this one.
                                                                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1");
                                                                        break;
                                                                    case "2":
                                                                        // For type "2", an empty or null link does nothing.
                                                                        if (!string.IsNullOrEmpty(e.link))
                                                                        {
                                                                            // A link starting with "http" opens as a web page.
                                                                            // Any other link is treated as an activity category
                                                                            // id.
                                                                            if (e.link.StartsWith("http"))
                                                                            {
                                                                                // On iOS, a link containing "http:/" goes to the
                                                                                // system browser. "https:/" does not contain that
                                                                                // text, so https links open in Page_WebView like
                                                                                // every link on other platforms.
                                                                                if (Device.RuntimePlatform == Device.iOS && e.link.Contains("http:/"))
                                                                                    Device.OpenUri(new Uri(e.link));
                                                                                else
                                                                                {
                                                                                    // Page_WebView is pushed with a relative name, so it
                                                                                    // lands on top of the current page and gets the link
                                                                                    // as "Source".
                                                                                    var np = new NavigationParameters();
                                                                                    np.Add("Source", e.link);
                                                                                    await NavigationService.NavigateAsync(nameof(Page_WebView), np);
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                var param = new NavigationParameters();
                                                                                param.Add("category_id", e.link);
                                                                                // An absolute path resets the stack to the home page
                                                                                // and pushes the activity page on top.
                                                                                await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_1_3_1", param);
                                                                            }
                                                                        }
                                                                        break;
                                                                    case "3":
                                                                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_1_1");
                                                                        break;
                                                                    case "4":
                                                                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_3_1_1");
                                                                        break;
                                                                    case "5":
                                                                        // This path pushes Page_5_1_1 and then Page_5_2_1
                                                                        // above home, so Back from Page_5_2_1 goes first to
                                                                        // Page_5_1_1.
                                                                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1/Page_5_2_1");
                                                                        break;
                                                                    case "7":
                                                                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1");
                                                                        break;
                                                                    case "8":
                                                                        // Type "8" is for members only. A guest sees the
                                                                        // alert and is then sent to the login page, which
                                                                        // resets the stack.
                                                                        if (IsLogin)
                                                                            await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1/Page_7_1_1");
                                                                        else
                                                                        {
                                                                            // The alert is awaited, so the user is sent to login
                                                                            // only after closing it.
                                                                            await PageDialogService.DisplayAlertAsync("", "此功能為會員專屬服務，請登入會員", "確認");
                                                                            // This absolute path replaces the home page as well,
                                                                            // so the login page becomes the root of the stack.
                                                                            await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                                                                        }
                                                                        break;
                                                                    case "9":
                                                                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_0_0");
                                                                        break;
                                                                }
                                                            });
                                                       }));
                    });
            };
            // This does the same routing as the toast action above, for notification taps relayed
            // through MessagingCenter. The subscription is registered under this view model.
            // Only the newest home page answers: each navigation home makes another view model, and
            // the earlier ones would route the same tap again.
            if (_notifyActionSubscriber != null)
                MessagingCenter.Unsubscribe<object, FCMCloudMessage>(_notifyActionSubscriber, "AndroidNotifyAction");
            // The instance is recorded before subscribing, so the next constructor can find it and
            // unsubscribe it.
            _notifyActionSubscriber = this;
            // The sender type is object, so any sender posting "AndroidNotifyAction" with an
            // FCMCloudMessage reaches this callback. Unlike the toast path, this one routes
            // without checking the body.
            MessagingCenter.Subscribe<object, FCMCloudMessage>(this, "AndroidNotifyAction", async (sender, data) =>
            {
                // These cases and targets match the toast action's switch case for case. A change
                // to one stays consistent only if the other, and the banner and ad switches, are
                // edited the same way.
                switch (data.type)
                {
                    case "1":
                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1");
                        break;
                    case "2":
                        if (!string.IsNullOrEmpty(data.link))
                        {
                            if (data.link.StartsWith("http"))
                            {
                                if (Device.RuntimePlatform == Device.iOS && data.link.Contains("http:/"))
                                    Device.OpenUri(new Uri(data.link));
                                else
                                {
                                    var np = new NavigationParameters();
                                    np.Add("Source", data.link);
                                    await NavigationService.NavigateAsync(nameof(Page_WebView), np);
                                }
                            }
                            else
                            {
                                var param = new NavigationParameters();
                                param.Add("category_id", data.link);
                                // As in the toast path, the activity page opens above a fresh home
                                // page and gets only "category_id".
                                await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_1_3_1", param);
                            }
                        }
                        break;
                    case "3":
                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_1_1");
                        break;
                    case "4":
                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_3_1_1");
                        break;
                    case "5":
                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1/Page_5_2_1");
                        break;
                    case "7":
                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1");
                        break;
                    case "8":
                        if (IsLogin)
                            await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1/Page_7_1_1");
                        else
                        {
                            await PageDialogService.DisplayAlertAsync("", "此功能為會員專屬服務，請登入會員", "確認");
                            await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                        }
                        break;
                    case "9":
                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_0_0");
                        break;
                }

            });

            // This timer is never stopped (it always returns true). Each guard just skips one
            // tick: not the current page, no banners, a load in progress, the page not yet active,
            // or a popup on screen.
            Device.StartTimer(TimeSpan.FromSeconds(5), () =>
            {
                // IsCurrentPage comes from the base class. While another page is on top, the index
                // stays where it was, and rotation resumes from there.
                if (!IsCurrentPage)
                    return true;

                if (!BannerList.Any())
                    return true;

                if (!IsLoadingFinish)
                    return true;

                if (!IsPageActive)
                    return true;

                // An open Rg.Plugins.Popup page on any screen pauses rotation for that tick.
                if (Rg.Plugins.Popup.Services.PopupNavigation.PopupStack.Any())
                    return true;

                // Advances and wraps the banner index. With 3 banners the sequence is 0, 1, 2, 0.
                // Math.Max keeps the index at 0 or above.
                if (BannerPosition + 1 < BannerList.Count)
                    BannerPosition = Math.Max(0, BannerPosition + 1);
                else
                    BannerPosition = 0;

                // Returning true makes Device.StartTimer schedule the next tick. The lambda
                // captures this view model, so each constructed instance runs its own timer.
                return true;
            });

            // IsPageActive turns true only 7 s after the page appears. This delays the first
            // automatic banner move.
            AppearingCommand = new DelegateCommand(async () =>
            {
                await Task.Delay(7000);
                IsPageActive = true;
            });

            // Clearing the flag pauses rotation at once. It resumes only after the next appearing
            // plus its 7 s delay.
            DisappearingCommand = new DelegateCommand(() =>
            {
                IsPageActive = false;
            });

            // Banner type "2" opens its link through OpenUrl, type "3" follows a deep-link code,
            // and type "4" opens its link in the system browser. Any exception, such as a
            // malformed link, is swallowed. A deep link of "2" has no case here.
            BannerCommand = new DelegateCommand<TabObject>(async (TabObject obj) =>
            {
                try
                {
                    // A TabObject whose Data is not ITB_O_0409R_Data is ignored. A null argument
                    // throws on .Data, and the catch below swallows it.
                    if (obj.Data is ITB_O_0409R_Data data)
                    {
                        // Type "2" with an empty link matches none of the branches below, so
                        // nothing opens.
                        if (data.type == "2" && !string.IsNullOrEmpty(data.link))
                            OpenUrl(data.link);
                        else if(data.type == "3")
                        {
                            // Each deepLink code opens the same page as the notification type with
                            // the same code, including the login gate for "8".
                            switch (data.deepLink)
                            {
                                case "3":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_1_1");
                                    break;
                                case "4":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_3_1_1");
                                    break;
                                case "5":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1/Page_5_2_1");
                                    break;
                                case "7":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1");
                                    break;
                                case "8":
                                    if (IsLogin)
                                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1/Page_7_1_1");
                                    else
                                    {
                                        await PageDialogService.DisplayAlertAsync("", "此功能為會員專屬服務，請登入會員", "確認");
                                        await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                                    }
                                    break;
                                case "9":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_0_0");
                                    break;
                            }
                        }
                        else if (data.type == "4")
                            Device.OpenUri(new Uri(data.link));
                    }
                }
                catch (Exception) { }
            });

            MemberInfoCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // A relative path pushes onto the current stack instead of resetting it.
                    await NavigationService.NavigateAsync("Page_5_1_1/Page_5_5_1");
                }
                catch (Exception) { }
            });

            FavoriteMoreCommand = new DelegateCommand(async () =>
            {
                try
                {
                    var np = new NavigationParameters();
                    // Page_5_5_1 is opened with TabPosition 2.
                    np.Add("TabPosition", 2);
                    await NavigationService.NavigateAsync("Page_5_5_1", np);
                }
                catch (Exception) { }
            });

            // The relative name pushes the login page above home, so Back returns here. Guests
            // routed by code "8" get an absolute reset to login instead.
            MemberLoginCommand = new DelegateCommand(async () =>
            {
                try
                {
                    await NavigationService.NavigateAsync("Page_0_1_1");
                }
                catch (Exception) { }
            });

            // Opens the route search prefilled from a favourite. Names are passed in raw form,
            // with "&" kept.
            FavoriteCommand = new DelegateCommand<object>(async (object obj) =>
            {
                // An argument that is not a FavoriteObject is ignored.
                if (obj is FavoriteObject data)
                {
                    var np2 = new NavigationParameters();
                    // Only PositionName is filled in each PotitionData. The search page gets the
                    // raw names; the "/"-joined display names are not used here.
                    np2.Add("StartingPointData", new PotitionData()
                    {
                        PositionName = data.RawStartStation,
                    });
                    np2.Add("DestinationData", new PotitionData()
                    {
                        PositionName = data.RawEndStation
                    });
                    // CompID carries the favourite's compId unchanged.
                    np2.Add("CompID", data.CompID);
                    // nameof gives the bare page name, so the search page is pushed onto the
                    // current stack.
                    await NavigationService.NavigateAsync(nameof(Page_2_1_1), np2);
                }
            });

            ActivityCommand = new DelegateCommand<object>(async (object obj) =>
            {
                // An argument that is not an ITB_O_0201R_Category is ignored.
                if (obj is ITB_O_0201R_Category data)
                {
                    // Any existing Page_1_3_1 is removed before a new one is pushed, so at most
                    // one stays on the stack. This only happens when MainPage is a NavigationPage.
                    if (Application.Current.MainPage is NavigationPage navigation)
                    {
                        // NavigationStack lists pages from bottom to top, so FirstOrDefault
                        // removes the lowest Page_1_3_1 if the stack holds more than one.
                        var old = navigation.Navigation.NavigationStack.FirstOrDefault(f => f is Page_1_3_1) as Page_1_3_1;
                        if (old != null)
                            navigation.Navigation.RemovePage(old);
                    }
                    var param = new NavigationParameters();
                    param.Add("category_id", data.id);
                    // Besides the id, this path passes the category name as "activity_name". The
                    // notification and ad paths send only "category_id".
                    param.Add("activity_name", data.name);
                    await NavigationService.NavigateAsync(nameof(Page_1_3_1), param);
                }
            });

            OfferCommand = new DelegateCommand<object>((object obj) =>
            {
            });

            ProductCommand = new DelegateCommand<object>(async (object obj) =>
            {
                try
                {
                    // Arguments that are not ProductObject are ignored, and navigation errors are
                    // swallowed.
                    if (obj is ProductObject data)
                    {
                        var param = new NavigationParameters();
                        param.Add("id", data.ID);
                        // The two-segment relative path pushes Page_3_1_1 and then Page_3_1_2 onto
                        // the current stack.
                        await NavigationService.NavigateAsync("Page_3_1_1/Page_3_1_2", param);
                    }
                }
                catch (Exception) { }
            });

            TicketCommand = new DelegateCommand<object>(async (obj) =>
            {
                try
                {
                    // A ticket opens its detail page only when it has no block text (neither
                    // failed nor unpaid) and wraps an ITB_O_0501R_Data. Otherwise the argument's
                    // type name is logged. A null argument throws on GetType and is logged by the
                    // catch below.
                    if (obj is Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData data && string.IsNullOrEmpty(data.BlockText) && data.DataObject is ITB_O_0501R_Data)
                    {
                        var np = new NavigationParameters();
                        np.Add("TicketData", data);
                        // The whole wrapper is passed as "TicketData", not just its DataObject.
                        await NavigationService.NavigateAsync("Page_6_1_3", np);
                    }
                    else
                        IssueLogWriteLine("TicketCommand CheckFail:" + obj.GetType().Name);
                }
                catch (Exception e)
                {
                    // Failures here, including the null-argument case, are only logged. The user
                    // sees nothing.
                    ExcLogWriteLine(e);
                }
            });

            TicketCheckCommand = new DelegateCommand<object>(async (obj) =>
            {
                try
                {
                    // Arguments of any other type are ignored silently, without the log line
                    // TicketCommand writes.
                    if (obj is Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData ticketData)
                    {
                        // The button text doubles as a lock. It reads "確認付款狀態" only while idle, so
                        // taps during the query or the countdown fail this check and do nothing.
                        // The mappings give a ticket that text only when a sale or ticket status
                        // is "C".
                        if (ticketData.DataObject is ITB_O_0501R_Data data && ticketData.BlockButtonText == "確認付款狀態")
                        {
                            // The text is changed before the request, so the button shows progress
                            // and blocks repeat taps at once.
                            ticketData.BlockButtonText = "查詢訂單狀態中...";
                            // Request0312 is queried for this ticket's saleRecNo only.
                            var result = await ApiCentre.Instance.Request0312(new ITB_O_0312()
                            {
                                saleRecNo = data.saleRecNo
                            });
                            // The server's popupMsg is shown and awaited before the result is
                            // acted on, so the ticket text does not change until the dialog is
                            // closed.
                            if (result.popupMsg.IsAny())
                                await PageDialogService.DisplayAlertAsync("", result.popupMsg, "確認");
                            // A "0" result updates BlockText from isPay. Any other result leaves
                            // BlockText as it was, reloads the list, and shows a toast.
                            if (result.result == "0")
                            {
                                // A paid order clears BlockText, which skips the countdown below.
                                // An unpaid one sets "付款尚未成功", which starts it.
                                ticketData.BlockText = result.isPay ? "" : "付款尚未成功";
                                // Status "D" is the one the ticket mapping shows as "購票失敗". So
                                // both a paid order and a failed one reload the whole ticket list
                                // from Request0501.
                                if (result.isPay || result.status == "D")
                                    try
                                    {
                                        var response = await ApiCentre.Instance.Request0501();
                                        // This reload has its own empty catch, so a failed reload
                                        // keeps the old list and the countdown still runs. The
                                        // mapping matches RefreshView's but sets no
                                        // BG_bottom_Source. The new list holds new objects;
                                        // ticketData still refers to the tapped one, so the edits
                                        // below go to that object.
                                        if (response.result == "0")
                                            TicketData = response.list.OrderBy(o => o.schTime).Select(s => new Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData()
                                            {
                                                DataObject = s,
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
                                                StartPointInfo = new FormattedString()
                                                {
                                                    Spans =
                                                    {
                                                        new Span()
                                                        {
                                                            // schTime is converted with GetDateTime using
                                                            // "yyyy/MM/dd HH:mm" and formatted as a date with a
                                                            // trailing space. StartDate and StartTime below
                                                            // convert it again.
                                                            Text = s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("yyyy/MM/dd "),
                                                            FontSize = BasicFont * 18,
                                                            TextColor = Color.Black,
                                                            FontAttributes = FontAttributes.Bold
                                                        },
                                                        new Span()
                                                        {
                                                            Text = s.isDay ? "" : s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"),
                                                            FontSize = BasicFont * 20,
                                                            TextColor = Color.Black,
                                                            FontAttributes = FontAttributes.Bold
                                                        },
                                                        new Span()
                                                        {
                                                            Text = "出發",
                                                            FontSize = BasicFont * 14,
                                                            TextColor = Color.Black,
                                                            FontAttributes = FontAttributes.Bold
                                                        },
                                                    }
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
                                                    Spans =
                                                    {
                                                        new Span()
                                                        {
                                                            // Worked example: prices "300", "300" and "150" give
                                                            // "750元 ", and a price GetInt cannot read adds 0.
                                                            // Kind names A, A, B group in first-seen order to
                                                            // "(Ax2、Bx1)". A joined text under 14 characters
                                                            // keeps BasicFont * 14, and 28 characters gives
                                                            // BasicFont * 14 * 14 / 28, half that size.
                                                            Text = string.Format("{0}元 ",s.tktDtlList.Sum(sl=>sl.TktPrice.GetInt(0))),
                                                            FontSize = BasicFont * 18,
                                                            TextColor = Color.Black
                                                        },
                                                        new Span()
                                                        {
                                                            Text = "(" + string.Join("、", s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g,(k,g)=>string.Format("{0}x{1}",k,g.Count()))) + ")",
                                                            FontSize = string.Join("、", s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g,(k,g)=>string.Format("{0}x{1}",k,g.Count()))).Length < 14 ? BasicFont * 14 : (BasicFont * 14 * 14 / string.Join("、", s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g,(k,g)=>string.Format("{0}x{1}",k,g.Count()))).Length),
                                                            TextColor = Color.Black
                                                        }
                                                    }
                                                },
                                                TicketCount = s.tktDtlList.Count,
                                                BlockText = s.saleRecStatus == "D" ? "購票失敗" + Environment.NewLine + "請重新購票" : (s.tktDtlList.Any(a => a.tktStatus == "C") || s.saleRecStatus == "C" ? "付款尚未成功" : ""),
                                                BlockButtonText = (s.tktDtlList.Any(a => a.tktStatus == "C") || s.saleRecStatus == "C") ? "確認付款狀態" : "",
                                                isDay = s.isDay,
                                                StationMiddleImage = s.isDay ? "icon_ticket_day" : "icon_btn_to",
                                            }).ToList();

                                    }
                                    catch (Exception)
                                    {
                                    }
                            }
                            else
                            {
                                var response = await ApiCentre.Instance.Request0501();
                                // Reached when Request0312 did not return "0". This reload has no
                                // inner catch, so a failure jumps to the outer catch, which skips
                                // the toast and the countdown.
                                if (response.result == "0")
                                    TicketData = response.list.OrderBy(o => o.schTime).Select(s => new Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData()
                                    {
                                        DataObject = s,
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
                                        StartPointInfo = new FormattedString()
                                        {
                                            Spans =
                                            {
                                                new Span()
                                                {
                                                    // As in the other mappings, a day ticket (isDay)
                                                    // leaves the time span empty and shows
                                                    // "icon_ticket_day" between the stations.
                                                    Text = s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("yyyy/MM/dd "),
                                                    FontSize = BasicFont * 18,
                                                    TextColor = Color.Black,
                                                    FontAttributes = FontAttributes.Bold
                                                },
                                                new Span()
                                                {
                                                    Text = s.isDay ? "" : s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"),
                                                    FontSize = BasicFont * 20,
                                                    TextColor = Color.Black,
                                                    FontAttributes = FontAttributes.Bold
                                                },
                                                new Span()
                                                {
                                                    Text = "出發",
                                                    FontSize = BasicFont * 14,
                                                    TextColor = Color.Black,
                                                    FontAttributes = FontAttributes.Bold
                                                },
                                            }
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
                                            Spans =
                                            {
                                                new Span()
                                                {
                                                    // The kinds span below keeps full size until the
                                                    // joined text reaches 14 characters, then shrinks in
                                                    // proportion.
                                                    Text = string.Format("{0}元 ",s.tktDtlList.Sum(sl=>sl.TktPrice.GetInt(0))),
                                                    FontSize = BasicFont * 18,
                                                    TextColor = Color.Black
                                                },
                                                new Span()
                                                {
                                                    Text = "(" + string.Join("、", s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g,(k,g)=>string.Format("{0}x{1}",k,g.Count()))) + ")",
                                                    FontSize = string.Join("、", s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g,(k,g)=>string.Format("{0}x{1}",k,g.Count()))).Length < 14 ? BasicFont * 14 : (BasicFont * 14 * 14 / string.Join("、", s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g,(k,g)=>string.Format("{0}x{1}",k,g.Count()))).Length),
                                                    TextColor = Color.Black
                                                }
                                            }
                                        },
                                        TicketCount = s.tktDtlList.Count,
                                        BlockText = s.saleRecStatus == "D" ? "購票失敗" + Environment.NewLine + "請重新購票" : (s.tktDtlList.Any(a => a.tktStatus == "C") || s.saleRecStatus == "C" ? "付款尚未成功" : ""),
                                        BlockButtonText = (s.tktDtlList.Any(a => a.tktStatus == "C") || s.saleRecStatus == "C") ? "確認付款狀態" : "",
                                        isDay = s.isDay,
                                        StationMiddleImage = s.isDay ? "icon_ticket_day" : "icon_btn_to",
                                    }).ToList();

                                // The toast reports the Request0312 result, not the reload's.
                                DataCentre.Instance.ToastMessage(result);
                            }
                            // This is the tapped ticket's BlockText. It is still non-empty after
                            // an unpaid answer or a non-"0" result, so the button counts down
                            // before it can be pressed again.
                            if (!string.IsNullOrEmpty(ticketData.BlockText))
                            {
                                // endTime is fixed once and the loop compares real time, so the
                                // wait lasts about 10 s even if the delays run late.
                                var endTime = DateTime.Now.AddSeconds(10);
                                while (DateTime.Now < endTime)
                                {
                                    // TimeSpan.Seconds is only the whole-seconds part, so 9.8 s
                                    // left shows 9 and the last quarter second shows 0. The text
                                    // refreshes every 250 ms for about 10 s.
                                    ticketData.BlockButtonText = string.Format("請等候{0}秒再次確認", (endTime - DateTime.Now).Seconds);
                                    await Task.Delay(250);
                                }
                                // Restoring the idle text reopens the lock checked at the top of
                                // this command.
                                ticketData.BlockButtonText = "確認付款狀態";
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // On any failure the loading indicator is hidden. A button still showing
                    // "查詢訂單狀態中..." is reset so the ticket can be checked again; any other button
                    // text is left alone.
                    HideLoading();
                    if (obj is Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData ticket && ticket.BlockButtonText == "查詢訂單狀態中...")
                        ticket.BlockButtonText = "確認付款狀態";
                }
            });

            // "close" hides the full-page ad and reports it via Request0411. "data" does the same
            // and then routes by the ad's type. The report is awaited first, so if it throws, the
            // catch swallows it and no navigation follows.
            AD_FullPageCommand = new DelegateCommand<string>(async (opt) =>
            {
                try
                {
                    // Any opt other than "close" or "data" does nothing.
                    if (opt == "close")
                    {
                        AD_FullPageVisible = false;
                        // If no category "4" ad has loaded, AD_FullPageData is null. The ad is
                        // already hidden, and the exception from reading it here is swallowed.
                        await ApiCentre.Instance.Request0411(new ITB_O_0411() { category = AD_FullPageData.category, id = AD_FullPageData.id });
                    }
                    else if(opt == "data")
                    {
                        AD_FullPageVisible = false;
                        await ApiCentre.Instance.Request0411(new ITB_O_0411() { category = AD_FullPageData.category, id = AD_FullPageData.id });
                        // Types "1", "2" and "4" route as in the notification and banner paths:
                        // "1" resets to home, "2" opens a link or an activity category, and "4"
                        // opens the system browser.
                        if (AD_FullPageData.type == "1")
                        {
                            await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1");
                        }
                        else if (AD_FullPageData.type == "2")
                        {
                            if (!string.IsNullOrEmpty(AD_FullPageData.link))
                            {
                                if (AD_FullPageData.link.StartsWith("http"))
                                {
                                    if (Device.RuntimePlatform == Device.iOS && AD_FullPageData.link.Contains("http:/"))
                                        Device.OpenUri(new Uri(AD_FullPageData.link));
                                    else
                                    {
                                        var np = new NavigationParameters();
                                        np.Add("Source", AD_FullPageData.link);
                                        await NavigationService.NavigateAsync(nameof(Page_WebView), np);
                                    }
                                }
                                else
                                {
                                    var param = new NavigationParameters();
                                    param.Add("category_id", AD_FullPageData.link);
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_1_3_1", param);
                                }
                            }
                        }
                        else if (AD_FullPageData.type == "3")
                        {
                            // Unlike the banner and notification switches, deep link "2" opens the
                            // activity whose id is in activityId. Deep link "9" passes
                            // DataCentre.Instance.DefaultBusCompanyTypeID as "TypeID".
                            switch (AD_FullPageData.deepLink)
                            {
                                case "2":
                                    // As in ActivityCommand, an existing Page_1_3_1 is removed
                                    // first, but no "activity_name" is passed.
                                    if (Application.Current.MainPage is NavigationPage navigation)
                                    {
                                        var old = navigation.Navigation.NavigationStack.FirstOrDefault(f => f is Page_1_3_1) as Page_1_3_1;
                                        if (old != null)
                                            navigation.Navigation.RemovePage(old);
                                    }
                                    {
                                        var param = new NavigationParameters();
                                        param.Add("category_id",AD_FullPageData.activityId);
                                        await NavigationService.NavigateAsync(nameof(Page_1_3_1), param);
                                    }
                                    break;
                                case "3":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_1_1");
                                    break;
                                case "4":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_3_1_1");
                                    break;
                                case "5":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1/Page_5_2_1");
                                    break;
                                case "7":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1");
                                    break;
                                case "8":
                                    if (IsLogin)
                                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1/Page_7_1_1");
                                    else
                                    {
                                        await PageDialogService.DisplayAlertAsync("", "此功能為會員專屬服務，請登入會員", "確認");
                                        await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                                    }
                                    break;
                                case "9":
                                    {
                                        var param = new NavigationParameters();
                                        param.Add("TypeID", DataCentre.Instance.DefaultBusCompanyTypeID);
                                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_0_0", param);
                                    }
                                    break;
                            }
                        }
                        else if (AD_FullPageData.type == "4")
                            Device.OpenUri(new Uri(AD_FullPageData.link));
                    }
                }
                catch (Exception e) { }
            });

            // This follows the same rules as AD_FullPageCommand, but for the width ad.
            AD_WidthPageCommand = new DelegateCommand<string>(async (opt) =>
            {
                try
                {
                    // This branch reads AD_WidthPageData, the first category "5" ad. The two ads
                    // are hidden and reported independently of each other.
                    if (opt == "close")
                    {
                        AD_WidthPageVisible = false;
                        // If no category "5" ad has loaded, this throws after the ad is hidden,
                        // and the catch swallows it.
                        await ApiCentre.Instance.Request0411(new ITB_O_0411() { category = AD_WidthPageData.category, id = AD_WidthPageData.id });
                    }
                    else if(opt == "data")
                    {
                        AD_WidthPageVisible = false;
                        await ApiCentre.Instance.Request0411(new ITB_O_0411() { category = AD_WidthPageData.category, id = AD_WidthPageData.id });
                        if (AD_WidthPageData.type == "1")
                        {
                            await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1");
                        }
                        else if (AD_WidthPageData.type == "2")
                        {
                            if (!string.IsNullOrEmpty(AD_WidthPageData.link))
                            {
                                if (AD_WidthPageData.link.StartsWith("http"))
                                {
                                    if (Device.RuntimePlatform == Device.iOS && AD_WidthPageData.link.Contains("http:/"))
                                        Device.OpenUri(new Uri(AD_WidthPageData.link));
                                    else
                                    {
                                        var np = new NavigationParameters();
                                        np.Add("Source", AD_WidthPageData.link);
                                        await NavigationService.NavigateAsync(nameof(Page_WebView), np);
                                    }
                                }
                                else
                                {
                                    var param = new NavigationParameters();
                                    param.Add("category_id", AD_WidthPageData.link);
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_1_3_1", param);
                                }
                            }
                        }
                        else if (AD_WidthPageData.type == "3")
                        {
                            switch (AD_WidthPageData.deepLink)
                            {
                                // Deep link "2" here also takes activityId, not link, as the
                                // category id.
                                case "2":
                                    if (Application.Current.MainPage is NavigationPage navigation)
                                    {
                                        var old = navigation.Navigation.NavigationStack.FirstOrDefault(f => f is Page_1_3_1) as Page_1_3_1;
                                        if (old != null)
                                            navigation.Navigation.RemovePage(old);
                                    }
                                    {
                                        var param = new NavigationParameters();
                                        param.Add("category_id", AD_WidthPageData.activityId);
                                        await NavigationService.NavigateAsync(nameof(Page_1_3_1), param);
                                    }
                                    break;
                                case "3":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_1_1");
                                    break;
                                case "4":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_3_1_1");
                                    break;
                                case "5":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1/Page_5_2_1");
                                    break;
                                case "7":
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1");
                                    break;
                                case "8":
                                    if (IsLogin)
                                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1/Page_7_1_1");
                                    else
                                    {
                                        await PageDialogService.DisplayAlertAsync("", "此功能為會員專屬服務，請登入會員", "確認");
                                        await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                                    }
                                    break;
                                case "9":
                                    {
                                        var param = new NavigationParameters();
                                        // As in the full-page ad, "9" is the only route that
                                        // passes "TypeID".
                                        param.Add("TypeID", DataCentre.Instance.DefaultBusCompanyTypeID);
                                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_0_0", param);
                                    }
                                    break;
                            }
                        }
                        else if (AD_WidthPageData.type == "4")
                            Device.OpenUri(new Uri(AD_WidthPageData.link));
                    }
                }
                catch (Exception e) { }
            });
        }

        /// <summary>
        /// SetProperty raises PropertyChanged only when the value changes. With one banner the
        /// timer sets 0 to 0, so it notifies nothing.
        /// </summary>
        public int BannerPosition
        {
            get { return _BannerPosition; }
            set { SetProperty(ref _BannerPosition, value); }
        }

        /// <summary>
        /// Starts at the "spaceSizeMicro" resource value, and the setter lets a binding or caller
        /// replace it.
        /// </summary>
        public double FavoritePadding
        {
            get { return _favoritePadding; }
            set { SetProperty(ref _favoritePadding, value); }
        }

        /// <summary>
        /// RefreshView replaces this from a worker thread for logged-in users.
        /// </summary>
        public ObservableCollection<FavoriteObject> FavoriteTabs
        {
            get { return _favoriteTabs; }
            set { SetProperty(ref _favoriteTabs, value); }
        }

        public ObservableCollection<ITB_O_0201R_CategoryDetail> ActivityBanners
        {
            get { return _activityBanners; }
            set { SetProperty(ref _activityBanners, value); }
        }

        public int ActivityPosition
        {
            get { return _activityPosition; }
            set { SetProperty(ref _activityPosition, value); }
        }

        public ObservableCollection<OfferObject> OfferTabs
        {
            get { return _offerTabs; }
            set { SetProperty(ref _offerTabs, value); }
        }

        public int WeekendTravelPosition
        {
            get { return _weekendTravelPosition; }
            set { SetProperty(ref _weekendTravelPosition, value); }
        }

        public ObservableCollection<FansObject> FansList
        {
            get { return _fansList; }
            set { SetProperty(ref _fansList, value); }
        }

        /// <summary>
        /// RefreshView replaces this from a worker thread with the Request0409 type "1" banners. A
        /// non-"0" result keeps the previous list.
        /// </summary>
        public ObservableCollection<TabObject> BannerList
        {
            get { return _BannerList; }
            set { SetProperty(ref _BannerList, value); }
        }

        public ObservableCollection<TabObject> ProductBannerList
        {
            get { return _ProductBannerList; }
            set { SetProperty(ref _ProductBannerList, value); }
        }

        /// <summary>
        /// The list is always replaced as a whole, never edited in place. SetProperty only notifies
        /// on reassignment.
        /// </summary>
        public List<Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData> TicketData
        {
            get { return _TicketData; }
            set { SetProperty(ref _TicketData, value); }
        }

        /// <summary>
        /// This is computed on every read from the login info. No change notification is raised for
        /// it here.
        /// </summary>
        public bool IsMemberEmpty
        {
            get
            {
                return !DataCentre.Instance.LoginInfo.IsContactInfoFillIn;
            }
        }

        /// <summary>
        /// The ad commands set this to false before sending their report, so the ad hides even if
        /// the report fails.
        /// </summary>
        public bool AD_FullPageVisible
        {
            get { return _AD_FullPageVisible; }
            set { SetProperty(ref _AD_FullPageVisible, value); }
        }

        /// <summary>
        /// Image source of the full-page ad, copied from AD_FullPageData.image.
        /// </summary>
        public string AD_FullPage
        {
            get { return _AD_FullPage; }
            set { SetProperty(ref _AD_FullPage, value); }
        }
        /// <summary>
        /// This stays null until Request0410 returns a category "4" ad.
        /// </summary>
        public ITB_O_0410R_Data AD_FullPageData { get; set; }

        /// <summary>
        /// Set by RefreshView only when a category "5" ad arrives, and cleared by
        /// AD_WidthPageCommand.
        /// </summary>
        public bool AD_WidthPageVisible
        {
            get { return _AD_WidthPageVisible; }
            set { SetProperty(ref _AD_WidthPageVisible, value); }
        }

        public string AD_WidthPage
        {
            get { return _AD_WidthPage; }
            set { SetProperty(ref _AD_WidthPage, value); }
        }
        /// <summary>
        /// This stays null until Request0410 returns a category "5" ad.
        /// </summary>
        public ITB_O_0410R_Data AD_WidthPageData { get; set; }

        /// <summary>
        /// IsLoadingFinish and IsPageActive gate banner rotation only.
        /// </summary>
        bool IsLoadingFinish { get; set; } = false;
        /// <summary>
        /// Set only by the Appearing and Disappearing commands. It starts false, so rotation waits
        /// for the first appearance.
        /// </summary>
        bool IsPageActive { get; set; } = false;

        /// <summary>
        /// Each command below is assigned once, in the constructor.
        /// </summary>
        public ICommand FavoriteMoreCommand { get; set; }
        public ICommand MemberLoginCommand { get; set; }
        public ICommand FavoriteCommand { get; set; }
        public ICommand ActivityCommand { get; set; }
        public ICommand OfferCommand { get; set; }
        public ICommand ProductCommand { get; set; }
        public ICommand MemberInfoCommand { get; set; }
        public ICommand BannerCommand { get; set; }
        public ICommand TicketCommand { get; set; }
        public ICommand TicketCheckCommand { get; set; }
        public ICommand AD_FullPageCommand { get; set; }
        public ICommand AD_WidthPageCommand { get; set; }

        /// <summary>
        /// Starts every home-screen request in parallel on the thread pool, so bound properties are
        /// set from background threads. Task.WhenAll waits for every task to finish even if one
        /// throws. Any single failure then drops into the catch, but the successful tasks have
        /// already applied their results. The finally always re-enables banner rotation.
        /// </summary>
        public async void RefreshView()
        {
            try
            {
                // Every request task is collected here so Task.WhenAll can wait for all of them.
                var tasks = new List<Task>();

                // Clearing this first makes the rotation timer skip ticks while data reloads; the
                // finally sets it back.
                IsLoadingFinish = false;

                // Task.Run starts each request at once. None depends on another, and they may
                // finish in any order.
                tasks.Add(Task.Run(async () =>
                {
                    try
                    {
                        // This task has its own catch, so an ad failure never fails WhenAll. The
                        // banner, favourite, ticket, product and activity tasks have none.
                        var response = await ApiCentre.Instance.Request0410();
                        if (response.result == "0")
                        {
                            // Only the first ad of category "4" (full page) and the first of
                            // category "5" (width) are used. Each one shows only if its image is
                            // non-empty. If no ad of a category comes back, the previous data and
                            // visibility for it are kept.
                            if(response.list.Any(a=>a.category == "4"))
                            {
                                // FirstOrDefault cannot return null here, because Any has just
                                // found a match.
                                AD_FullPageData = response.list.FirstOrDefault(a => a.category == "4");
                                AD_FullPage = AD_FullPageData.image;
                                AD_FullPageVisible = AD_FullPage.IsAny();
                            }
                            if (response.list.Any(a => a.category == "5"))
                            {
                                AD_WidthPageData = response.list.FirstOrDefault(a => a.category == "5");
                                AD_WidthPage = AD_WidthPageData.image;
                                AD_WidthPageVisible = AD_WidthPage.IsAny();
                            }
                        }
                    }
                    catch (Exception) { }
                }));

                tasks.Add(Task.Run(async () =>
                {
                    // Request0409 with type "1" feeds the rotating banners; type "2" below feeds
                    // ProductBannerList. A non-"0" result keeps the old list.
                    var response = await ApiCentre.Instance.Request0409(new ITB_O_0409() { type = "1" });
                    if (response.result == "0")
                    {
                        // ToList then ToObservableCollection builds a new collection, so the bound
                        // view sees one property change rather than edits to its items.
                        BannerList = response.list.Select(s => new TabObject()
                        {
                            Data = s,
                            Image = s.image
                        }).ToList().ToObservableCollection();
                    }
                }));

                // Favourites and tickets are fetched only when logged in. Otherwise FavoriteTabs
                // and TicketData keep whatever they held before.
                if (IsLogin)
                    tasks.Add(Task.Run(async () =>
                    {
                        // A non-"0" result is split by message: text containing "token" opens a
                        // re-login dialog, and any other message becomes a toast.
                        var response = await ApiCentre.Instance.Request0113();
                        if (response.result == "0")
                        {
                            // Weekday codes map to Chinese labels. A code not in this map is shown
                            // unchanged.
                            Dictionary<string, string> repeatMap = new Dictionary<string, string>();
                            repeatMap.Add("MON", "週一");
                            repeatMap.Add("TUE", "週二");
                            repeatMap.Add("WED", "週三");
                            repeatMap.Add("THU", "週四");
                            repeatMap.Add("FRI", "週五");
                            repeatMap.Add("SAT", "週六");
                            repeatMap.Add("SUN", "週日");

                            // Display names swap "&" for "/" and the raw names are kept for
                            // FavoriteCommand, so "A&B" shows as "A/B" but is passed as "A&B". An
                            // empty compLogo or compName falls back to "icon_company_all" or
                            // "所有業者".
                            FavoriteTabs = response.list.Select(s => new FavoriteObject()
                            {
                                id = s.id,
                                CompID = s.compId,
                                RawStartStation = s.begStnName,
                                RawEndStation = s.endStnName,
                                StartStation = s.begStnName.Replace("&", "/"),
                                EndStation = s.endStnName.Replace("&", "/"),
                                Logo = string.IsNullOrEmpty(s.compLogo) ? "icon_company_all" : s.compLogo,
                                TransportName = string.IsNullOrEmpty(s.compName) ? "所有業者" : s.compName,
                                Time = s.schTime,
                                Date = repeatMap.ContainsKey(s.week) ? repeatMap[s.week] : s.week,
                                StationNameWidth = 8
                            }).ToList().ToObservableCollection();
                        }
                        else if (response.message.Contains("token"))
                        {
                            // Loading is hidden before the dialog. The dialog is queued on the UI
                            // thread because this task runs on the thread pool, and "取消" leaves
                            // the user on this page.
                            HideLoading();
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                if (await PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消"))
                                {
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                                }
                            });
                        }
                        else
                            DataCentre.Instance.ToastMessage(response.message, false);
                    }));

                // Tickets load in a separate task, so favourites and tickets arrive independently.
                if (IsLogin)
                    tasks.Add(Task.Run(async () =>
                    {
                        var response = await ApiCentre.Instance.Request0501();
                        // Records are ordered by schTime. BlockText is the failure text for sale
                        // status "D"; for a ticket or sale status "C" it is "付款尚未成功"; otherwise it
                        // is empty. One ticket gets "bg_ticket_bottom_single", more get
                        // "bg_ticket_bottom_mutli". StartEndPointFontSize: a 26-character
                        // "area/station → area/station" text gets 車票起訖文字大小 * 13 / 26, half the
                        // size, and 13 characters or fewer keep full size.
                        if (response.result == "0")
                            TicketData = response.list.OrderBy(o => o.schTime).Select(s => new Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData()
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
                                StartPointInfo = new FormattedString()
                                {
                                    Spans =
                                        {
                                            new Span()
                                            {
                                                // The trailing space separates the date span from
                                                // the time span. Day tickets (isDay) leave the time
                                                // span empty.
                                                Text = s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("yyyy/MM/dd "),
                                                FontSize = BasicFont * 18,
                                                TextColor = Color.Black,
                                                FontAttributes = FontAttributes.Bold
                                            },
                                            new Span()
                                            {
                                                Text = s.isDay ? "" : s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"),
                                                FontSize = BasicFont * 20,
                                                TextColor = Color.Black,
                                                FontAttributes = FontAttributes.Bold
                                            },
                                            new Span()
                                            {
                                                Text = "出發",
                                                FontSize = BasicFont * 14,
                                                TextColor = Color.Black,
                                                FontAttributes = FontAttributes.Bold
                                            },
                                        }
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
                                    Spans =
                                        {
                                            new Span()
                                            {
                                                // A price that GetInt cannot parse counts as 0, so
                                                // the total never fails on bad price text.
                                                Text = string.Format("{0}元 ",s.tktDtlList.Sum(sl=>sl.TktPrice.GetInt(0))),
                                                FontSize = BasicFont * 18,
                                                TextColor = Color.Black
                                            },
                                            new Span()
                                            {
                                                Text = "(" + string.Join("、", s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g,(k,g)=>string.Format("{0}x{1}",k,g.Count()))) + ")",
                                                FontSize = string.Join("、", s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g,(k,g)=>string.Format("{0}x{1}",k,g.Count()))).Length < 14 ? BasicFont * 14 : (BasicFont * 14 * 14 / string.Join("、", s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g,(k,g)=>string.Format("{0}x{1}",k,g.Count()))).Length),
                                                TextColor = Color.Black
                                            }
                                        }
                                },
                                TicketCount = s.tktDtlList.Count,
                                BlockText = s.saleRecStatus == "D" ? "購票失敗" + Environment.NewLine + "請重新購票" : (s.tktDtlList.Any(a => a.tktStatus == "C") || s.saleRecStatus == "C" ? "付款尚未成功" : ""),
                                BlockButtonText = (s.tktDtlList.Any(a => a.tktStatus == "C") || s.saleRecStatus == "C") ? "確認付款狀態" : "",
                                isDay = s.isDay,
                                StationMiddleImage = s.isDay ? "icon_ticket_day" : "icon_btn_to",
                            }).ToList();
                        else
                            DataCentre.Instance.ToastMessage(response);
                    }));

                // Product banners use the same TabObject mapping as the rotating banners.
                tasks.Add(Task.Run(async () =>
                {
                    var response = await ApiCentre.Instance.Request0409(new ITB_O_0409() { type = "2" });
                    if (response.result == "0")
                    {
                        ProductBannerList = response.list.Select(s => new TabObject()
                        {
                            Data = s,
                            Image = s.image
                        }).ToList().ToObservableCollection();
                    }
                }));

                tasks.Add(Task.Run(async () =>
                {
                    var response = await ApiCentre.Instance.Request0201();
                    // ActivityBanners takes Request0201's categoryList as returned, with no result
                    // check.
                    ActivityBanners = response.categoryList.ToObservableCollection();
                }));

                // The loading indicator is shown only after all the tasks have been started. It is
                // hidden either after they all finish or by the catch.
                DataCentre.Instance.ShowLoading("載入首頁資訊");
                // WhenAll rethrows after every task has ended. The HideLoading below is then
                // skipped, and the catch hides the loading instead.
                await Task.WhenAll(tasks);
                DataCentre.Instance.HideLoading();

                // Push-token registration is fire-and-forget and runs only after the page data has
                // loaded. Its failures are swallowed and never affect the page.
                Task.Run(async () =>
                {
                    try
                    {
                        // The token comes from the platform's IPushNotificationService, resolved
                        // through DependencyService.
                        var token = DependencyService.Get<Toolbox.Interface.IPushNotificationService>().GetPushNotificationToken();
                        // A token containing "Exception" is treated as error text returned by the
                        // service, not as a real token, and is not registered.
                        if (!string.IsNullOrEmpty(token) && !token.Contains("Exception"))
                        {
                            // deviceType is "1" on iOS and "2" on any other platform. The device
                            // identifier is sent along with the token.
                            await ApiCentre.Instance.Request0109(new ITB_O_0109()
                            {
                                deviceType = Device.RuntimePlatform == Device.iOS ? "1" : "2",
                                deviceUUID = DataCentre.Instance.Device.Identifier,
                                deviceToken = token
                            });
                        }
                    }
                    catch (Exception) { }
                });
            }
            catch (Exception) { DataCentre.Instance.HideLoading(); }
            finally { IsLoadingFinish = true; }
        }

        /// <summary>
        /// async void: the navigation framework does not wait for the QR submission or the reloads
        /// started here.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // The base handler runs first, before the Covid check and any reload.
            base.OnNavigatedTo(parameters);

            // When a "Covid" string parameter is present, the QR code is submitted with companions
            // "1". The reloads below start only after the resulting dialog is dismissed. popupMsg
            // is shown when present, otherwise message.
            if (parameters.ContainsKey("Covid") && parameters["Covid"] is string qrCode)
            {
                // companions is always sent as "1" with the received QR code.
                ITB_O_0123R response = await ApiCentre.Instance.Request0123(new ITB_O_0123() { companions = "1", qrCode = qrCode });
                if (response.popupMsg.IsAny())
                    await PageDialogService.DisplayAlertAsync("", response.popupMsg, "確認");
                else
                    await PageDialogService.DisplayAlertAsync("", response.message, "確認");
            }

            // A New navigation reloads everything. A Back navigation reloads only the ticket list,
            // and only when logged in. Any other navigation mode reloads nothing.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                // RefreshView is async void and not awaited, so this method returns while the data
                // is still loading.
                RefreshView();
            }
            else if (parameters.GetNavigationMode() == NavigationMode.Back && IsLogin)
            {
                // This is not awaited. The list is replaced from a worker thread when the request
                // completes, and a thrown exception is not observed here.
                Task.Run(async () =>
                {
                    var response = await ApiCentre.Instance.Request0501();
                    // The mapping matches RefreshView's, including BG_bottom_Source. A non-"0"
                    // result shows a toast and keeps the old list.
                    if (response.result == "0")
                        TicketData = response.list.OrderBy(o => o.schTime).Select(s => new Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData()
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
                            StartPointInfo = new FormattedString()
                            {
                                Spans =
                                {
                                    new Span()
                                    {
                                        Text = s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("yyyy/MM/dd "),
                                        FontSize = BasicFont * 18,
                                        TextColor = Color.Black,
                                        FontAttributes = FontAttributes.Bold
                                    },
                                    new Span()
                                    {
                                        Text = s.isDay ? "" : s.schTime.GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"),
                                        FontSize = BasicFont * 20,
                                        TextColor = Color.Black,
                                        FontAttributes = FontAttributes.Bold
                                    },
                                    new Span()
                                    {
                                        Text = "出發",
                                        FontSize = BasicFont * 14,
                                        TextColor = Color.Black,
                                        FontAttributes = FontAttributes.Bold
                                    },
                                }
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
                                Spans =
                                {
                                    new Span()
                                    {
                                        // Same subtotal text and font rule as in the other ticket
                                        // mappings.
                                        Text = string.Format("{0}元 ",s.tktDtlList.Sum(sl=>sl.TktPrice.GetInt(0))),
                                        FontSize = BasicFont * 18,
                                        TextColor = Color.Black
                                    },
                                    new Span()
                                    {
                                        Text = "(" + string.Join("、", s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g,(k,g)=>string.Format("{0}x{1}",k,g.Count()))) + ")",
                                        FontSize = string.Join("、", s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g,(k,g)=>string.Format("{0}x{1}",k,g.Count()))).Length < 14 ? BasicFont * 14 : (BasicFont * 14 * 14 / string.Join("、", s.tktDtlList.Select(sl=>sl.TktKindName).GroupBy(g=>g,(k,g)=>string.Format("{0}x{1}",k,g.Count()))).Length),
                                        TextColor = Color.Black
                                    }
                                }
                            },
                            TicketCount = s.tktDtlList.Count,
                            BlockText = s.saleRecStatus == "D" ? "購票失敗" + Environment.NewLine + "請重新購票" : (s.tktDtlList.Any(a => a.tktStatus == "C") || s.saleRecStatus == "C" ? "付款尚未成功" : ""),
                            BlockButtonText = (s.tktDtlList.Any(a => a.tktStatus == "C") || s.saleRecStatus == "C") ? "確認付款狀態" : "",
                            isDay = s.isDay,
                            StationMiddleImage = s.isDay ? "icon_ticket_day" : "icon_btn_to",
                        }).ToList();
                    else
                        DataCentre.Instance.ToastMessage(response);
                });
            }
        }
    }
}
