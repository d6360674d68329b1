/*
 * Pays a ticket or shop order with a saved credit card, reached from Page_2_6_1 with either a new
 * order object or an existing sale number. On every appearance it loads the saved cards, and
 * CreditCardCommand marks one as selected. ConfirmCommand sends that card's token and bank number,
 * creating a sale if SaleRecNo is empty or paying it otherwise. It then opens an OTP page or goes
 * to the result page in PaymentResultDeepLink. AddCreditCardCommand opens a card authorisation
 * page, and the static web navigation handler watches that page and the OTP page for success,
 * failure or return URLs, using IsBinding and WebViewBackProcessing to choose what to do.
 */
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TorlaZa.Models;
using static TorlaZa.ViewModels.Page_2_6_1_ViewModel;
using System.Net.Http;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_2_6_3_ViewModel : Page_Base_ViewModel
    {
        public Page_2_1_2_ViewModel.OrderDataModel OrderData { get; set; }
        public TorlaZa.Models.ITB_O_0307 TicketPayment { get; set; }
        public TorlaZa.Models.ITB_O_0808 ShopPayment { get; set; }
        /// <summary>
        /// Empty until a sale exists. Each ConfirmCommand response stores the returned number, and
        /// later confirms then take the existing-sale branch.
        /// </summary>
        public string SaleRecNo { get; set; }

        private ObservableCollection<ITB_O_0701R_Data> _creditCards = new ObservableCollection<ITB_O_0701R_Data>();
        public ObservableCollection<ITB_O_0701R_Data> CreditCards
        {
            set
            {
                SetProperty(ref _creditCards, value);
            }
            get
            {
                return _creditCards;
            }
        }


        public ICommand CreditCardCommand { get; set; }
        public ICommand AddCreditCardCommand { get; set; }
        public ICommand ConfirmCommand { get; set; }

        /// <summary>
        /// Set while the handler is navigating away, so repeated URL changes in that window do not
        /// navigate again.
        /// </summary>
        public bool WebViewBackProcessing { get; set; }

        /// <summary>
        /// Set to false when the card authorisation page is opened and to true after a "/Fail?"
        /// URL; the "/Index" branch of the handler acts only while it is true.
        /// </summary>
        public bool IsBinding { get; set; }
        public PaymentMode Mode { get; set; }

        /// <summary>
        /// Result route for tickets by default; OnNavigatedTo switches it to the shop result page
        /// for shop payments.
        /// </summary>
        public string PaymentResultDeepLink { get; set; } = "/NavigationPage/Page_1_1_1/Page_2_7_1";


        /// <summary>
        /// Static and shared by all instances; it holds the handler subscribed most recently.
        /// </summary>
        static EventHandler _pageWebNavigation;


        public Page_2_6_3_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "信用卡付款";


            // Only the newest view model of this page watches the web view: the earlier ones would
            // act on the same URL again.
            DataCentre.Instance.PageWebNavigation -= _pageWebNavigation;
            // URLs are matched by substring in this order: success, then failure, then index.
            // Success waits 3 s, goes to the result page with the current SaleRecNo, then waits 1
            // s before clearing the guard. Example: two success URLs 1 s apart cause one
            // navigation.
            DataCentre.Instance.PageWebNavigation += _pageWebNavigation = async (s, e) =>
            {
                try
                {
                    if (e is Xamarin.Forms.TextChangedEventArgs args)
                    {
                        if (args.NewTextValue.Contains("/Success?") || args.NewTextValue.Contains("tbswdt://"))
                        {
                            if (!WebViewBackProcessing)
                            {
                                WebViewBackProcessing = true;
                                await Task.Delay(3000);

                                var parameters = new NavigationParameters
                                {
                                    {"SaleRecNo", SaleRecNo}
                                };

                                await NavigationService.NavigateAsync(PaymentResultDeepLink, parameters);
                                await Task.Delay(1000);
                                WebViewBackProcessing = false;
                            }
                        }
                        else if (args.NewTextValue.Contains("/Fail?"))
                        {
                            // A failed page goes back at once, unguarded. Marking IsBinding lets a
                            // later "/Index" URL go back one more step.
                            IsBinding = true;
                            await NavigationService.GoBackAsync();
                        }
                        else if (IsBinding && args.NewTextValue.Contains("/Index") && !WebViewBackProcessing)
                        {
                            WebViewBackProcessing = true;
                            await NavigationService.GoBackAsync();
                            await Task.Delay(1000);
                            WebViewBackProcessing = false;
                        }
                    }
                }
                catch (Exception)
                {
                }
            };

            // Runs on every appearance, so the list is reloaded after returning from the card
            // authorisation page.
            AppearingCommand = new DelegateCommand(async () =>
            {
                try
                {
                    await Request0701();
                }
                catch (Exception)
                {
                }
            });

            // All is used only to visit every card; the lambda returns true so it never stops
            // early. Each card is selected exactly when its cardToken equals the tapped one, so
            // cards sharing a token are selected together.
            CreditCardCommand = new DelegateCommand<object>(obj =>
            {
                try
                {
                    if (obj is ITB_O_0701R_Data data)
                    {
                        CreditCards.All(def =>
                        {
                            def.IsSelected = data.cardToken == def.cardToken;
                            return true;
                        });
                    }
                }
                catch (Exception)
                {
                }
            });

            AddCreditCardCommand = new DelegateCommand(async () =>
            {
                try
                {
                    await Request0702();
                }
                catch (Exception)
                {
                }
            });

            ConfirmCommand = new DelegateCommand(async () =>
            {
                try
                {
                    if (!CreditCards.Any(a => a.IsSelected) || CreditCards.FirstOrDefault(f => f.IsSelected) == null)
                    {
                        await PageDialogService.DisplayAlertAsync("", "請選擇要使用的信用卡", "確認");
                        return;
                    }

                    ITB_O_0701R_Data selectedCard = CreditCards.FirstOrDefault(f => f.IsSelected);

                    // The selection check comes before the gate, so the missing-card alert shows
                    // even while a payment is running.
                    if (!IsFuctionEnable)
                    {
                        return;
                    }
                    IsFuctionEnable = false;

                    // No sale yet: the stored order object for the mode gets the card's token and
                    // bank number and is sent to create the sale. Otherwise a new request pays the
                    // existing sale.
                    if (string.IsNullOrEmpty(SaleRecNo))
                    {
                        ITB_O_0307R response = new ITB_O_0307R { result = "0" };

                        ShowLoading("", "", true);
                        switch (Mode)
                        {
                            case PaymentMode.TicketPayment:
                                TicketPayment.cardToken = selectedCard.cardToken;
                                TicketPayment.bankNo = selectedCard.bankNo;
                                response = await ApiCentre.Instance.Request0307(TicketPayment);
                                break;

                            case PaymentMode.ShopPayment:
                                ShopPayment.cardToken = selectedCard.cardToken;
                                ShopPayment.bankNo = selectedCard.bankNo;
                                response = await ApiCentre.Instance.Request0808(ShopPayment);
                                break;
                        }

                        HideLoading();

                        if (response.result == "0")
                        {
                            SaleRecNo = response.saleRecNo;

                            // payType "1" with payResult "8000" opens otpUrl in a web view, with a
                            // confirm text for leaving it; the handler then watches that page. Any
                            // other success goes straight to the result page.
                            if (response.payType == "1" && response.payResult == "8000")
                            {
                                OpenUrl(response.otpUrl, "", false, "", "中斷目前操作並返回上一步?");
                            }
                            else
                            {
                                var parameters = new NavigationParameters
                                {
                                    {"SaleRecNo", response.saleRecNo}
                                };

                                await NavigationService.NavigateAsync(PaymentResultDeepLink, parameters);
                            }
                        }
                        else
                        {
                            // The sale number is kept even on failure. After the "token" dialog,
                            // whatever the user chooses, the response toast is still shown.
                            SaleRecNo = response.saleRecNo;
                            if (response.message.Contains("token"))
                            {
                                if (await PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消"))
                                {
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                                }
                            }
                            DataCentre.Instance.ToastMessage(response);
                        }
                    }
                    else
                    {
                        // Paying an existing sale sends card data, payType "1" and the sale number
                        // in a fresh request for the mode's API.
                        ITB_O_0308R response = new ITB_O_0308R { result = "0" };

                        ShowLoading("", "", true);
                        switch (Mode)
                        {
                            case PaymentMode.TicketPayment:
                                response = await ApiCentre.Instance.Request0308(new ITB_O_0308
                                {
                                    bankNo = selectedCard.bankNo,
                                    cardToken = selectedCard.cardToken,
                                    payType = "1",
                                    saleRecNo = SaleRecNo
                                });
                                break;

                            case PaymentMode.ShopPayment:
                                response = await ApiCentre.Instance.Request0809(new ITB_O_0809
                                {
                                    bankNo = selectedCard.bankNo,
                                    cardToken = selectedCard.cardToken,
                                    payType = "1",
                                    saleRecNo = SaleRecNo
                                });
                                break;
                        }

                        HideLoading();

                        if (response.result == "0")
                        {
                            if (response.payType == "1" && response.payResult == "8000")
                            {
                                OpenUrl(response.otpUrl, "", false, "", "中斷目前操作並返回上一步?");
                            }
                            else
                            {
                                // Here SaleRecNo is updated only on the non-OTP success path; the
                                // OTP path keeps the number it already had.
                                SaleRecNo = response.saleRecNo;

                                var parameters = new NavigationParameters
                            {
                                {"SaleRecNo", response.saleRecNo}
                            };

                                await NavigationService.NavigateAsync(PaymentResultDeepLink, parameters);
                            }
                        }
                        else
                        {
                            SaleRecNo = response.saleRecNo;
                            if (response.message.Contains("token"))
                            {
                                if (await PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消"))
                                {
                                    await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                                }
                            }
                            DataCentre.Instance.ToastMessage(response);
                        }
                    }
                    // Because every request above is awaited, the gate reopens only when the whole
                    // flow has finished.
                    IsFuctionEnable = true;
                }
                catch (Exception ex)
                {
                    // On an exception the gate reopens and the full exception text is shown as a
                    // toast.
                    IsFuctionEnable = true;
                    DataCentre.Instance.ToastMessage(ex.ToString(), false);
                }
            });
        }

        /// <summary>
        /// Replaces CreditCards with the server list only when VerifyResponse passes, so any
        /// earlier selection is lost. Returns true only on that path. Every other path, including
        /// exceptions, reaches the HideLoading and returns false.
        /// </summary>
        public async Task<bool> Request0701()
        {
            try
            {
                ShowLoading("", "", true);

                ITB_O_0701R response = await ApiCentre.Instance.Request0701();

                if (await VerifyResponse(response))
                {
                    CreditCards = new ObservableCollection<ITB_O_0701R_Data>(response.list);
                    HideLoading();
                    return true;
                }
                else
                {
                    // A "token" message means an invalid login: alert, then reset to the login
                    // page.
                    if (response.message.Contains("token"))
                    {
                        await PageDialogService.DisplayAlertAsync("", "用戶資訊失效 請重新登入", "確認");
                        await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                    }
                }
            }
            catch (Exception)
            {
            }
            HideLoading();
            return false;
        }

        /// <summary>
        /// Clears IsBinding before opening the card authorisation URL, so an "/Index" seen before
        /// any "/Fail?" on that page is ignored. Returns true only when the URL was opened.
        /// </summary>
        public async Task<bool> Request0702()
        {
            ITB_O_0702R response = new ITB_O_0702R();

            try
            {
                IsBinding = false;
                ShowLoading("", "", true);

                response = await ApiCentre.Instance.Request0702();
                HideLoading();

                if (await VerifyResponse(response))
                {
                    OpenUrl(response.cardAuthUrl);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Uses the same keys and order as Page_2_6_1 and returns at the first match. Ticket routes
        /// set the result page to Page_2_7_1, shop routes to Page_3_1_8.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            try
            {
                if (parameters.ContainsKey("TicketPayment"))
                {
                    if (parameters["TicketPayment"] is ITB_O_0307 ticketPayment && parameters.ContainsKey("OrderData"))
                    {
                        if (parameters["OrderData"] is Page_2_1_2_ViewModel.OrderDataModel data)
                        {
                            this.Mode = PaymentMode.TicketPayment;
                            this.PaymentResultDeepLink = "/NavigationPage/Page_1_1_1/Page_2_7_1";
                            this.TicketPayment = ticketPayment;
                            this.OrderData = data;
                            return;
                        }
                    }
                }



                if (parameters.ContainsKey("ShopPayment"))
                {
                    if (parameters["ShopPayment"] is ITB_O_0808 shopPayment)
                    {
                        this.Mode = PaymentMode.ShopPayment;
                        this.PaymentResultDeepLink = "/NavigationPage/Page_1_1_1/Page_3_1_8";
                        this.ShopPayment = shopPayment;
                        return;
                    }
                }


                if (parameters.ContainsKey("TicketSaleRecNo"))
                {
                    // A value that is not a string leaves Mode, SaleRecNo and the result route
                    // unchanged.
                    string recno = parameters["TicketSaleRecNo"] as string;

                    if (recno is string)
                    {
                        this.Mode = PaymentMode.TicketPayment;

                        this.PaymentResultDeepLink = "/NavigationPage/Page_1_1_1/Page_2_7_1";

                        this.SaleRecNo = recno;

                        return;
                    }
                }


                if (parameters.ContainsKey("ShopSaleRecNo"))
                {
                    string recno = parameters["ShopSaleRecNo"] as string;


                    if (recno is string)
                    {
                        this.Mode = PaymentMode.ShopPayment;

                        this.PaymentResultDeepLink = "/NavigationPage/Page_1_1_1/Page_3_1_8";

                        this.SaleRecNo = recno;

                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
};
