/*
 * Drives the order confirmation screen. Each time the page appears, Request0805 loads the cart,
 * merges every company's detail lines into one ProductList and, when totalShippingFee is positive,
 * appends a synthetic shipping-fee row. Per-company settings arrive as the "CartConfig" navigation
 * parameter. InvoiceCommand checks the member's points against CartData.totalAmountPoint, converts
 * CartConfig into an ITB_O_0808, and passes it together with CartData to Page_3_1_7.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Acr.UserDialogs;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System.Collections.Generic;
using TorlaZa.Models;
using Utility.Toolbox;
using Utility.Toolbox.Extensions;

namespace TorlaZa.ViewModels
{
    public class Page_3_1_6_ViewModel : Page_Base_ViewModel
    {
        private ITB_O_0805R _cartData;
        /// <summary>
        /// Starts as an empty list and is replaced only when a "CartConfig" parameter of type
        /// List&lt;TabObject&gt; arrives. Each entry becomes one ITB_O_0808_Data in InvoiceCommand.
        /// </summary>
        public List<TabObject> CartConfig { get; set; } = new List<TabObject>();
        public ITB_O_0805R CartData
        {
            get
            {
                return _cartData;
            }
            set
            {
                SetProperty(ref _cartData, value);
            }
        }

        private ObservableCollection<ITB_O_0805R_Detail> _ProductList = new ObservableCollection<ITB_O_0805R_Detail>();
        public ObservableCollection<ITB_O_0805R_Detail> ProductList
        {
            get => _ProductList;
            set
            {
                SetProperty(ref _ProductList, value);
            }
        }


        public ICommand InvoiceCommand { get; set; }
        public Page_3_1_6_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            this.NavigationService = navigationService;
            this.PageDialogService = pageDialogService;
            this.Title = "訂單確認";

            // Runs on every appearing, so the cart is fetched again whenever the user comes back
            // to this page.
            this.AppearingCommand = new DelegateCommand(async () =>
            {
                ShowLoading();
                ITB_O_0805R postResult = await ApiCentre.Instance.Request0805();
                HideLoading();

                if (postResult.result == "0")
                {
                    ObservableCollection<ITB_O_0805R_Detail> list = new ObservableCollection<ITB_O_0805R_Detail>();
                    // This result replaces the empty list created on the line before it. Example:
                    // two companies with 2 and 1 detail lines give 3 rows, or 4 once the shipping
                    // row is added.
                    list = postResult.companyList.SelectMany(s => s.detail).ToList().ToObservableCollection();
                    if (postResult.totalShippingFee > 0)
                    {
                        // The shipping row is not a real product. It uses qty 1, pay_category "1"
                        // and the total fee as its price string, so it lists like an ordinary line
                        // item.
                        list.Add(new ITB_O_0805R_Detail
                        {
                            product_title = "運費總計",
                            pay_category = "1",
                            qty = 1,
                            price = postResult.totalShippingFee.ToString(),
                        });
                    }

                    // On a failed result, ProductList and CartData keep their previous values and
                    // only the toast is shown.
                    ProductList = list;
                    CartData = postResult;
                }
                else
                {
                    DataCentre.Instance.ToastMessage(postResult);
                }
            });

            InvoiceCommand = new DelegateCommand(async () =>
            {
                try
                {

                    // Fetches the current points. If that call does not return "0", the cached
                    // LoginInfo.bnsPoint value is used instead.
                    var postResult = await DataCentre.Instance.GetUserAvaliablePoints(false);
                    int userPoints= DataCentre.Instance.LoginInfo.bnsPoint.GetInt();
                    if (postResult.result == "0")
                    {
                        userPoints = postResult.bnsPoint;
                    }
                    // The order is blocked only when the cart needs strictly more points than the
                    // member has. Example: 500 needed against 300 available shows the alert and
                    // stays on the page, while 300 against 300 proceeds.
                    if (CartData.totalAmountPoint> userPoints)
                    {
                        await PageDialogService.DisplayAlertAsync("", "轉運幣不足，請重新檢視購物車", "確認");
                        return;
                    }

                    // Maps each TabObject field to the request: ID to companyId, Description to
                    // memo and Config to shippingTime. An empty CartConfig gives an empty
                    // extraInfo list.
                    ITB_O_0808 cartCache = new ITB_O_0808 
                    { 
                        extraInfo = CartConfig.Select(s =>
                        new ITB_O_0808_Data
                        {
                            companyId = s.ID,
                            memo = s.Description,
                            shippingTime = s.Config,
                        }).ToList()
                    };
                    
                    NavigationParameters pairs = new NavigationParameters();
                    pairs.Add("ShopPayment", cartCache);
                    pairs.Add("CartData", CartData);
                    await NavigationService.NavigateAsync("Page_3_1_7", pairs);
                }
                catch (Exception ex)
                {

                }
            });
        }

        /// <summary>
        /// Sets CartConfig only when the parameter is present and really is a
        /// List&lt;TabObject&gt;; otherwise the current value is kept.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                if (parameters.ContainsKey("CartConfig"))
                {
                    List<TabObject> object1 = parameters["CartConfig"] as List<TabObject>;
                    if (object1 != null)
                    {
                        CartConfig = object1;
                    }
                }

            }
            catch (Exception ex)
            {
                HideLoading();
            }
        }
    }
}
