/*
 * Backs a member settings page with tabs for profile data, saved credit cards and favourite
 * routes. Each time the page appears, the logged-in user's data is copied from the shared
 * DataCentre into bindable properties and the modification flag is cleared. It then reloads
 * favourites and loads cards through Request0701, offering a fresh login when the reply's message
 * mentions a token. Editing any profile property raises IsMemberModify, which gates
 * UpdateUserCommand. That command validates the input, sends the profile through ApiCentre, and
 * copies the values back into LoginInfo on success. Card binding opens a web page, and a static
 * PageWebNavigation handler watches its URL text to decide when to navigate back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using PRISALIN.Support;
using System.Threading.Tasks;
using System.Linq;
using TorlaZa.Models;
using System.Collections.ObjectModel;
using Utility.Toolbox.Extensions;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// ShowLoading, HideLoading, VerifyResponse, OpenUrl, IsFuctionEnable, AppearingCommand and the
    /// navigation and dialog service properties are not declared here, so they are inherited
    /// through Page_Base_ViewModel.
    /// </summary>
    public class Page_5_5_1_ViewModel : Page_Base_ViewModel
    {
        #region 頁籤切換
        /// <summary>
        /// Selected tab index, filled from the "TabPosition" navigation parameter in OnNavigatedTo.
        /// </summary>
        private int _TabPosition;
        public int TabPosition { get => _TabPosition; set => SetProperty(ref _TabPosition, value); }
        #endregion

        #region 生日
        private DateTime _birthday;
        #endregion

        #region 身分證明
        public ICommand IDNumTypeCommand { get; set; }
        #endregion

        #region 性別
        public ICommand GenderCommand { get; set; }
        #endregion

        #region 縣市
        public ICommand CityCommand { get; set; }
        #endregion

        #region 區域
        public ICommand ZoneCommand { get; set; }
        #endregion

        #region 修改密碼
        public ICommand ModifyPasswordCommand { get; set; }
        #endregion

        #region 基本資料更新
        public ICommand UpdateUserCommand { get; set; }
        #endregion

        #region 刪除會員
        public ICommand DeleteMemberCommand { get; set; }
        #endregion

        #region 暱稱
        /// <summary>
        /// Starts true, but AppearingCommand sets it to false after it loads the profile. Every
        /// profile setter sets it back to true, so it marks edits made after that load.
        /// </summary>
        private bool _IsMemberModify = true;
        public bool IsMemberModify { get => _IsMemberModify; set => SetProperty(ref _IsMemberModify, value); }
        #endregion

        #region 基本資料
        private AddressProvider _addressModel = AddressProvider.Instance;
        private string _name = "";
        private string _gender = "";
        private string _account = "";
        private string _email = "";
        /// <summary>
        /// Base email font size; AppearingCommand shrinks it for long addresses.
        /// </summary>
        private double _emailFontSize = DataCentre.Instance.BasicFont * 20;
        private string _city = "";
        private string _zone = "";
        private string _address = "";
        private string _IDNumType = "";
        private string _IDNum = "";
        public string Name { get => _name; set { SetProperty(ref _name, value); IsMemberModify = true; } }
        public string Gender { get => _gender; set { SetProperty(ref _gender, value); IsMemberModify = true; } }
        public string Account { get => _account; set { SetProperty(ref _account, value); IsMemberModify = true; } }
        public DateTime Birthday { get => _birthday; set { SetProperty(ref _birthday, value); IsMemberModify = true; } }
        public string Email { get => _email; set { SetProperty(ref _email, value); IsMemberModify = true; } }
        public double EmailFontSize { get => _emailFontSize; set { SetProperty(ref _emailFontSize, value); IsMemberModify = true; } }
        public string City { get => _city; set { SetProperty(ref _city, value); IsMemberModify = true; } }
        public string Zone { get => _zone; set { SetProperty(ref _zone, value); IsMemberModify = true; } }
        public string Address { get => _address; set { SetProperty(ref _address, value); IsMemberModify = true; } }
        public string IDNumType { get => _IDNumType; set { SetProperty(ref _IDNumType, value); IsMemberModify = true; } }
        /// <summary>
        /// The getter upper-cases the stored text, so validation, the update request and the saved
        /// LoginInfo value all see the upper-case form.
        /// </summary>
        public string IDNum { get => _IDNum.ToUpper(); set { SetProperty(ref _IDNum, value); IsMemberModify = true; } }
        #endregion

        #region 信用卡

        private ObservableCollection<ITB_O_0701R_Data> _creditCards = new ObservableCollection<ITB_O_0701R_Data>();
        /// <summary>
        /// Request0701 replaces this collection as a whole, so the setter's change notification is
        /// what refreshes the list view.
        /// </summary>
        public ObservableCollection<ITB_O_0701R_Data> CreditCards { get => _creditCards; set => SetProperty(ref _creditCards, value, "CreditCards"); }
        private bool _IsCreditCardsEmpty;
        /// <summary>
        /// Recomputed after every successful card load to switch the empty-state display.
        /// </summary>
        public bool IsCreditCardsEmpty { get => _IsCreditCardsEmpty; set => SetProperty(ref _IsCreditCardsEmpty, value, "IsCreditCardsEmpty"); }
        public ICommand AddCreditCardCommand { get; set; }
        public ICommand DeleteCreditCardCommand { get; set; }

        #endregion

        #region 我的最愛

        public ICommand EditCommand { get; set; }
        public ICommand DeleteConfirmCommand { get; set; }
        public ICommand NewCommand { get; set; }
        public ICommand TicketClickedCommand { get; set; }
        public ICommand DeleteCommand { get; set; }

        private bool _deleteVisible;
        public bool DeleteVisible { get => _deleteVisible; set => SetProperty(ref _deleteVisible, value); }
        /// <summary>
        /// Starts as the negated size of the "fontSizeMediumX0Point5" static resource looked up
        /// through DataCentre.
        /// </summary>
        private double _offset = DataCentre.Instance.GetStaticResourceSize("fontSizeMediumX0Point5") * -1;
        public double Offset { get => _offset; set => SetProperty(ref _offset, value); }
        /// <summary>
        /// Local working list of favourites. DeleteCommand removes entries here only;
        /// DeleteConfirmCommand later tells the server which ids have disappeared.
        /// </summary>
        private ObservableCollection<FavoriteObject> _favoriteObjects = new ObservableCollection<FavoriteObject>();
        public ObservableCollection<FavoriteObject> FavoriteObjects { get => _favoriteObjects; set => SetProperty(ref _favoriteObjects, value); }
        
        private bool _IsFavoriteRoutesEmpty;
        public bool IsFavoriteRoutesEmpty { get => _IsFavoriteRoutesEmpty; set => SetProperty(ref _IsFavoriteRoutesEmpty, value); }

        /// <summary>
        /// Holds a left and a right favourite, each a new empty FavoriteObject by default, plus an
        /// Index field.
        /// </summary>
        public class ViewFavoriteObject : BindableBase
        {
            public FavoriteObject LeftTicket { get; set; } = new FavoriteObject();
            public FavoriteObject RightTicket { get; set; } = new FavoriteObject();
            public int Index;
        }

        #endregion

        /// <summary>
        /// Set while a back navigation from the card web page is running, so URL changes that
        /// arrive during it and in the following second do not trigger another GoBackAsync.
        /// </summary>
        public bool WebViewBackProcessing { get; set; }
        /// <summary>
        /// Cleared when card binding starts and set after a "Card/Fail?" URL, so a later
        /// "Card/Index" URL leads back only after a failed attempt.
        /// </summary>
        public bool IsBinding { get; set; }

        #region Prism
        /// <summary>
        /// Static, so it is shared by every instance. It keeps the handler attached last, which
        /// lets the next constructor detach it before attaching its own.
        /// </summary>
        static EventHandler _pageWebNavigation;
        public Page_5_5_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "我的設定";

            #region 集中的Request
            // Assignment order matters: every profile setter raises IsMemberModify, so it is
            // cleared only after all of them have run.
            AppearingCommand = new DelegateCommand(async () =>
            {
                try
                {
                    ShowLoading();
                    Name = DataCentre.Instance.LoginInfo.Name;
                    // A stored code of "1" maps to "男"; every other value, including empty, maps
                    // to "女".
                    Gender = "" + ((DataCentre.Instance.LoginInfo.Gender == "1") ? "男" : "女");
                    Account = DataCentre.Instance.LoginInfo.Account;
                    // Keeps the text before the first space and parses it as yyyy/MM/dd; for
                    // example, "1990/05/07 00:00:00" becomes 1990-05-07.
                    Birthday = DataCentre.Instance.LoginInfo.Birthday.Split(' ')[0].GetDateTime("yyyy/MM/dd");
                    Email = DataCentre.Instance.LoginInfo.Email;
                    // Emails up to 18 characters use the base size. Longer ones are scaled by 18
                    // divided by the length, so a 24-character address gets three quarters of the
                    // base size.
                    EmailFontSize = (Email.Length <= 18 ? DataCentre.Instance.BasicFont * 20 : DataCentre.Instance.BasicFont * 20 * 18 / Email.Length);
                    // An empty city or zone is shown as the "縣市" or "區域" placeholder.
                    // UpdateUserCommand turns these placeholders back into empty strings.
                    City = (string.IsNullOrEmpty(DataCentre.Instance.LoginInfo.City) ? "縣市" : DataCentre.Instance.LoginInfo.City);
                    Zone = (string.IsNullOrEmpty(DataCentre.Instance.LoginInfo.Zone) ? "區域" : DataCentre.Instance.LoginInfo.Zone);
                    Address = DataCentre.Instance.LoginInfo.Address;
                    IDNum = DataCentre.Instance.LoginInfo.IDNum;
                    // When IsAny reports no stored ID type, the first entry of IDNumOptions is
                    // used as the default.
                    IDNumType = (DataCentre.Instance.LoginInfo.IDNumType.IsAny() ? DataCentre.Instance.LoginInfo.IDNumType : DataCentre.Instance.IDNumOptions[0]);
                    IsMemberModify = false;
                    // RefreshFavorite is async void and is not awaited, so favourites load
                    // alongside the card request below.
                    RefreshFavorite();
                    // Without refresh, Request0701 returns null once cards are already loaded, so
                    // the token check below runs only when a real reply came back.
                    var response = await Request0701();
                    HideLoading();
                    //顯示
                    if(response is ResponseBase && response.message.Contains("token"))
                    {
                        // A token-related message means the session was taken over. Confirming
                        // navigates to an absolute URI, which replaces the navigation stack with
                        // the login page.
                        DataCentre.Instance.ToastMessage(response);
                        var result = await PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消");
                        if (result)
                        {
                            await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                        }
                    }
                }
                catch (Exception ex) { }
            });
            #endregion 集中的Request

            // Does nothing unless a profile property changed since the last load.
            UpdateUserCommand = new DelegateCommand(async () =>
            {
                try
                {
                    if (IsMemberModify)
                    {
                        //檢驗是否包含語法或反斜線
                        if (Address.Contains("<") ||
                            Address.Contains("|") ||
                            Address.Contains("/") ||
                            Address.Contains("@") ||
                            Address.Contains("%") ||
                            Address.Contains("putDouble"))
                        {
                            // Rejects the address before any request is sent if it contains any of
                            // the listed characters or the "putDouble" text.
                            await PageDialogService.DisplayAlertAsync("", "地址內容不可以包含特定的特殊字", "確認");
                            return;
                        }
                        //不為空的檢驗
                        var checkCity = City == "縣市" ? "" : City;
                        // All-or-nothing rule for the address group: all three parts empty or all
                        // three filled. For example, a chosen city with zone still "區域" and an
                        // empty address passes the first clause and fails the second, so the alert
                        // is shown.
                        var checkZone = Zone == "區域" ? "" : Zone;
                        if ((Address.IsAny() || checkCity.IsAny() || checkZone.IsAny()) &&
                            (Address.IsEmpty() || checkCity.IsEmpty() || checkZone.IsEmpty()))

                        {
                            await PageDialogService.DisplayAlertAsync("", "縣市、鄉鎮地區、地址內容必須完整輸入", "確認");
                            return;
                        }
                        // The ID number is checked only for the first ID type and only when one
                        // was entered. CheckID writes its explanation into checkIDResult, after
                        // the prefix already placed there.
                        if (IDNumType == DataCentre.Instance.IDNumOptions[0] && IDNum.IsAny())
                        {
                            var checkIDResult = "身分證輸入需調整:";
                            if (!IDNum.CheckID(ref checkIDResult))
                            {
                                await PageDialogService.DisplayAlertAsync("", checkIDResult, "確認");
                                return;
                            }
                        }
                        //進行更新會員資料
                        ITB_O_0111R result = await ApiCentre.Instance.Request0111(
                            new ITB_O_0111() { email = Email, name = Name, 
                                sex = Gender == "男" ? "1" : "2", birthday = $"{Birthday.Year}/{Birthday.Month.ToString().PadLeft(2, '0')}/{Birthday.Day.ToString().PadLeft(2, '0')}", 
                                city = City == "縣市" ? "" :  City, district = Zone == "區域" ? "" : Zone, 
                                address = Address, idKind = DataCentre.Instance.LoginInfo.ConvertIDNumFromViewtoAPI(IDNumType), idNum = IDNum });
                        //修改Local資料
                        if (result.result == "0")
                        {
                            // LoginInfo is updated only when the API reports "0". The toast at the
                            // end is shown whatever the result.
                            DataCentre.Instance.LoginInfo.Name = Name;
                            DataCentre.Instance.LoginInfo.Email = Email;
                            DataCentre.Instance.LoginInfo.Gender = Gender == "男" ? "1" : "2";
                            // Stored as yyyy/MM/dd, the same form as the request and the form
                            // AppearingCommand parses. For example, May 7 is sent as "1990/05/07".
                            DataCentre.Instance.LoginInfo.Birthday = Birthday.ToString("yyyy/MM/dd");
                            // The placeholder-free values are saved, so the next appearance shows
                            // the placeholders again for empty parts.
                            DataCentre.Instance.LoginInfo.City = checkCity;
                            DataCentre.Instance.LoginInfo.Zone = checkZone;
                            DataCentre.Instance.LoginInfo.Address = Address;
                            DataCentre.Instance.LoginInfo.IDNumType = IDNumType;
                            DataCentre.Instance.LoginInfo.IDNum = IDNum;
                        }
                        DataCentre.Instance.ToastMessage(result);
                    }
                }
                catch (Exception ex) { }
            });

            // "確認" is the action sheet's cancel button, so choosing it, or getting an empty
            // result, leaves the gender unchanged. A chosen gender is written into LoginInfo at
            // once as "1" or "2", separately from UpdateUserCommand.
            GenderCommand = new DelegateCommand(async () =>
            {
                try
                {
                    //處理從Picker上判斷性別帶給顯示
                    string result = null;
                    result = await pageDialogService.DisplayActionSheetAsync("請選擇性別", "確認", null, new[] { "男", "女" });
                    if (!String.IsNullOrEmpty(result) && result != "確認")
                    {
                        Gender = result;
                        DataCentre.Instance.LoginInfo.Gender = Gender == "男" ? "1" : "2";
                    }
                }
                catch (Exception ex) { }
            });
            // Choosing a city clears Zone, because the zone list depends on the city.
            CityCommand = new DelegateCommand(async () =>
            {
                try
                {
                    string result = null;
                    result = await pageDialogService.DisplayActionSheetAsync(
                            "請選居住城市", "確認", null, _addressModel.GetCityList().ToArray());
                    if (result != "確認")
                    {
                        City = result;
                        Zone = "";
                    }
                }
                catch (Exception ex) { }
            });
            // Lists only the areas that AddressProvider returns for the current City.
            ZoneCommand = new DelegateCommand(async () =>
            {
                try
                {
                    string result = null;
                    result = await pageDialogService.DisplayActionSheetAsync(
                            "請選鄉鎮縣市", "確認", null, _addressModel.GetAreaListByCityName(City).ToArray());
                    if (result != "確認")
                    {
                        Zone = result;
                    }
                }
                catch (Exception ex) { }
            });
            // Opens the member deletion page on top of this one.
            DeleteMemberCommand = new DelegateCommand(async () =>
            {
                await NavigationService.NavigateAsync("Page_5_8_1");
            });
            // Opens the password change page on top of this one.
            ModifyPasswordCommand = new DelegateCommand(async () =>
            {
                await NavigationService.NavigateAsync("Page_5_5_2");
            });
            // Offers the ID types from IDNumOptions; any choice other than "確認" becomes IDNumType.
            IDNumTypeCommand = new DelegateCommand(async () =>
            {
                string result = null;
                result = await pageDialogService.DisplayActionSheetAsync("", "確認", null, DataCentre.Instance.IDNumOptions);
                if (result != "確認")
                {
                    IDNumType = result;
                }
            });

            #region 信用卡

            // The command parameter must be a card item, otherwise nothing happens. After the user
            // confirms, the card is deleted by its cardToken, and on "0" the list is reloaded with
            // refresh set, bypassing the early return in Request0701.
            DeleteCreditCardCommand = new DelegateCommand<object>(async (obj) =>
            {
                try
                {
                    var item = obj as ITB_O_0701R_Data;
                    if (item is null) { return; }
                    var result = await PageDialogService.DisplayAlertAsync("刪除信用卡", $"刪除 {item.cardNumber} 信用卡", "確認", "取消");
                    if (result)
                    {
                        var response = await ApiCentre.Instance.Request0703(item.cardToken);
                        if (response.result == "0")
                        {
                            var result2 = await Request0701(true);
                            if (result2.message.Contains("token"))
                            {
                                DataCentre.Instance.ToastMessage(response);
                                result = await PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消");
                                if (result)
                                {
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                                }
                            }
                        }
                    }
                }
                catch (Exception ex) { }
            });
            // Request0702 supplies cardAuthUrl. IsBinding is cleared before the page opens, so the
            // URL handler treats "Card/Index" as a reason to leave only after a failure.
            AddCreditCardCommand = new DelegateCommand(async () =>
            {
                try
                {
                    ShowLoading();
                    var response = await ApiCentre.Instance.Request0702();
                    HideLoading();
                    if (await VerifyResponse(response, true))
                    {
                        IsBinding = false;
                        OpenUrl(response.cardAuthUrl);
                    }
                }
                catch (Exception ex) { }
            });

            #endregion

            #region 我的最愛
            // Toggles delete mode only when there are favourites; otherwise a toast says there are
            // none.
            EditCommand = new DelegateCommand(() =>
            {
                try
                {
                    if (FavoriteObjects.Any())
                    {
                        DeleteVisible = !DeleteVisible;
                    }
                    else
                    {
                        DataCentre.Instance.ToastMessage("您目前沒有任何最愛路線", false);
                    }
                }
                catch (Exception) { }

            });
            // Leaves delete mode before opening the page for adding a route.
            NewCommand = new DelegateCommand(async () =>
            {
                try
                {
                    DeleteVisible = false;
                    await NavigationService.NavigateAsync("Page_5_4_3");
                }
                catch (Exception) { }

            });
            // Fetches the server's favourites and sends the ids missing from the local list. For
            // example, server ids [1,2,3] and local ids [1,3] give [2]. Delete mode ends even when
            // a step throws, because the reset comes after the catch.
            DeleteConfirmCommand = new DelegateCommand(async () =>
            {
                try
                {
                    ShowLoading();

                    var myFavorites = await ApiCentre.Instance.Request0113();
                    var myFavorites3 = myFavorites.list.Select(s => s.id).ToList();
                    var myFavorites1 = FavoriteObjects.Select(s => s.id).ToList();
                    var diffResult = myFavorites3.Except(myFavorites1).ToList();
                    await ApiCentre.Instance.Request0116(diffResult);

                    HideLoading();
                }
                catch (Exception) { HideLoading(); }
                DeleteVisible = false;
            });
            // In delete mode a tap removes the ticket. Otherwise IsFuctionEnable acts as a
            // two-second lock that ignores repeated taps while the route search page opens.
            TicketClickedCommand = new DelegateCommand<object>(async (obj) =>
            {
                try
                {
                    if (DeleteVisible)
                    {
                        DeleteCommand.Execute(obj);
                    }
                    else if (IsFuctionEnable)
                    {
                        IsFuctionEnable = false;
                        if (obj is FavoriteObject item)
                        {
                            NavigationParameters navigationParameters = new NavigationParameters();
                            // Passes the raw station names, before the "&" to "/" replacement made
                            // for display.
                            navigationParameters.Add("StartingPointData", new PotitionData() { PositionName = item.RawStartStation });
                            navigationParameters.Add("DestinationData", new PotitionData() { PositionName = item.RawEndStation });
                            navigationParameters.Add("CompID", item.CompID);
                            await NavigationService.NavigateAsync("Page_2_1_1", navigationParameters);
                        }
                        await Task.Delay(2000);
                        IsFuctionEnable = true;
                    }
                }
                catch (Exception) { }


            });
            // Builds a new collection without the item's id, so every entry sharing that id goes.
            // The empty-state flag is updated to match.
            DeleteCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                    if (obj is FavoriteObject item)
                    {
                        FavoriteObjects = FavoriteObjects.Where(f => f.id != item.id).ToList().ToObservableCollection();
                        IsFavoriteRoutesEmpty = !FavoriteObjects.Any();
                    }
                }
                catch (Exception) { }
            });
            #endregion

            #region WebAppSetting
            // Subscribes to the shared DataCentre event and watches URL text changes on the
            // card-binding web page.
            // Only the newest view model of this page watches the web view: the earlier ones would
            // act on the same URL again.
            DataCentre.Instance.PageWebNavigation -= _pageWebNavigation;
            // The lambda captures this instance, so later instances replace it. Only
            // TextChangedEventArgs from the web view's URL text are handled.
            DataCentre.Instance.PageWebNavigation += _pageWebNavigation = async (s, e) =>
            {
                try
                {
                    if (e is TextChangedEventArgs args)
                    {
                        // A success URL or the custom scheme text ends binding by going back, once
                        // per guard window.
                        if (args.NewTextValue.Contains("Card/Success?") ||
                            args.NewTextValue.Contains("tbswdt://"))
                        {
                            //防止多次客請求
                            if (WebViewBackProcessing == false)
                            {
                                // The flag is set before awaiting and cleared a second after the
                                // back navigation, so repeated text changes in between are
                                // ignored.
                                WebViewBackProcessing = true;
                                await NavigationService.GoBackAsync();
                                await Task.Delay(1000);
                                WebViewBackProcessing = false;
                            }
                        }
                        else if (args.NewTextValue.Contains("Card/Fail?"))
                        {
                            // Marks a failed attempt so the next "Card/Index" URL sends the user
                            // back.
                            IsBinding = true;
                        }
                        else if (IsBinding && args.NewTextValue.Contains("Card/Index"))
                        {
                            //防止多次客請求
                            if (WebViewBackProcessing == false)
                            {
                                WebViewBackProcessing = true;
                                await NavigationService.GoBackAsync();
                                await Task.Delay(1000);
                                WebViewBackProcessing = false;
                            }
                        }
                    }
                }
                catch (Exception) { }


            };
            #endregion

        }




        #endregion

        /// <summary>
        /// Applies the "TabPosition" parameter only when it holds an int; other values are ignored.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                base.OnNavigatedTo(parameters);
                if (parameters.ContainsKey("TabPosition"))
                {
                    if (parameters["TabPosition"] is int position)
                    {
                        TabPosition = position;
                    }
                }
            }
            catch (Exception) { }
        }

        #region 信用卡
        /// <summary>
        /// 取得使用者的信用卡資料
        /// </summary>
        /// <returns></returns>
        public async Task<ITB_O_0701R> Request0701(bool refresh = false)
        {
            // Returns null without a request when cards are cached and refresh is false. It also
            // returns null when verification fails or an exception occurs, with the loading
            // indicator hidden on those paths.
            try
            {
                if (!refresh && CreditCards.Any())
                {
                    return null;
                }
                ShowLoading();
                var result = await ApiCentre.Instance.Request0701();
                if (await VerifyResponse(result, true))
                {
                    // The collection is swapped for a new one built from the reply's list.
                    CreditCards = new ObservableCollection<ITB_O_0701R_Data>(result.list);
                    //顯示
                    IsCreditCardsEmpty = !CreditCards.Any();
                    HideLoading();
                    return result;
                };
            }
            catch (Exception) { }
            HideLoading();
            return null;
        }

        #endregion

        #region 我的最愛
        /// <summary>
        /// Rebuilds FavoriteObjects from the server list. Week codes are translated through
        /// repeatMap, and unknown codes are shown as they are. "&amp;" in station names becomes "/"
        /// for display, while the raw names are kept for navigation. Missing logos and company
        /// names fall back to "icon_company_all" and "所有業者".
        /// </summary>
        public async void RefreshFavorite()
        {
            try
            {
                var myFavorites = await ApiCentre.Instance.Request0113();
                // Built on every call; its keys are the weekday codes the server sends in week.
                var repeatMap = new Dictionary<string, string>();
                repeatMap.Add("MON", "週一");
                repeatMap.Add("TUE", "週二");
                repeatMap.Add("WED", "週三");
                repeatMap.Add("THU", "週四");
                repeatMap.Add("FRI", "週五");
                repeatMap.Add("SAT", "週六");
                repeatMap.Add("SUN", "週日");
                FavoriteObjects = (from s in myFavorites.list
                                   select new FavoriteObject
                                   {
                                       id = s.id,
                                       RawStartStation = s.begStnName,
                                       RawEndStation = s.endStnName,
                                       StartStation = s.begStnName.Replace("&","/"),
                                       EndStation = s.endStnName.Replace("&", "/"),
                                       Logo = string.IsNullOrEmpty(s.compLogo) ? "icon_company_all" : s.compLogo,
                                       TransportName = (string.IsNullOrEmpty(s.compName)) ? "所有業者" : s.compName,
                                       Time = s.schTime,
                                       Date = repeatMap.ContainsKey(s.week) ? repeatMap[s.week] : s.week,
                                       CompID = s.compId,
                                       StationNameWidth = 10
                                   }).ToList().ToObservableCollection();
                // Sets the empty-state flag after the new list is in place.
                IsFavoriteRoutesEmpty = !FavoriteObjects.Any();
            }
            catch (Exception) { }

        }

        #endregion
    }
}
