/*
 * Drives a product detail screen. When it is reached with a string "id" parameter, it fetches the
 * product through Request0804 and copies the fields into bindable properties, the banner list, the
 * info list and a spec list. The choose, cart-add and order commands all go through
 * CheckProductType. That method requires a logged-in member with completed contact info, then
 * opens a popup whose AddCarted event posts the chosen options through Request0806. ProductData
 * has to be loaded before these commands or CompanyCommand run, because they read it directly.
 * Before any login redirect, ProductID is stored in DataCentre.Instance.ProductShoppingID.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Web;
using System.Windows.Input;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Extensions;
using TorlaZa.Models;
using TorlaZa.Views;
using Utility.Toolbox;
using Utility.Toolbox.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// View model for the product detail page; the navigation and dialog services come through the
    /// constructor and are kept on the base class.
    /// </summary>
    public class Page_3_1_2_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// Full product response. It stays null until OnNavigatedTo finishes its fetch, and
        /// CompanyCommand, CheckProductType and the popup handler all dereference it.
        /// </summary>
        private ITB_O_0804R _ProductData;
        public ITB_O_0804R ProductData
        {
            get => _ProductData;
            set
            {
                SetProperty(ref _ProductData, value);
            }
        }

        /// <summary>
        /// Assigned only after the fetch in OnNavigatedTo returns, so it stays empty while loading.
        /// It is the value copied into DataCentre.Instance.ProductShoppingID when a guest is sent
        /// to Page_0_1_1.
        /// </summary>
        public string ProductID { get; set; } = string.Empty;

        private string _productTitle = "";

        public string ProductTitle
        {
            get => _productTitle;
            set
            {
                SetProperty(ref _productTitle, value);
            }
        }
        private string _productContent = "";

        public string ProductContent
        {
            get => _productContent;
            set
            {
                SetProperty(ref _productContent, value);
            }
        }
        private string _productPic = "";

        public string ProductPic
        {
            get => _productPic;
            set
            {
                SetProperty(ref _productPic, value);
            }
        }
        private string _remarks = "";

        public string Remarks
        {
            get => _remarks;
            set
            {
                SetProperty(ref _remarks, value);
            }
        }

        private string _ViewPrice = "";
        public string ViewPrice
        {
            get => _ViewPrice;
            set
            {
                SetProperty(ref _ViewPrice, value);
            }
        }

        private string _ViewPriceTitle = "";
        public string ViewPriceTitle
        {
            get => _ViewPriceTitle;
            set
            {
                SetProperty(ref _ViewPriceTitle, value);
            }
        }

        private string _ViewPoint = "";
        public string ViewPoint
        {
            get => _ViewPoint;
            set
            {
                SetProperty(ref _ViewPoint, value);
            }
        }

        /// <summary>
        /// Replaced as a whole collection from ProductData.imageList rather than edited item by
        /// item, so the setter's change notification is what refreshes the binding.
        /// </summary>
        private ObservableCollection<string> _banners = new ObservableCollection<string>();
        public ObservableCollection<string> Banners
        {
            get => _banners;
            set
            {
                SetProperty(ref _banners, value);
            }
        }
        private ObservableCollection<ITB_O_0804R_Info> _productInfoList = new ObservableCollection<ITB_O_0804R_Info>();
        public ObservableCollection<ITB_O_0804R_Info> ProductInfoList
        {
            get => _productInfoList;
            set
            {
                SetProperty(ref _productInfoList, value);
            }
        }
        /// <summary>
        /// Built once per load in OnNavigatedTo. It holds only rows whose source field is
        /// non-empty.
        /// </summary>
        private ObservableCollection<SpecObject> _specList = new ObservableCollection<SpecObject>();
        public ObservableCollection<SpecObject> SpecList
        {
            get => _specList;
            set
            {
                SetProperty(ref _specList, value);
            }
        }

        /// <summary>
        /// ChoosProductCommand and ShoppingCartCommand both call CheckProductType with its default
        /// false. OrderCommand passes true, so a successful add also navigates to Page_3_2_2.
        /// </summary>
        public ICommand CartCommand { get; set; }
        public ICommand ChoosProductCommand { get; set; }
        public ICommand ShoppingCartCommand { get; set; }
        public ICommand OrderCommand { get; set; }
        public ICommand CompanyCommand { get; set; }

        public Page_3_1_2_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            this.NavigationService = navigationService;
            this.PageDialogService = pageDialogService;

            ChoosProductCommand = new DelegateCommand( () =>
            {
                CheckProductType();
            });
            ShoppingCartCommand = new DelegateCommand(() =>
            {
                CheckProductType();
            });
            OrderCommand = new DelegateCommand(() =>
            {             
                CheckProductType(true);
            });

            // CartCommand only checks login. A member goes straight to Page_3_2_2 with no
            // contact-info check. A guest gets the same login prompt that CheckProductType shows.
            CartCommand = new DelegateCommand(async () =>
            {
                try
                {
                    if(IsLogin)
                    {
                        await NavigationService.NavigateAsync("Page_3_2_2");
                    }
                    else
                    {
                        // DisplayAlertAsync returns true only for the accept button ("註冊或登入").
                        // Only that choice saves the product id and opens Page_0_1_1; cancelling
                        // does nothing.
                        if (await PageDialogService.DisplayAlertAsync("", "您需要先登入會員才能繼續訂購商品", "註冊或登入", "取消"))
                        {
                            DataCentre.Instance.ProductShoppingID = ProductID;
                            await NavigationService.NavigateAsync("Page_0_1_1");
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            });

            // Sends the product's company_id to Page_3_2_3 under the key "CompanyID". Any
            // exception, including one from reading ProductData before it is loaded, ends in the
            // empty catch.
            CompanyCommand = new DelegateCommand(async () =>
            {
                try
                {
                    NavigationParameters pairs = new NavigationParameters();
                    pairs.Add("CompanyID", ProductData.company_id);
                    await NavigationService.NavigateAsync("Page_3_2_3", pairs);
                }
                catch (Exception ex)
                {

                }
            });
        }

        /// <summary>
        /// Because this is async void, callers cannot await it. The guards run in order: not logged
        /// in, then contact info not filled in. Each shows its prompt and returns without opening
        /// the popup, whichever button is pressed. Only after both checks pass is a fresh popup
        /// view model built with ViewData set to ProductData, its AddCarted handler attached, and
        /// the popup pushed.
        /// </summary>
        private async void CheckProductType(bool orderImmediately = false)
        {
            if (!IsLogin)
            {
                if (await PageDialogService.DisplayAlertAsync("", "您需要先登入會員才能繼續訂購商品", "註冊或登入", "取消"))
                {
                    DataCentre.Instance.ProductShoppingID = ProductID;
                    await NavigationService.NavigateAsync("Page_0_1_1");
                }
                return;
            }

            if (!DataCentre.Instance.LoginInfo.IsContactInfoFillIn)
            {
                if (await PageDialogService.DisplayAlertAsync("", "您需要完成填寫會員資料才能繼續訂購商品", "填寫會員資料", "取消"))
                {
                    await NavigationService.NavigateAsync("Page_2_0_2");
                }
                return;
            }

            // A new view model is made on every call, so each popup instance has exactly one
            // AddCarted handler. Handlers do not pile up across repeated taps.
            Popup_3_1_3_ViewModel popup_3_1_3_ViewModel = new Popup_3_1_3_ViewModel(PageDialogService)
            { ViewData = ProductData };
            popup_3_1_3_ViewModel.AddCarted += async (s, e) =>
            {
                try
                {
                    if (s is Popup_3_1_3_ViewModel viewModel)
                    {
                        // The request result starts as a failure value ("9999" with a failure
                        // message). A product type that no case handles skips the request and
                        // falls through to the else branch, which toasts this default message.
                        ITB_O_0806R postCartResult = new ITB_O_0806R { result = "9999", message = "API呼叫失敗" };
                        // Types "1", "2", "3", "5" and "9" need only a positive quantity. Type "4"
                        // also needs pickup and return locations, where "請選擇" counts as
                        // unselected. Example: type "2" with a quantity of "0" shows "請輸入購買數量",
                        // sends no request and leaves the popup open for correction.
                        switch (ProductData.type)
                        {
                            case "1":
                            case "2":
                            case "3":
                            case "5":
                            case "9":
                                if (viewModel.ProductCount.GetInt() <= 0)
                                {
                                    await PageDialogService.DisplayAlertAsync("", "請輸入購買數量", "確認");
                                    return;
                                }
                                // Non-rental types send empty strings for the two time arguments.
                                postCartResult = await ApiCentre.Instance.Request0806(ProductData.company_id,
                                ProductData.id, viewModel.DetailID, ProductData.type, viewModel.ProductCount, "", "");
                                break;
                            // The rental checks run in this order: locations first, then quantity.
                            // A user missing both sees only the location message.
                            case "4"://租賃
                                if (string.IsNullOrEmpty(viewModel.PickupLocation) || string.IsNullOrEmpty(viewModel.ReturnLocation) || viewModel.PickupLocation == "請選擇" || viewModel.ReturnLocation == "請選擇")
                                {
                                    await PageDialogService.DisplayAlertAsync("", "請輸入租賃資訊", "確認");
                                    return;
                                }
                                if (viewModel.ProductCount.GetInt() <= 0)
                                {
                                    await PageDialogService.DisplayAlertAsync("", "請輸入購買數量", "確認");
                                    return;
                                }
                                // Only the date parts of PickupTime and ReturnTime are used. The
                                // pickup gets " 00:00" appended and the return gets " 23:59", so
                                // both whole days are covered, giving strings of the form
                                // "yyyy-MM-dd 00:00" and "yyyy-MM-dd 23:59".
                                postCartResult = await ApiCentre.Instance.Request0806(ProductData.company_id,
                                ProductData.id, viewModel.DetailID, ProductData.type, viewModel.ProductCount,
                        viewModel.PickupTime.ToString("yyyy-MM-dd") + " 00:00", viewModel.ReturnTime.ToString("yyyy-MM-dd") + " 23:59");
                                break;
                            default:
                                break;
                        }

                        // A result of "0" means success. The popups are closed first, then
                        // Page_3_2_2 is opened only for OrderCommand, and the response is toasted
                        // either way. On any other result the popup stays open and only the toast
                        // is shown.
                        if (postCartResult.result == "0")
                        {
                            // Popups are closed only when MainPage is a NavigationPage. Under any
                            // other root page the popup stays on screen after a successful add.
                            if (Application.Current.MainPage is NavigationPage navPage)
                            {
                                await navPage.Navigation.PopAllPopupAsync();
                            }

                            if (orderImmediately)
                            {
                                await NavigationService.NavigateAsync("Page_3_2_2");
                            }
                            DataCentre.Instance.ToastMessage(postCartResult);
                        }
                        else
                        {
                            DataCentre.Instance.ToastMessage(postCartResult);
                        }
                    }
                }
                catch (Exception ex)
                { }

            };
            // The popup view binds to the view model prepared above. Like the close call, pushing
            // it depends on MainPage being a NavigationPage; otherwise nothing is shown.
            Popup_3_1_3 popup_3_1_3 = new Popup_3_1_3
            {
                BindingContext = popup_3_1_3_ViewModel
            };
            if (Application.Current.MainPage is NavigationPage navPage)
            {
                await navPage.Navigation.PushPopupAsync(popup_3_1_3);
            }
        }


        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        /// <summary>
        /// Does nothing unless the "id" parameter is present and is a string. The loading indicator
        /// wraps only the Request0804 call, and every property after it is filled from the returned
        /// ProductData.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (parameters.ContainsKey("id"))
            {
                if (parameters["id"] is string productID)
                {
                    ShowLoading();
                    ProductData = await PRISALIN.Support.ApiCentre.Instance.Request0804(productID);
                    HideLoading();

                    // ProductID is assigned here, after the fetch, rather than before. A login
                    // redirect made during loading would store the previous or empty id.
                    ProductID = productID;
                    Banners = new ObservableCollection<string>(ProductData.imageList);
                    ViewPriceTitle = ProductData.ViewPriceTitle;
                    ViewPrice = ProductData.ViewPrice;
                    ViewPoint = ProductData.ViewPoint;

                    ProductTitle = ProductData.title;
                    Remarks = ProductData.comment;
                    // A new collection is created instead of clearing the old one, so a single
                    // property change swaps the whole list.
                    ProductInfoList = new ObservableCollection<ITB_O_0804R_Info>(ProductData.infoList);

                    // Rows are added in this fixed order, and each field that is null or empty is
                    // skipped. Example: a product with only brand and size set produces two rows,
                    // "品牌" then "尺寸".
                    List<SpecObject> specObjects = new List<SpecObject>();

                    if (!string.IsNullOrEmpty(ProductData.brand))
                    { specObjects.Add(new SpecObject() { title = "品牌", content = ProductData.brand }); }
                    if (!string.IsNullOrEmpty(ProductData.name))
                    { specObjects.Add(new SpecObject() { title = "品名", content = ProductData.name }); }
                    if (!string.IsNullOrEmpty(ProductData.size))
                    { specObjects.Add(new SpecObject() { title = "尺寸", content = ProductData.size }); }
                    if (!string.IsNullOrEmpty(ProductData.feature))
                    { specObjects.Add(new SpecObject() { title = "功能", content = ProductData.feature }); }
                    if (!string.IsNullOrEmpty(ProductData.model))
                    { specObjects.Add(new SpecObject() { title = "型號/類型", content = ProductData.model }); }
                    if (!string.IsNullOrEmpty(ProductData.made))
                    { specObjects.Add(new SpecObject() { title = "產地", content = ProductData.made }); }
                    if (!string.IsNullOrEmpty(ProductData.style))
                    { specObjects.Add(new SpecObject() { title = "款式", content = ProductData.style }); }
                    if (!string.IsNullOrEmpty(ProductData.material))
                    { specObjects.Add(new SpecObject() { title = "材質", content = ProductData.material }); }
                    if (!string.IsNullOrEmpty(ProductData.capacity))
                    { specObjects.Add(new SpecObject() { title = "內容量", content = ProductData.capacity }); }
                    if (!string.IsNullOrEmpty(ProductData.content))
                    { specObjects.Add(new SpecObject() { title = "商品說明", content = ProductData.content }); }
                    if (!string.IsNullOrEmpty(ProductData.pli_no))
                    { specObjects.Add(new SpecObject() { title = "投資產品責任險字號", content = ProductData.pli_no }); }
                    if (!string.IsNullOrEmpty(ProductData.food_biz_no))
                    { specObjects.Add(new SpecObject() { title = "食品業者登錄字號", content = ProductData.food_biz_no }); }
                    if (!string.IsNullOrEmpty(ProductData.edible_method))
                    { specObjects.Add(new SpecObject() { title = "食用方式", content = ProductData.edible_method }); }
                    if (!string.IsNullOrEmpty(ProductData.storage_method))
                    { specObjects.Add(new SpecObject() { title = "保存方式", content = ProductData.storage_method }); }
                    // The same storage_expiration field gets a different label by type: "優惠期限" for
                    // type "3" and "保存期限" for every other type.
                    if (!string.IsNullOrEmpty(ProductData.storage_expiration))
                    { specObjects.Add(new SpecObject() { title = ProductData.type == "3" ? "優惠期限" : "保存期限", content = ProductData.storage_expiration }); }
                    if (!string.IsNullOrEmpty(ProductData.bank_trust))
                    { specObjects.Add(new SpecObject() { title = "銀行信託保證", content = ProductData.bank_trust }); }
                    if (!string.IsNullOrEmpty(ProductData.manual))
                    { specObjects.Add(new SpecObject() { title = "使用說明", content = ProductData.manual }); }
                    if (!string.IsNullOrEmpty(ProductData.vendor_name))
                    { specObjects.Add(new SpecObject() { title = "廠商名稱", content = ProductData.vendor_name }); }
                    if (!string.IsNullOrEmpty(ProductData.vendor_tel))
                    { specObjects.Add(new SpecObject() { title = "廠商電話", content = ProductData.vendor_tel }); }
                    if (!string.IsNullOrEmpty(ProductData.vendor_address))
                    { specObjects.Add(new SpecObject() { title = "廠商地址", content = ProductData.vendor_address }); }


                    // Assigned once after all rows are collected, so the bound list refreshes a
                    // single time.
                    SpecList = new ObservableCollection<SpecObject>(specObjects);
                }
            }

        }
    }


    /// <summary>
    /// One label and value row in the spec list. Both default to empty strings, and they are set
    /// only through object initializers in OnNavigatedTo.
    /// </summary>
    public class SpecObject : BaseBindableClass
    {
        public string title { get; set; } = "";
        public string content { get; set; } = "";
    }
}
