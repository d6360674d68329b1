/*
 * Runs the shopping cart screen, with one tab per store that has items. On appearing it loads the
 * cart through Request0805, rebuilds Tabs with the first tab selected, and fills the selected
 * store's items, its free-shipping hint, the grand totals and a flattened per-store subtotal list;
 * when no tabs result, it loads add-on products through Request0813 instead. Tab taps either
 * switch the selected store, keeping TabPosition, CompanyConfig and the display properties in
 * step, or open the already-selected store's page. Each tab's Config holds a CartOptions label
 * until checkout swaps it for the option's code and passes the tabs on, while deleting an item
 * reruns the whole appearing load.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TorlaZa.Models;
using TorlaZa.Views;
using Utility.Toolbox.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TorlaZa.ViewModels
{
    public class Page_3_2_2_ViewModel : Page_Base_ViewModel
    {
        #region Properties

        #region 資料屬性
        /// <summary>
        /// Each read builds a new dictionary; keys are the labels offered in the config action
        /// sheet and kept in TabObject.Config, values are the codes substituted at checkout, e.g.
        /// "13時前" becomes "2".
        /// </summary>
        public Dictionary<string, string> CartOptions => new Dictionary<string, string>()
        {
                { "不指定", "1"},
                { "13時前", "2"},
                { "13時之後", "3"},
        };
        #endregion

        #region 一般屬性
        /// <summary>
        /// Written only by TabCommand, where every tab's Index is compared with it to pick the one
        /// selected and opaque tab.
        /// </summary>
        public int TabPosition { get; set; }

        /// <summary>
        /// Starts collapsed and is only flipped by SubtotalExpandCommand.
        /// </summary>
        bool _SubtotalExpand = false;
        public bool SubtotalExpand
        {
            get => _SubtotalExpand;
            set => SetProperty(ref _SubtotalExpand, value);
        }

        /// <summary>
        /// Sum over all tabs of each item's point value times its quantity; left as an empty string
        /// when that sum is 0 or below.
        /// </summary>
        string _TotalPoint = "";
        public string TotalPoint
        {
            get => _TotalPoint;
            set => SetProperty(ref _TotalPoint, value);
        }

        /// <summary>
        /// Server totalAmount plus totalShippingFee, turned into text.
        /// </summary>
        string _totalAmount = "";
        public string TotalAmount
        {
            get => _totalAmount;
            set => SetProperty(ref _totalAmount, value);
        }

        /// <summary>
        /// Red when the selected store's amount is strictly above its free_shipping threshold, grey
        /// otherwise, so an amount equal to the threshold stays grey.
        /// </summary>
        Color _FreeDeliverColor = Color.FromHex("#D8D8D8");
        public Color FreeDeliverColor
        {
            get => _FreeDeliverColor;
            set => SetProperty(ref _FreeDeliverColor, value);
        }

        string _FreeDeliverNote = "";
        public string FreeDeliverNote
        {
            get => _FreeDeliverNote;
            set => SetProperty(ref _FreeDeliverNote, value);
        }

        /// <summary>
        /// True when the selected store has no item rows, or after a load that produced no tabs.
        /// </summary>
        bool _IsDataEmpty = false;
        public bool IsDataEmpty
        {
            get => _IsDataEmpty;
            set => SetProperty(ref _IsDataEmpty, value);
        }

        /// <summary>
        /// Rebuilt on every appearing load, which drops earlier selection and Config choices; Index
        /// equals position because stores without items are filtered out before indexing, e.g.
        /// stores A (empty), B, C give B index 0 and C index 1.
        /// </summary>
        ObservableCollection<TabObject> _Tabs = new ObservableCollection<TabObject>();
        public ObservableCollection<TabObject> Tabs
        {
            get => _Tabs;
            set => SetProperty(ref _Tabs, value);
        }

        /// <summary>
        /// Holds the same TabObject instance as Tabs, not a copy; it is null after a load with no
        /// tabs.
        /// </summary>
        TabObject _CompanyConfig = new TabObject();
        public TabObject CompanyConfig
        {
            get => _CompanyConfig;
            set => SetProperty(ref _CompanyConfig, value);
        }

        ObservableCollection<ITB_O_0805R_Detail> _DetailList = new ObservableCollection<ITB_O_0805R_Detail>();
        public ObservableCollection<ITB_O_0805R_Detail> DetailList
        {
            get => _DetailList;
            set => SetProperty(ref _DetailList, value);
        }

        /// <summary>
        /// Mixes three kinds of SubTotalData rows in order: a store header, that store's product
        /// rows, then an optional shipping row.
        /// </summary>
        ObservableCollection<SubTotalData> _SubtotalList = new ObservableCollection<SubTotalData>();
        public ObservableCollection<SubTotalData> SubtotalList
        {
            get => _SubtotalList;
            set => SetProperty(ref _SubtotalList, value);
        }

        /// <summary>
        /// Filled only while the cart has no tabs; a later non-empty load leaves the old list in
        /// place.
        /// </summary>
        ObservableCollection<ProductObject> _productTabs = new ObservableCollection<ProductObject>();
        public ObservableCollection<ProductObject> ProductTabs
        {
            get => _productTabs;
            set => SetProperty(ref _productTabs, value);
        }

        bool _ShoppingStatusVisible = true;
        public bool ShoppingStatusVisible
        {
            get => _ShoppingStatusVisible;
            set => SetProperty(ref _ShoppingStatusVisible, value);
        }
        #endregion

        #region 命令屬性
        public ICommand CloseCommand { get; set; }
        public ICommand ContinueShoppingCommand { get; set; }
        public ICommand CheckoutCommand { get; set; }
        public ICommand ConfigCommand { get; set; }
        public ICommand OrderDeleteCommand { get; set; }
        public ICommand TabCommand { get; set; }
        public ICommand SubtotalExpandCommand { get; set; }
        public ICommand ProductCommand { get; set; }
        #endregion

        #endregion

        #region Ctor
        public Page_3_2_2_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            this.NavigationService = navigationService;
            this.PageDialogService = pageDialogService;

            this.Title = "";

            #region Init Commands
            // The loading overlay is hidden both after the request and in the catch, so a thrown
            // request or a null message still clears it.
            AppearingCommand = new DelegateCommand(async () =>
            {
                #region API 0805 購物車列表
                try
                {
                    ShowLoading();
                    var _data = await PRISALIN.Support.ApiCentre.Instance.Request0805();
                    HideLoading();

                    // Checked before result: a message mentioning the token is treated as a lost
                    // session, and accepting the alert resets the navigation stack to the login
                    // page.
                    if (_data.message.Contains("token"))
                    {
                        PRISALIN.Support.DataCentre.Instance.ToastMessage(_data);
                        if (await PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消"))
                        {
                            await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                        }
                    }
                    else if (_data.result == "0")
                    {
                        #region Set Tabs Property
                        // The first tab is selected at full opacity and the rest at 0.5; Config
                        // starts at the first key CartOptions enumerates, and StatusVisible is on
                        // when any item has shipping_status "1".
                        Tabs = _data.companyList.Where(f => f.detail.Any()).Select((s, index) =>
                        new TabObject()
                        {
                            Index = index,
                            Data = s,
                            ID = s.id,
                            Image = s.image,
                            Title = s.name,
                            IsSelected = index == 0,
                            Opacity = index == 0 ? 1 : 0.5,
                            Config = CartOptions.Select(ss => ss.Key).FirstOrDefault(),
                            StatusVisible = s.detail.Any(a => a.shipping_status == "1"),
                            Description = string.Empty
                        }).ToList().ToObservableCollection();
                        #endregion

                        // With index 0 selected this is the first tab, or null if there are none.
                        CompanyConfig = Tabs.FirstOrDefault(f => f.IsSelected);

                        #region 清單數據刷新
                        // The first branch shows the selected (first) tab's store; the second
                        // covers an empty cart and does not reset FreeDeliverColor.
                        if (Tabs.FirstOrDefault(f => f.IsSelected) is TabObject _def
                            && _def.Data is ITB_O_0805R_Company _data_def)
                        {
                            FreeDeliverColor = _data_def.amount > _data_def.free_shipping ? Color.FromHex("#D12323") : Color.FromHex("#D8D8D8");
                            FreeDeliverNote = $"此店家消費滿{_data_def.free_shipping}元免運費";
                            DetailList = _data_def.detail.ToObservableCollection();
                            IsDataEmpty = !DetailList.Any();
                        }
                        else if (!Tabs.Any())
                        {
                            FreeDeliverNote = string.Empty;
                            DetailList = new ObservableCollection<ITB_O_0805R_Detail>();
                            IsDataEmpty = !Tabs.Any();
                        }
                        #endregion

                        #region 集中數據
                        TotalAmount = $"{_data.totalAmount + _data.totalShippingFee}";

                        // Example: items worth 10 points × 2 and 5 points × 1 give 25; a store
                        // with no items adds nothing, so counting only tabs loses no points.
                        var _points = Tabs.Select(s => s.Data as ITB_O_0805R_Company).Sum(s
                        => s.detail.Sum(ss => ss.ViewPoint.GetInt(0) * ss.qty));
                        TotalPoint = _points > 0 ? _points.ToString() : "";

                        // Built from the unfiltered companyList, so stores without items still get
                        // a header row.
                        List<SubTotalData> subs = new List<SubTotalData>();
                        foreach (var m in _data.companyList)
                        {
                            // SeparatorVisible is false only for the first header, because subs is
                            // still empty at that point. The colour and note use the item price
                            // sum: above the threshold it is red with no note, below it silver
                            // with a note, and exactly equal it is silver with no note.
                            subs.Add(new SubTotalData()
                            {
                                CompanyName = m.name,
                                DeliverFreeColor = m.detail.Sum(s => s.ViewPrice.GetInt(0) * s.qty) > m.free_shipping ? Color.Red : Color.Silver,
                                FreeDeliverNote = m.detail.Sum(s => s.ViewPrice.GetInt(0) * s.qty) < m.free_shipping ? $"此店家消費滿{m.free_shipping}元免運費，未滿額運費為{m.shipping_fee}元" : "",
                                SeparatorVisible = subs.Any()
                            });
                            // One row per item, labelled "title(style)" and priced at unit price ×
                            // quantity.
                            subs.AddRange(m.detail.Select(s => new SubTotalData()
                            {
                                ProductName = s.product_title + "(" + s.style + ")",
                                Price = $"{s.ViewPrice.GetInt(0) * s.qty}"
                            }));
                            // Example: threshold 1000 with items 300 × 2 and 200 × 1 sums to 800,
                            // so a shipping row with the store's shipping_fee is added; at exactly
                            // 1000 no row is added.
                            if (m.detail.Sum(s => s.ViewPrice.GetInt(0) * s.qty) < m.free_shipping )
                            {
                                subs.Add(new SubTotalData()
                                {
                                    ProductName = "運費",
                                    Price = $"{m.shipping_fee}",
                                    SeparatorVisible = true
                                });
                            }
                        }
                        SubtotalList = subs.ToObservableCollection();
                        #endregion
                    }
                    else { PRISALIN.Support.DataCentre.Instance.ToastMessage(_data); }
                    #endregion

                    #region API 0813 加價購商品列表
                    // Runs even when the cart request failed, in which case Tabs still holds the
                    // previous load's tabs; this request shows no loading overlay.
                    if (!Tabs.Any())
                    {
                        var _data2 = await PRISALIN.Support.ApiCentre.Instance.Request0813(new Models.ITB_O_0813());
                        if (_data2.result == "0")
                        {
                            #region Set ProductTabs Property
                            // Price and point texts are blank unless positive, and the price title
                            // appears only when there are points.
                            ProductTabs = _data2.list.Select(s => new ProductObject()
                            {
                                ID = s.id,
                                Image = s.image,
                                Name = s.title,
                                ViewPrice = s.ViewPrice > 0 ? s.ViewPrice.ToString() : "",
                                ViewPoint = s.ViewPoint > 0 ? s.ViewPoint.ToString() : "",
                                ViewTitle = s.ViewPoint > 0 ? s.ViewPriceTitle : "",
                            }).ToList().ToObservableCollection();
                            #endregion
                        }
                    }
                    #endregion
                }
                catch { HideLoading(); }
            });

            // After the user confirms, the item is removed by its shopCartId; on result "0" the
            // appearing load reruns, which resets selection to the first tab, while any other
            // result shows nothing.
            OrderDeleteCommand = new DelegateCommand<ITB_O_0805R_Detail>(async (ITB_O_0805R_Detail orderDetail) =>
            {
                try
                {
                    if (await PageDialogService.DisplayAlertAsync("", $"是否確定刪除 {orderDetail.product_title}", "確認", "取消"))
                    {
                        ShowLoading();
                        var _data = await PRISALIN.Support.ApiCentre.Instance.Request0807(orderDetail.shopCartId);
                        HideLoading();

                        if (_data.result == "0")
                        {
                            AppearingCommand.Execute(null);
                        }
                    }
                }
                catch { HideLoading(); }
            });

            // Defers to the base BackCommand and only runs it when it can execute.
            CloseCommand = new DelegateCommand(() =>
            {
                if (BackCommand.CanExecute(null))
                {
                    BackCommand.Execute(null);
                }
            });

            // Tapping the selected tab opens that store's page with its id as CompanyID; tapping
            // any other tab makes it the selected one and refreshes the store-specific display.
            TabCommand = new DelegateCommand<TabObject>(async (tabobject) =>
            {
                try
                {
                    if (tabobject.IsSelected)
                    {
                        if (tabobject.Data is ITB_O_0805R_Company _company)
                        {
                            NavigationParameters parameters = new NavigationParameters();
                            parameters.Add("CompanyID", _company.id);
                            await NavigationService.NavigateAsync("Page_3_2_3", parameters);
                            return;
                        }
                    }
                    else
                    {
                        // Set before the Data check, so CompanyConfig follows the tap even if the
                        // tab carries no store data.
                        CompanyConfig = tabobject;
                        if (tabobject.Data is ITB_O_0805R_Company _data)
                        {
                            TabPosition = tabobject.Index;

                            // All is used only for its side effects; the lambda always returns
                            // true so every tab is visited.
                            Tabs.All(def =>
                            {
                                def.IsSelected = def.Index == TabPosition;
                                def.Opacity = (def.Index == TabPosition) ? 1 : 0.5;
                                return true;
                            });

                            // Same colour rule as the appearing load: strictly above the threshold
                            // is red.
                            FreeDeliverColor = _data.amount > _data.free_shipping ? Color.FromHex("#D12323") : Color.FromHex("#D8D8D8");
                            FreeDeliverNote = $"此店家消費滿{_data.free_shipping}元免運費";
                            DetailList = _data.detail.ToObservableCollection();
                            IsDataEmpty = !DetailList.Any();
                        }
                    }
                }
                catch { HideLoading(); }
            });

            // The sheet lists CartOptions keys, so Config keeps the label and only becomes a code
            // in CheckoutCommand.
            ConfigCommand = new DelegateCommand<TabObject>(async (tabobject) =>
            {
                // Any choice that isn't a label, such as cancel or a dismissed sheet (null),
                // leaves the tab's Config unchanged.
                var _action = await PageDialogService.DisplayActionSheetAsync("", "取消", null, CartOptions.Select(s => s.Key).ToArray());

                if (_action != null && CartOptions.ContainsKey(_action))
                {
                    tabobject.Config = _action;
                }
            });

            // Absolute navigation that resets the stack to the product list page.
            ContinueShoppingCommand = new DelegateCommand(async () =>
            {
                await NavigationService.NavigateAsync($"/NavigationPage/Page_3_1_1");
            });

            // Checks in order: logged in, cart not empty, contact details filled; only then does
            // it navigate to the next checkout page.
            CheckoutCommand = new DelegateCommand(async () =>
            {
                #region 已登入
                if (IsLogin)
                {
                    if (!Tabs.Any())
                    {
                        if (await PageDialogService.DisplayAlertAsync("", $"購物車還沒有人和商品，是否前往商城選購?", "確認", "取消"))
                        {
                            await NavigationService.NavigateAsync($"Page_3_1_1");
                        }
                        return;
                    }

                    if (PRISALIN.Support.DataCentre.Instance.LoginInfo.IsContactInfoFillIn)
                    {
                        // The copied list holds the same TabObject instances, so the label-to-code
                        // swap also changes the tabs on this page; a second checkout finds a code
                        // such as "2" is not a key and leaves it as is.
                        var copyTabs = Tabs.ToList();
                        copyTabs.All(def =>
                        {
                            def.Config = CartOptions.ContainsKey(def.Config) ? CartOptions[def.Config] : def.Config;
                            return true;
                        });
                        // Passes the tabs, now carrying option codes, under the key "CartConfig".
                        NavigationParameters parameters = new NavigationParameters();
                        parameters.Add("CartConfig", copyTabs);
                        await NavigationService.NavigateAsync($"Page_3_1_6", parameters);
                    }
                    else
                    {
                        if (await PageDialogService.DisplayAlertAsync("", $"您需要完成填寫會員資料才能繼續訂購商品", "填寫會員資料", "取消"))
                        {
                            await NavigationService.NavigateAsync($"Page_2_0_2");
                        }
                    }
                }
                else
                {                     
                    if (await PageDialogService.DisplayAlertAsync("", $"您需要先登入會員才能繼續訂購商品", "註冊或登入", "取消"))
                    {
                        await NavigationService.NavigateAsync($"Page_0_1_1");
                    }
                }
                #endregion
            });

            SubtotalExpandCommand = new DelegateCommand(() =>
            {
                try
                {
                    // Flips the subtotal panel between expanded and collapsed.
                    SubtotalExpand =! SubtotalExpand;
                }
                catch { }
            });

            // Only ProductObject items from the add-on list react; the path pushes the product
            // list page and then the product detail page with the product id.
            ProductCommand = new DelegateCommand<object>(async (obj) =>
            {
                try
                {
                    if (obj is ProductObject _product)
                    {
                        NavigationParameters parameters = new NavigationParameters();
                        parameters.Add("id", _product.ID);
                        await NavigationService.NavigateAsync($"Page_3_1_1/Page_3_1_2", parameters);
                    }
                }
                catch { }
            });

            #endregion
        }
        #endregion

        /// <summary>
        /// One row type for the subtotal list: headers use CompanyName, DeliverFreeColor,
        /// FreeDeliverNote and SeparatorVisible, product rows use ProductName and Price, and
        /// shipping rows use ProductName, Price and SeparatorVisible; unset colour and note default
        /// to Silver and "".
        /// </summary>
        public class SubTotalData : BaseBindableClass
        {
            public string CompanyName { get; set; }
            public string ProductName { get; set; }
            public string Price { get; set; }
            public bool SeparatorVisible { get; set; }
            public Color DeliverFreeColor { get; set; } = Color.Silver;
            public string FreeDeliverNote { get; set; } = "";
        }
    }
}
