/*
 * Runs a coupon list screen that has type tabs (Tabs, configs 1 and 2) and status tabs
 * (CouponTabsList: A, E and D, plus R for type 2 only). Each load calls Request0126 with the
 * current type, a six-month window ending at FilterTime and a page number, then stores the
 * response in CouponResult. Setting CouponResult filters that response into DataList by the
 * selected status tab. Changing the type or FilterTime reloads page 1 through OnPropertyChanged,
 * while switching the status tab only re-filters the response already held. Tapping a usable
 * coupon opens Page_7_2_2 with that coupon attached.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;
using Device = Xamarin.Forms.Device;

namespace TorlaZa.ViewModels
{
    public class Page_7_2_1_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// Set to the clock time when the view model is built. It is the end of the query window,
        /// and assigning it reloads page 1 through OnPropertyChanged.
        /// </summary>
        private DateTime _FilterTime = DateTime.Now;
        public DateTime FilterTime
        {
            get { return _FilterTime; }
            set { SetProperty(ref _FilterTime, value); }
        }

        private ObservableCollection<TabObject> _Tabs = new ObservableCollection<TabObject>();
        public ObservableCollection<TabObject> Tabs
        {
            get { return _Tabs; }
            set { SetProperty(ref _Tabs, value); }
        }

        /// <summary>
        /// Holds the Config of the selected type tab and is sent as the type argument of
        /// Request0126. Setting it through the property makes OnPropertyChanged rebuild the status
        /// tabs and reload.
        /// </summary>
        private string _CurrentTab = "1";
        public string CurrentTab
        {
            get { return _CurrentTab; }
            set { SetProperty(ref _CurrentTab, value); }
        }

        private ObservableCollection<TabObject> _CouponTabsList = new ObservableCollection<TabObject>();
        public ObservableCollection<TabObject> CouponTabsList
        {
            get { return _CouponTabsList; }
            set { SetProperty(ref _CouponTabsList, value); }
        }

        /// <summary>
        /// Replaced by a new collection on each filter, so bindings see a property change rather
        /// than item-level changes.
        /// </summary>
        private ObservableCollection<TabObject> _DataList = new ObservableCollection<TabObject>();
        public ObservableCollection<TabObject> DataList
        {
            get { return _DataList; }
            set { SetProperty(ref _DataList, value); }
        }

        /// <summary>
        /// Set in DisplayDataByTab: true when the filtered list has no items, for example on the R
        /// tab when the response has no coupons with status R.
        /// </summary>
        private bool _IsDataEmpty;
        public bool IsDataEmpty
        {
            get { return _IsDataEmpty; }
            set { SetProperty(ref _IsDataEmpty, value); }
        }

        /// <summary>
        /// Setting this always re-runs DisplayDataByTab, even with the same object, because the
        /// call sits outside SetProperty.
        /// </summary>
        private ITB_O_0126R _CouponResult;
        public ITB_O_0126R CouponResult
        {
            get { return _CouponResult; }
            set
            {
                SetProperty(ref _CouponResult, value);

                DisplayDataByTab();
            }
        }

        public ICommand TabCommand { get; set; }

        public ICommand CouponTabsCommand { get; set; }

        public ICommand DataCommand { get; set; }

        /// <summary>
        /// Page number of the last successful load. The setter derives ProductIsStart, so page 1 or
        /// lower disables the previous-page action.
        /// </summary>
        private int _ProductPageIndex = 1;
        public int ProductPageIndex
        {
            get { return _ProductPageIndex; }
            set
            {
                SetProperty(ref _ProductPageIndex, value);

                ProductIsStart = value <= 1;
            }
        }

        private bool _ProductIsStart = true;
        public bool ProductIsStart
        {
            get { return _ProductIsStart; }
            set { SetProperty(ref _ProductIsStart, value); }
        }

        /// <summary>
        /// Starts true, so the next-page action does nothing until the first response reports
        /// isEnd.
        /// </summary>
        private bool _ProductIsEnd = true;
        public bool ProductIsEnd
        {
            get { return _ProductIsEnd; }
            set { SetProperty(ref _ProductIsEnd, value); }
        }

        public ICommand ProductPageCommand { get; set; }

        public Page_7_2_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;

            Title = "優惠券夾";

            // Each time the page appears, it resets to type 1, status tab A and page 1, so any
            // earlier page position is lost.
            AppearingCommand = new DelegateCommand(async () =>
            {
                // A coupon tap clears IsFuctionEnable before it navigates; coming back enables
                // the taps again.
                IsFuctionEnable = true;
                try
                {
                    // The type starts over with the tabs; set without the change handler, which
                    // would load the list a second time.
                    _CurrentTab = "1";
                    Tabs = new ObservableCollection<TabObject>
                    {
                        new TabObject { Index = 0, Title = "優惠兌換", Config = "1", IsSelected = true },
                        new TabObject { Index = 1, Title = "商品自取", Config = "2" },
                    };

                    // These tabs are built without selection colors. The Execute(0) call below
                    // applies the colors and re-filters any response still held from an earlier
                    // visit until the reload below replaces it.
                    CouponTabsList = new ObservableCollection<TabObject>
            {
                new TabObject{Index =0, Title = "可使用",Config = "A", IsSelected = true},
                new TabObject{Index =1, Title = "已兌換",Config = "E", },
                new TabObject{Index =2, Title = "已過期",Config = "D", }
            };

                    CouponTabsCommand.Execute(0);

                    // Loads page 1 for type 1; if this throws, the exception is swallowed and the
                    // list shown before stays in place.
                    await RefreshCouponData(1);
                }
                catch (Exception ex)
                {

                }
            });

            // Selects the tapped type tab by Index, then sets CurrentTab to its Config.
            // OnPropertyChanged reacts to that change by rebuilding the status tabs and reloading
            // page 1.
            TabCommand = new DelegateCommand<TabObject>(obj =>
            {
                try
                {
                    // All is used as a loop here: the lambda returns true so every tab is visited,
                    // whereas returning false would stop at that tab.
                    Tabs.All(def =>
                    {
                        def.IsSelected = (def.Index == obj.Index);
                        return true;
                    });

                    CurrentTab = obj.Config;
                }
                catch (Exception ex)
                {

                }
            });

            // Accepts either a tapped TabObject or a bare int index. A TabObject re-invokes this
            // command with its Index, so both paths end in the int branch, and any other argument
            // does nothing.
            CouponTabsCommand = new DelegateCommand<object>(obj =>
            {
                try
                {
                    var objTab = obj as TabObject;
                    if (objTab is TabObject)
                    {
                        CouponTabsCommand.Execute(objTab.Index);
                    }
                    else
                    {
                        if (obj is int)
                        {
                            int index = (int)obj;

                            CouponTabsList.All(def =>
                            {
                                // The selected tab gets white text on the colorMain resource; the
                                // others get colorMain text on a transparent background.
                                def.TitleColor = ((def.Index == index) ? Xamarin.Forms.Color.White : GetStaticResourceColor("colorMain"));
                                def.BackgroundColor = ((def.Index == index) ? GetStaticResourceColor("colorMain") : Xamarin.Forms.Color.Transparent);
                                def.IsSelected = (def.Index == index);
                                return true;
                            });

                            // Re-filters the held response without sending a request, so the
                            // status tabs switch instantly but show only the coupons of the page
                            // already loaded.
                            DisplayDataByTab();
                        }
                    }
                }
                catch (Exception)
                {
                    HideLoading();
                }
            });

            DataCommand = new DelegateCommand<TabObject>(async (obj) =>
            {
                try
                {
                    if (obj is TabObject)
                    {
                        var data = obj;

                        // Only items that carry an ITB_O_0126R_Data record react to taps, and
                        // among those only status A opens the detail page.
                        if (data.Data is ITB_O_0126R_Data)
                        {
                            var item = data.Data as ITB_O_0126R_Data;

                            if (item.status == "A")
                            {
                                // The flag is cleared before the await, so a second tap that
                                // arrives while navigation is still running returns here.
                                if (!IsFuctionEnable)
                                    return;
                                IsFuctionEnable = false;

                                // Page_7_2_2 reads this item back from the CouponDetail key in
                                // OnNavigatedTo.
                                await NavigationService.NavigateAsync("Page_7_2_2", new NavigationParameters
                                {
                                    {"CouponDetail", item }
                                });
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            });

            // The parameter must equal one of the two literal button texts exactly, so at most one
            // branch runs, and each branch is gated by the end or start flag. For example, on page
            // 2 the previous action loads page 1, and on success ProductIsStart turns true.
            ProductPageCommand = new DelegateCommand<string>(async (obj) =>
            {
                try
                {
                    if (obj == "下一頁" && !ProductIsEnd)
                    {
                        await RefreshCouponData(ProductPageIndex + 1);
                    }
                    if (obj == "上一頁" && !ProductIsStart)
                    {
                        await RefreshCouponData(ProductPageIndex - 1);
                    }
                }
                catch (Exception)
                {

                }
            });
        }

        private async System.Threading.Tasks.Task<bool> RefreshCouponData(int pageIndex)
        {
            try
            {
                ShowLoading("", "", true);
                // The window runs from six months before FilterTime up to FilterTime. AddMonths
                // clamps the day, so a day 31 moves to the last day of a shorter month.
                var result = await ApiCentre.Instance.Request0126(CurrentTab, FilterTime.AddMonths(-6), FilterTime, pageIndex);
                HideLoading();
                // A message containing token is handled as the session being taken over by another
                // login. Confirming the alert navigates to Page_0_1_1 by an absolute path, which
                // resets the navigation stack, and the list is left unchanged.
                if (result.message.Contains("token"))
                {
                    DataCentre.Instance.ToastMessage(result);
                    var re = await PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消");
                    if (re)
                    {
                        await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                    }
                    return true;
                }
                // Only a result of "0" updates paging and data. On any other result the page
                // number stays where it was, so a failed next-page request leaves the user on the
                // current page.
                if (result.result == "0")
                {
                    ProductPageIndex = pageIndex;
                    ProductIsEnd = result.isEnd;
                    CouponResult = result;
                }
                else
                {
                    DataCentre.Instance.ToastMessage(result);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Returns false only when an exception escapes; API-level failures still return
                // true.
                return false;
            }
        }

        /// <summary>
        /// Filters the held response by the Config of the selected status tab, and does nothing
        /// before the first successful load.
        /// </summary>
        private void DisplayDataByTab()
        {
            try
            {
                if (CouponResult is null)
                    return;

                var currentTypeTab = Tabs.Where(f => f.IsSelected)
                    .Select(s => s.Config).FirstOrDefault();

                var currentCouponTab = CouponTabsList.Where(f => f.IsSelected)
                    .Select(s => s.Config).FirstOrDefault();

                // Falls back to A when no status tab is marked selected.
                if (currentCouponTab == null)
                    currentCouponTab = "A";

                // Index is the position within the filtered list, not within the response. For
                // example, statuses A, E, A on tab A give the two A coupons the indexes 0 and 1.
                // Data keeps the original record for DataCommand.
                DataList = CouponResult.list.Where(f => f.status == currentCouponTab)
                .Select((s, i) => new TabObject
                {
                    Index = i,
                    Image = s.cpnPic,
                    Title = s.cpnName,
                    Description = $"使用期間 {s.exchangeDate}",
                    Data = s
                }).ToList().ToObservableCollection();

                IsDataEmpty = !DataList.Any();
            }
            catch { }
        }

        /// <summary>
        /// Runs the base handler first, then reacts to FilterTime and CurrentTab only. Because the
        /// handler is async void, its own try block is what catches errors from the awaited
        /// reloads.
        /// </summary>
        protected override async void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            try
            {
                string propertyName = args.PropertyName;

                if (propertyName == "FilterTime")
                {
                    await RefreshCouponData(1);
                }

                if (propertyName == "CurrentTab")
                {
                    // Each rebuild selects tab A with its colors set inline, because
                    // CouponTabsCommand is not run here. Type 2 adds the R tab as index 3, and any
                    // other value keeps the existing tabs but still reloads.
                    switch (CurrentTab)
                    {
                        case "1":
                            CouponTabsList = new ObservableCollection<TabObject>
                            {
                                new TabObject{Index =0, Title = "可使用",Config = "A", IsSelected = true, TitleColor = Xamarin.Forms.Color.White, BackgroundColor = GetStaticResourceColor("colorMain") },
                                new TabObject{Index =1, Title = "已兌換",Config = "E", },
                                new TabObject{Index =2, Title = "已過期",Config = "D", }
                            };
                            break;
                        case "2":
                            CouponTabsList = new ObservableCollection<TabObject>
                            {
                                new TabObject{Index =0, Title = "可使用",Config = "A", IsSelected = true, TitleColor = Xamarin.Forms.Color.White, BackgroundColor = GetStaticResourceColor("colorMain") },
                                new TabObject{Index =1, Title = "已兌換",Config = "E", },
                                new TabObject{Index =2, Title = "已過期",Config = "D", },
                                new TabObject{Index =3, Title = "已退貨",Config = "R", }
                            };
                            break;
                    }

                    // Always reloads from page 1, so switching type loses the page position.
                    await RefreshCouponData(1);
                }
            }
            catch { }
        }
    }
}
