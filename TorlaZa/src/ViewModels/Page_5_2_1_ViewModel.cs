/*
 * Drives a paged message-center screen with two tabs, one for personal messages and one for
 * bulletins. A change to TabPosition, or the page appearing, resets to page 1 and calls
 * RefreshViewData. RefreshViewData loads the active tab's page through ApiCentre and empties the
 * other tab's list. Next and Previous move CurrentPage by one and reload; IsEnd comes from the
 * server response and IsStart from the page number. After a successful load, the unread items on
 * that page are reported to the server as read. Tapping a message routes it by its category and
 * deepLink codes, and IsFuctionEnable blocks a second tap until the page appears again or the tap
 * leads nowhere.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using Prism.Navigation;
using Prism.Services;
using Prism.Commands;
using PRISALIN.Support;
using System.Windows.Input;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// NavigationService, PageDialogService, IsFuctionEnable, IsLogin, Title, AppearingCommand,
    /// ShowLoading and HideLoading are not declared here and are used as inherited members of
    /// Page_Base_ViewModel.
    /// </summary>
    public class Page_5_2_1_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// The page number is 1-based and goes to the list requests as a string, so the first load
        /// asks for "1".
        /// </summary>
        private int _CurrentPage = 1;
        public ICommand MessageCommand { get; set; }
        public ICommand BulletinsCommand { get; set; }

        /// <summary>
        /// A value of 0 selects personal messages and 1 selects bulletins. Every change raised
        /// under this name, including the forced one in AppearingCommand, reaches OnPropertyChanged
        /// and reloads page 1.
        /// </summary>
        private int _TabPosition = 0;
        public int TabPosition
        {
            get => _TabPosition;
            set => SetProperty(ref _TabPosition, value);
        }
        public int CurrentPage
        {
            get => _CurrentPage;
            set => SetProperty(ref _CurrentPage, value);
        }

        /// <summary>
        /// NextCommand does nothing while this is true. It is set from isEnd of a successful list
        /// response, and forced to true while a tab reload runs.
        /// </summary>
        private bool _IsEnd = false;
        public bool IsEnd
        {
            get => _IsEnd;
            set => SetProperty(ref _IsEnd, value);
        }
        /// <summary>
        /// Written after every page move and on tab changes; PreviousCommand checks CurrentPage
        /// &gt; 1 itself rather than this flag.
        /// </summary>
        private bool _IsStart = false;
        public bool IsStart
        {
            get => _IsStart;
            set => SetProperty(ref _IsStart, value);
        }

        public ICommand NextCommand { get; set; }
        public ICommand PreviousCommand { get; set; }
        /// <summary>
        /// Each load replaces this collection rather than editing it, so the setter raises a change
        /// for the new page; it only ever holds one page.
        /// </summary>
        private ObservableCollection<ITB_O_0208R_Data> _newMessageList = new ObservableCollection<ITB_O_0208R_Data>();
        public ObservableCollection<ITB_O_0208R_Data> NewMessageList
        {
            get => _newMessageList;
            set => SetProperty(ref _newMessageList, value);
        }
        private bool _IsNewMessageListEmpty = false;
        public bool IsNewMessageListEmpty
        {
            get => _IsNewMessageListEmpty;
            set => SetProperty(ref _IsNewMessageListEmpty, value);
        }
        /// <summary>
        /// Replaced per load in the same way as NewMessageList, holding only the current bulletin
        /// page.
        /// </summary>
        private ObservableCollection<ITB_O_0210R_Data> _bulletinList = new ObservableCollection<ITB_O_0210R_Data>();
        public ObservableCollection<ITB_O_0210R_Data> BulletinList
        {
            get => _bulletinList;
            set => SetProperty(ref _bulletinList, value);
        }
        private bool _IsBulletinListEmpty = false;
        public bool IsBulletinListEmpty
        {
            get => _IsBulletinListEmpty;
            set => SetProperty(ref _IsBulletinListEmpty, value);
        }

        private ObservableCollection<ConfigFunctionObject> _configList = new ObservableCollection<ConfigFunctionObject>();
        public ObservableCollection<ConfigFunctionObject> ConfigList
        {
            get => _configList;
            set => SetProperty(ref _configList, value);
        }

        public Page_5_2_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base()
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "訊息中心";

            // Switch is set from NotificationStatus once, at construction; nothing in this class
            // updates it afterwards.
            ConfigList = new ObservableCollection<ConfigFunctionObject>
            {
                new ConfigFunctionObject{Image = "icon_notification_alert", Title = "訊息通知", Switch = DataCentre.Instance.LoginInfo.NotificationStatus }
            };

            AppearingCommand = new DelegateCommand(() =>
            {
                // A message tap clears IsFuctionEnable before it navigates; coming back enables
                // the messages again.
                IsFuctionEnable = true;
                // SetProperty only raises a change when the value differs, so this forces a reload
                // of page 1 of the current tab every time the page appears.
                OnPropertyChanged(new PropertyChangedEventArgs("TabPosition"));
            });

            // Example: on page 2 with IsEnd false, CurrentPage becomes 3, page 3 loads, and
            // IsStart becomes false.
            NextCommand = new DelegateCommand(async () =>
            {
                try
                {
                    if (!IsEnd)
                    {
                        // RefreshViewData reads CurrentPage, so the page number must be changed
                        // before the fetch.
                        CurrentPage++;
                        await RefreshViewData();
                        // IsStart is worked out from the page number after the load, not from the
                        // response.
                        IsStart = CurrentPage == 1;
                    }
                }
                catch (Exception e)
                {
                }
            });
            // Example: on page 2, CurrentPage becomes 1, page 1 reloads, and IsStart becomes true;
            // on page 1 the tap does nothing.
            PreviousCommand = new DelegateCommand(async () =>
            {
                try
                {
                    if (CurrentPage > 1)
                    {
                        CurrentPage--;
                        await RefreshViewData();
                        IsStart = CurrentPage == 1;
                    }
                }
                catch (Exception e)
                {
                }
            });


            MessageCommand = new DelegateCommand<object>(async (obj) =>
            {
                try
                {
                    // Cleared before any navigation so repeated taps cannot start a second
                    // navigation.
                    if (IsFuctionEnable == true)
                    {
                        IsFuctionEnable = false;
                        // Only an ITB_O_0208R_Data argument leads to any navigation.
                        if (obj is ITB_O_0208R_Data MD)
                        {
                            // Categories 1 and 2 push the detail page onto the current stack.
                            // Category 3 navigates by deepLink with absolute URIs, which replace
                            // the whole navigation stack.
                            if (MD.category == "1" || MD.category == "2")
                            {
                                var navigationParams = new NavigationParameters();
                                // The whole message object is handed to Page_0_3_4 under the key
                                // "MessageData".
                                navigationParams.Add("MessageData", MD);

                                await this.NavigationService.NavigateAsync("Page_0_3_4", navigationParams);
                            }
                            else if (MD.category == "3")
                            {

                                // Codes not listed here, including 6, fall to default and open
                                // nothing.
                                switch (MD.deepLink)
                                {
                                    case "1":
                                        // The segments after PageCollection.NavigationPage build
                                        // the stack beneath the target, so code 1 leaves
                                        // Page_1_1_1 alone on the new stack.
                                        await this.NavigationService.NavigateAsync($"/{PageCollection.NavigationPage}/Page_1_1_1");
                                        break;
                                    case "2":
                                        if (string.IsNullOrEmpty(MD.activityId) == false)
                                        {
                                            var navigationParams = new NavigationParameters();
                                            // Page_1_3_1 receives the message's activityId as
                                            // category_id and its title as activity_name.
                                            navigationParams.Add("category_id", MD.activityId);
                                            navigationParams.Add("activity_name", MD.title);
                                            await this.NavigationService.NavigateAsync($"/{PageCollection.NavigationPage}/Page_1_1_1/Page_1_3_1", navigationParams);
                                        }
                                        else
                                        {
                                            // Nothing navigates on this path, so the guard is
                                            // restored here.
                                            IsFuctionEnable = true;
                                        }


                                        break;
                                    case "3":
                                        // Page_2_1_1 opens with Page_1_1_1 beneath it, so going
                                        // back lands there.
                                        await this.NavigationService.NavigateAsync($"/{PageCollection.NavigationPage}/Page_1_1_1/Page_2_1_1");
                                        break;
                                    case "4":
                                        await this.NavigationService.NavigateAsync($"/{PageCollection.NavigationPage}/Page_1_1_1/Page_3_1_1");
                                        break;

                                    case "5":
                                        // This rebuilds the stack with this same page on top.
                                        await this.NavigationService.NavigateAsync($"/{PageCollection.NavigationPage}/Page_1_1_1/Page_5_1_1/Page_5_2_1");
                                        break;
                                    case "7":
                                        await this.NavigationService.NavigateAsync($"/{PageCollection.NavigationPage}/Page_1_1_1/Page_5_1_1");
                                        break;
                                    case "8":
                                        // Code 8 is members-only: a signed-out user sees the alert
                                        // and is then sent to Page_0_1_1 instead.
                                        if (IsLogin == false)
                                        {
                                            // The alert is awaited first, so the navigation to
                                            // Page_0_1_1 starts only after it is dismissed.
                                            await PageDialogService.DisplayAlertAsync("", "此功能為會員專屬服務，請登入會員", "確認");
                                            await this.NavigationService.NavigateAsync($"/{PageCollection.NavigationPage}/{PageCollection.Page_0_1_1}");
                                        }
                                        else
                                        {
                                            // A signed-in user gets Page_7_1_1 on top of
                                            // Page_1_1_1 and Page_5_1_1.
                                            await this.NavigationService.NavigateAsync($"/{PageCollection.NavigationPage}/Page_1_1_1/Page_5_1_1/Page_7_1_1");
                                        }
                                        break;
                                    case "9":
                                        await this.NavigationService.NavigateAsync($"/{PageCollection.NavigationPage}/Page_1_1_1/Page_2_0_0");
                                        break;
                                    default:
                                        IsFuctionEnable = true;
                                        break;
                                }
                            }
                            else
                            {
                                IsFuctionEnable = true;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                }

            });
            BulletinsCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                }
                catch (Exception e)
                {
                }
            });
        }
        /// <summary>
        /// Loads page CurrentPage of personal messages with request 0208, then reports that page's
        /// unread ids back in a single 0209 request. It returns false only when an exception
        /// escapes. A non-zero result still returns true after the toast, and RefreshViewData
        /// ignores the value either way.
        /// </summary>
        public async Task<bool> RefreshMessageData()
        {
            try
            {
                IsNewMessageListEmpty = false;
                // HideLoading is called both on the normal path and in the catch, so the loading
                // display does not stay up after a failure.
                ShowLoading("", "", true);
                // 推播待讀訊息通知：0208 > 0209
                var getmessage = await ApiCentre.Instance.Request0208(CurrentPage.ToString());
                if (getmessage.result == "0")
                {
                    NewMessageList = getmessage.list.ToObservableCollection();
                    // Example: a page with ids 11, 12 and 13, where 12 and 13 are unread, sends
                    // one 0209 with ids [12, 13]; a page with nothing unread sends nothing. The
                    // local items keep isRead false, since only the server is told.
                    if (NewMessageList.Any(a => a.isRead == false))
                        await ApiCentre.Instance.Request0209(new ITB_O_0209() { ids = (from s in NewMessageList where s.isRead == false select s.id).ToList() });
                    //只有最後一頁會等於true
                    IsEnd = getmessage.isEnd;
                }
                else
                    DataCentre.Instance.ToastMessage(getmessage);

                // Hidden before the request so the empty view does not show during loading; on a
                // failed request it reflects whichever list was already there.
                IsNewMessageListEmpty = !NewMessageList.Any();
                HideLoading();
                return true;
            }
            catch (Exception e)
            {
                HideLoading();
                return false;
            }
        }
        /// <summary>
        /// Follows the same steps as RefreshMessageData for bulletins using 0210, except that
        /// marking them read takes one 0211 request per unread item instead of one batched request.
        /// </summary>
        public async Task<bool> RefreshBulletinList()
        {
            try
            {
                IsBulletinListEmpty = false;
                ShowLoading("", "", true);
                // 推播待讀訊息通知：0210 > 0211
                var getbulltin = await ApiCentre.Instance.Request0210(CurrentPage.ToString());
                if (getbulltin.result == "0")
                {
                    BulletinList = getbulltin.list.ToObservableCollection();
                    if (BulletinList.Any(a => a.isRead == false))
                    {
                        // The collection only gathers the request tasks for Task.WhenAll. Example:
                        // with three unread bulletins, three 0211 calls start inside the loop and
                        // are awaited together.
                        ObservableCollection<Task> tasks = new ObservableCollection<Task>();
                        // Each unread bulletin is marked with its own 0211 request, and the
                        // requests run concurrently.
                        foreach (var t in (from f in BulletinList where f.isRead == false select f))
                        {
                            tasks.Add(ApiCentre.Instance.Request0211(new ITB_O_0211() { id = t.id }));
                        }
                        // If any request throws, the catch below returns false and IsEnd is not
                        // updated.
                        await Task.WhenAll(tasks);
                    }
                    //只有最後一頁會等於true
                    IsEnd = getbulltin.isEnd;
                }
                else
                    DataCentre.Instance.ToastMessage(getbulltin);

                // Same empty-state rule as personal messages: the flag is true only when the list
                // left after the request has no items.
                IsBulletinListEmpty = !BulletinList.Any();
                HideLoading();
                return true;
            }
            catch (Exception e)
            {
                HideLoading();
                return false;
            }
        }
        /// <summary>
        /// Picks the loader for the active tab from TabPosition and reads CurrentPage through that
        /// loader.
        /// </summary>
        public async Task<bool> RefreshViewData()
        {
            try
            {
                // Tab 0 holds personal messages and tab 1 holds bulletins; any other position
                // loads nothing.
                switch (TabPosition)
                {
                    case 0:
                        // RefreshMessageData catches its own exceptions, so the bulletin list is
                        // cleared even when the message load fails.
                        await RefreshMessageData();
                        // Clearing the other tab's list keeps a page from one tab showing after a
                        // switch to the other.
                        BulletinList = new ObservableCollection<ITB_O_0210R_Data>();
                        break;
                    case 1:
                        await RefreshBulletinList();
                        // The same applies here, with the roles of the two lists swapped.
                        NewMessageList = new ObservableCollection<ITB_O_0208R_Data>();
                        break;
                    default:
                        break;
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// A TabPosition change always restarts at page 1. IsEnd and IsStart are set to true first,
        /// so Next and Previous stay blocked until the reload reports whether more pages exist.
        /// </summary>
        protected override async void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // The base call comes first so listeners see the TabPosition change before the reload
            // starts.
            base.OnPropertyChanged(args);

            try
            {
                // The property name is matched as a string, so it must stay equal to the
                // property's name and to the name raised in AppearingCommand.
                switch (args.PropertyName)
                {
                    case "TabPosition":
                        // Any re-entry into this method from these setters falls to the default
                        // branch, so only TabPosition triggers a load.
                        IsEnd = true;
                        IsStart = true;
                        // CurrentPage is reset before the load because RefreshViewData reads it.
                        // Example: from page 4 of messages, switching to bulletins loads bulletin
                        // page 1.
                        CurrentPage = 1;
                        await RefreshViewData();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
            }
        }
    }
}
