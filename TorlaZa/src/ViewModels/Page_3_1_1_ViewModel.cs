/*
 * A product-browsing page: it loads the category tabs, and for the selected tab it loads banners
 * and one page of products. Banners come from Request0802 and products from Request0803, and the
 * two requests run in parallel. Both refresh methods read CurrentTabData, and product loading also
 * reads CurrentPage, so each caller sets these before refreshing. Tapping a tab resets to page 1
 * and reloads both lists, while next and previous move CurrentPage and reload only products. On a
 * back navigation the page either forwards to a page named in the parameters or reloads products
 * if the list was cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using PRISALIN.Support;

namespace TorlaZa.ViewModels
{
    public class Page_3_1_1_ViewModel : Page_Base_ViewModel
    {
        #region - 顯示控制 -
        /// <summary>
        /// Backing field for IsShopEmpty, which RefreshShopData sets after each successful product
        /// load.
        /// </summary>
        private bool _IsShopEmpty;
		#endregion


        #region - 資料 -
        /// <summary>
        /// The selected tab, whose id is sent with both the banner and the product requests. It
        /// stays null until OnNavigatedTo or TopTabCommand sets it; a refresh before then throws
        /// inside its try and returns false.
        /// </summary>
        private ITB_O_0801R_Data CurrentTabData { get; set; }


        /// <summary>
        /// Starts transparent and is replaced by the selected tab's hex color.
        /// </summary>
        private Color _topBarColor = Color.Transparent;
        public Color TopBarColor
        {
            get { return _topBarColor; }
            set
            {
                SetProperty(ref _topBarColor, value);
            }
        }


        /// <summary>
        /// Tabs from Request0801; each tab's size field is rewritten to mark which tab is selected.
        /// </summary>
        private ObservableCollection<ITB_O_0801R_Data> _tobTabs = new ObservableCollection<ITB_O_0801R_Data>();
        public ObservableCollection<ITB_O_0801R_Data> TobTabs
        {
            get { return _tobTabs; }
            set
            {
                SetProperty(ref _tobTabs, value);
            }
        }


        private ObservableCollection<ITB_O_0802R_Data> _banners = new ObservableCollection<ITB_O_0802R_Data>();
        public ObservableCollection<ITB_O_0802R_Data> Banners
        {
            get { return _banners; }
            set
            {
                SetProperty(ref _banners, value);
            }
        }


        private ObservableCollection<ITB_O_0803R_Data> _productItems = new ObservableCollection<ITB_O_0803R_Data>();
        public ObservableCollection<ITB_O_0803R_Data> ProductItems
        {
            get { return _productItems; }
            set
            {
                SetProperty(ref _productItems, value);
            }
        }


        /// <summary>
        /// RefreshBannerData sets BasicSpace * 218 when banners exist and 0.1 when the list is
        /// empty. For example, a BasicSpace of 1.5 gives a height of 327.
        /// </summary>
        private double _BannerHeight = 0.1;
        public double BannerHeight
        {
            get { return _BannerHeight; }
            set
            {
                SetProperty(ref _BannerHeight, value);
            }
        }

        public ICommand CartCommand { get; set; }

        public ICommand TopTabCommand { get; set; }

        public ICommand ProductCommand { get; set; }


        /// <summary>
        /// One-based page number sent to Request0803 as a string; it is reset to 1 whenever a tab
        /// is chosen.
        /// </summary>
        private int _CurrentPage = 1;
        public int CurrentPage
        {
            get { return _CurrentPage; }
            set
            {
                SetProperty(ref _CurrentPage, value);
            }
        }


        public bool IsShopEmpty
        {
            get { return _IsShopEmpty; }
            set
            {
                SetProperty(ref _IsShopEmpty, value);
            }
        }


        /// <summary>
        /// Copied from the product response's isEnd; NextCommand does nothing while it is true.
        /// Starting true blocks paging until a page has loaded.
        /// </summary>
        private bool _IsEnd = true;
        public bool IsEnd
        {
            get { return _IsEnd; }
            set
            {
                SetProperty(ref _IsEnd, value);
            }
        }

        /// <summary>
        /// True only when the loaded page is page 1.
        /// </summary>
        private bool _IsStart = true;
        public bool IsStart
        {
            get { return _IsStart; }
            set
            {
                SetProperty(ref _IsStart, value);
            }
        }


        public ICommand NextCommand { get; set; }

        public ICommand PreviousCommand { get; set; }
        #endregion





        #region - Constructors -
        public Page_3_1_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "旅運探索";



            //進入
            AppearingCommand = new DelegateCommand(async () =>
            {
                // A product tap clears IsFuctionEnable before it navigates; coming back enables
                // the taps again.
                IsFuctionEnable = true;
            });

            //商品訂購
            CartCommand = new DelegateCommand(async () =>
            {
                try
                {
                    if (IsLogin)
                    {
                        // Emptying the list before leaving makes the Back branch of OnNavigatedTo
                        // reload products on return.
                        ProductItems = new ObservableCollection<ITB_O_0803R_Data>();
                        await NavigationService.NavigateAsync("Page_3_2_2");
                    }
                    else
                    {
                        // DisplayAlertAsync returns true when the first button is chosen, which
                        // leads to the login page.
                        if (await PageDialogService.DisplayAlertAsync("", "您需要先登入會員才能繼續訂購商品", "註冊或登入", "取消"))
                        {
                            await NavigationService.NavigateAsync("Page_0_1_1");
                        }

                        return;
                    }

                }
                catch (Exception)
                {
                    
                }

            });



            //分類頁籤指令
            TopTabCommand = new DelegateCommand<object>(async (obj) =>
            {

                try
                {
                    // Any argument that is not a tab is ignored.
                    if (obj is ITB_O_0801R_Data topTab)
                    {
                        CurrentTabData = topTab;
                        TopBarColor = Color.FromHex(CurrentTabData.color);

                        // All is used only for its side effect: the predicate always returns true,
                        // so every tab is visited. The chosen tab gets fontSizeLarge and all
                        // others get fontSizeMedium.
                        TobTabs.All((def) => {

                            def.size = (def.id == topTab.id) ? (double)Application.Current.Resources["fontSizeLarge"] : (double)Application.Current.Resources["fontSizeMedium"];

                            return true;
                        });


                        // Reset before refreshing because RefreshShopData reads CurrentPage.
                        CurrentPage = 1;
                        // Both requests start before the loading indicator and run at the same
                        // time. Each refresh catches its own exceptions and returns false, so
                        // WhenAll completes normally even when one of them fails.
                        var tasks = new List<Task>();
                        tasks.Add(RefreshBannerData());
                        tasks.Add(RefreshShopData());

                        ShowLoading();

                        await Task.WhenAll(tasks).ConfigureAwait(false);

                        HideLoading();
                    }
                }
                catch (Exception)
                {
                    // Reached for errors outside the refreshes, such as a bad hex color or a
                    // resource that is not a double.
                    HideLoading();
                }

            });



            //購買指令
            ProductCommand = new DelegateCommand<object>(async (obj) =>
            {
                if (obj is ITB_O_0803R_Data product)
                {

                    // Taps are ignored while IsFuctionEnable is false, so a quick double tap opens
                    // the product page once.
                    if (!IsFuctionEnable) {
                        return;
                    }
                    // The flag is cleared before navigating; AppearingCommand sets it back to
                    // true.
                    IsFuctionEnable = false;

                    var param = new NavigationParameters();
                    // The product page receives only the product id under the key "id".
                    param.Add("id", product.id);

                    await NavigationService.NavigateAsync("Page_3_1_2", param);
                }
            });



            //下一頁
            NextCommand = new DelegateCommand(async () => {

                try
                {
                    if (!IsEnd)
                    {
                        // Incremented before the refresh because RefreshShopData reads it.
                        CurrentPage++;
                        ShowLoading();
                        await RefreshShopData();
                        HideLoading();
                    }

                }
                catch (Exception) { }

            });


            //上一頁
            PreviousCommand = new DelegateCommand(async () => {

                try
                {

                    // Keeps the page from going below 1.
                    if (CurrentPage > 1)
                    {
                        CurrentPage--;
                        ShowLoading();
                        await RefreshShopData();
                        HideLoading();
                    }

                }
                catch (Exception) { }

            });
        }
        #endregion



        #region - Methods -
        /// <summary>
        /// 更新廣告資料
        /// </summary>
        /// <returns></returns>
        public async Task<bool> RefreshBannerData()
        {

            try
            {

                var response = await ApiCentre.Instance.Request0802(CurrentTabData.id);
                // A result of "0" means success; any other result is shown through ToastMessage
                // and the current banners are kept.
                if (response.result == "0")
                {
                    // Any banner gives the full height; an empty list collapses the area to 0.1.
                    BannerHeight = response.list.Any() ? DataCentre.Instance.BasicSpace * 218 : 0.1;
                    Banners = new ObservableCollection<ITB_O_0802R_Data>(response.list);
                }
                else
                {
                    DataCentre.Instance.ToastMessage(response);
                }
                // Returns true even when the server reports an error; false means an exception was
                // thrown.
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }


        /// <summary>
        /// 更新商品資料
        /// </summary>
        /// <returns></returns>
        public async Task<bool> RefreshShopData()
        {

            try
            {

                // Sends the tab id and the current page, for example tab id "5" with page "2".
                var response = await ApiCentre.Instance.Request0803(CurrentTabData.id, CurrentPage.ToString());
                if (response.result == "0")
                {
                    //更新資料                    
                    if (response.list.Count > 0)
                    {
                        ProductItems = new ObservableCollection<ITB_O_0803R_Data>(response.list);
                    }
                    else
                    {
                        ProductItems = new ObservableCollection<ITB_O_0803R_Data>(response.list);
                    }

                    // Set from the list that was just assigned, so an empty page shows the empty
                    // state.
                    IsShopEmpty = !ProductItems.Any();
                    // The paging flags change one second after the list has been replaced.
                    await Task.Delay(1000);
                    IsEnd = response.isEnd;
                    // IsStart follows the requested page; it is true only when CurrentPage is 1.
                    IsStart = (CurrentPage == 1);
                }
                else
                {
                    DataCentre.Instance.ToastMessage(response);
                }
                // True means no exception was thrown, whatever the server result was.
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
        #endregion




        #region - Overrides -
        /// <summary>
        /// Any requested category is handled first, then the navigation mode chooses between a full
        /// load and the back handling.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);



            // Stays empty when no category_id string was passed.
            string _category_id = "";
            if (parameters.ContainsKey("category_id"))
            {
               var id = parameters["category_id"] as string;
               if(id != null)
                {
                    _category_id = id;
                    // Tabs are already loaded on a return visit, so the matching tab is selected
                    // at once through TopTabCommand. On a first visit the list is empty, and the
                    // choice is made after the tabs load below.
                    if (TobTabs != null && TobTabs.Any())
                    {
                        var def = TobTabs.FirstOrDefault((f) => {
                            return (f.id == _category_id);
                        });
                        if (def != null)
                        {
                            TopTabCommand.Execute(def);
                        }
                    }
                }
            }



            // A new navigation loads the tab list, then banners and products for the chosen tab.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {

                try
                {
                    // The indicator covers the tab request and is shown again around the two
                    // refreshes.
                    ShowLoading();
                    var result = await ApiCentre.Instance.Request0801();
                    HideLoading();
                    if (result.result == "0")
                    {
                        // An empty tab list leaves the banners and products unloaded.
                        if (result.list.Any())
                        {
                            TobTabs = result.list.ToObservableCollection();

                            // A requested category picks its matching tab; with no match, or with
                            // no category, the first tab is used.
                            if (_category_id.IsAny())
                            {
                                var def = TobTabs.FirstOrDefault((f) => {
                                    return (f.id == _category_id);
                                });
                                if (def != null)
                                {
                                    CurrentTabData = def;
                                    // Only the chosen tab's size is set here, which marks it as
                                    // selected.
                                    CurrentTabData.size = (double)Application.Current.Resources["fontSizeLarge"];
                                    TopBarColor = Color.FromHex(CurrentTabData.color);
                                }
                                else
                                {
                                    CurrentTabData = TobTabs[0];
                                    CurrentTabData.size = (double)Application.Current.Resources["fontSizeLarge"];
                                    TopBarColor = Color.FromHex(CurrentTabData.color);
                                }
                            }
                            else
                            {
                                CurrentTabData = TobTabs[0];
                                CurrentTabData.size = (double)Application.Current.Resources["fontSizeLarge"];
                                TopBarColor = Color.FromHex(CurrentTabData.color);
                            }

                            // The same parallel banner and product load that TopTabCommand runs.
                            var tasks = new List<Task>();
                            tasks.Add(RefreshBannerData());
                            tasks.Add(RefreshShopData());

                            ShowLoading();

                            await Task.WhenAll(tasks).ConfigureAwait(false);

                            HideLoading();


                        }
                    }
                    else
                    {
                        DataCentre.Instance.ToastMessage(result);
                    }

                }
                catch (Exception)
                {
                    HideLoading();
                }


            }
            else if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                // A page returning here can name a further page under NavitationTarget, and this
                // page forwards there at once.
                if (parameters.ContainsKey("NavitationTarget"))
                {
                    var target = parameters["NavitationTarget"] as string;
                    if (target != null)
                    {
                        // Clearing the list makes the product check below reload products when the
                        // user comes back.
                        ProductItems = new ObservableCollection<ITB_O_0803R_Data>();
                        await NavigationService.NavigateAsync(target);
                        return;
                    }
                }


                // The list is empty after the cart or forward navigation cleared it, so products
                // are fetched again.
                if (!ProductItems.Any())
                {
                    RefreshShopData();
                }
            }
        }
        #endregion
    }
}
