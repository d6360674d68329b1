/*
 * Lets the user choose how to pay for either a ticket order or a shop order, and starts that
 * payment. OnNavigatedTo sets Mode and stores either a new order object or an existing sale
 * number. PaymentCommand sends codes "4" and "3" to LinkPayment, which asks the server for a
 * payment URL and opens it in a browser or another app. Code "1" goes on to Page_2_6_3 with the
 * same data. Once a sale is created, its number is kept in SaleRecNo, so later taps pay that sale
 * rather than create another. A static handler on DataCentre's PageWebNavigation sends certain
 * Android URLs to other apps.
 */
using PRISALIN.Support;
using Plugin.Settings;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TorlaZa.Models;
using TorlaZa.Views;
using Toolbox.Interface;
using Xamarin.Forms;
using Utility.Toolbox.Extensions;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Page view model; dialogs, loading overlay, OpenUrl and the IsFuctionEnable gate come from
    /// Page_Base_ViewModel.
    /// </summary>
    public class Page_2_6_1_ViewModel : Page_Base_ViewModel
    {
        public ICommand PaymentCommand { get; set; }
        public ICommand CancelPaymentCommand { get; set; }

        /// <summary>
        /// Backing store for PaymentWays; the constructor replaces it with the fixed three-entry
        /// list.
        /// </summary>
        private ObservableCollection<PaymentObject> _paymentWays = new ObservableCollection<PaymentObject>();
        /// <summary>
        /// Set only for a new ticket order, and passed on with TicketPayment when the user picks
        /// card payment.
        /// </summary>
        public Page_2_1_2_ViewModel.OrderDataModel OrderData { get; set; }

        /// <summary>
        /// Request body for Request0307 when a new ticket sale is created; its payType is
        /// overwritten with the chosen code before each send.
        /// </summary>
        public TorlaZa.Models.ITB_O_0307 TicketPayment { get; set; }
        /// <summary>
        /// Request body for Request0808 when a new shop sale is created; like TicketPayment, it
        /// gets the chosen payType before sending.
        /// </summary>
        public TorlaZa.Models.ITB_O_0808 ShopPayment { get; set; }


        public ObservableCollection<PaymentObject> PaymentWays
        {
            set
            {
                SetProperty(ref _paymentWays, value);
            }
            get
            {
                return _paymentWays;
            }
        }

        /// <summary>
        /// True only when a new ticket order arrives; both sale-number routes and the shop route
        /// set it to false.
        /// </summary>
        private bool _IsNoteVisible;
        public bool IsNoteVisible
        {
            set
            {
                SetProperty(ref _IsNoteVisible, value);
            }
            get
            {
                return _IsNoteVisible;
            }
        }

        /// <summary>
        /// Filled after a payment URL has been opened, naming the chosen method;
        /// CancelPaymentCommand clears it.
        /// </summary>
        private string _PaymentProcessingMsg = "";
        public string PaymentProcessingMsg
        {
            set
            {
                SetProperty(ref _PaymentProcessingMsg, value);
            }
            get
            {
                return _PaymentProcessingMsg;
            }
        }

        /// <summary>
        /// Empty means no sale exists yet. It decides which LinkPayment overload runs and which
        /// parameters go to Page_2_6_3.
        /// </summary>
        public string SaleRecNo { get; set; } = string.Empty;


        public bool WebViewBackProcessing { get; set; }

        /// <summary>
        /// Stays None unless OnNavigatedTo recognises a parameter set; every switch on it here
        /// handles only TicketPayment and ShopPayment.
        /// </summary>
        public PaymentMode Mode { get; set; }

        public enum PaymentMode
        {
            /// <summary> 無 </summary>
            [Description("無")]
            None = 0,

            /// <summary> 車票付款 </summary>
            [Description("車票付款")]
            TicketPayment = 1,

            /// <summary> 商城付款 </summary>
            [Description("商城付款")]
            ShopPayment = 2,
        }

        /// <summary>
        /// Static, so it is shared by all instances and holds the handler subscribed most recently.
        /// </summary>
        static EventHandler _pageWebNavigation;

        public Page_2_6_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "付款方式";


            // Only the newest view model of this page watches the web view: the earlier ones would
            // act on the same URL again.
            DataCentre.Instance.PageWebNavigation -= _pageWebNavigation;
            // Acts only on Android, and only for TextChangedEventArgs. A new text containing one
            // of two app schemes is passed to IAppLinker with a matching package id, and the page
            // then goes back one step. Other platforms and other texts are ignored, and exceptions
            // are swallowed.
            DataCentre.Instance.PageWebNavigation += _pageWebNavigation = async (s, e) =>
            {
                try
                {
                    if (e is Xamarin.Forms.TextChangedEventArgs args)
                    {
                        switch (Xamarin.Forms.Device.RuntimePlatform)
                        {
                            case Device.Android:
                                if (args.NewTextValue.Contains("jkos://"))
                                {
                                    DependencyService.Get<IAppLinker>().AppLinkByUrl(args.NewTextValue ?? "", "com.jkos.app");
                                    await NavigationService.GoBackAsync();
                                }
                                else if (args.NewTextValue.Contains("intent://pay/payment/"))
                                {
                                    DependencyService.Get<IAppLinker>().AppLinkByUrl(args.NewTextValue ?? "", "jp.naver.line.android");
                                    await NavigationService.GoBackAsync();
                                }
                                break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            };

            // List order is display order. PayTypeCode must match the cases in PaymentCommand, and
            // LinkPayment looks up PaymentText by it to build the progress message.
            PaymentWays = new ObservableCollection<PaymentObject>()
            {
                new PaymentObject{ PayTypeCode = "4", PaymentText = "LINE Pay", PaymentImage = "icon_card_linepay" },
                new PaymentObject{ PayTypeCode = "1", PaymentText = "信用卡付款", PaymentImage = "icon_card_creditcard" },
                new PaymentObject{ PayTypeCode = "3", PaymentText = "街口支付", PaymentImage = "icon_card_jkos" },
            };

            // Each time the page appears, removes the first Page_2_7_1 found in the main page's
            // navigation stack, so going back from here cannot land on it. Only one instance is
            // removed per appearance.
            this.AppearingCommand = new DelegateCommand(() =>
            {
                try
                {
                    if (Application.Current.MainPage.Navigation.NavigationStack.Any(a => a is Page_2_7_1))
                    {
                        if (Application.Current.MainPage.Navigation.NavigationStack.FirstOrDefault(f => f is Page_2_7_1) is Page_2_7_1 view)
                        {
                            Application.Current.MainPage.Navigation.RemovePage(view);
                        }
                    }
                }
                catch (Exception)
                {
                }
            });

            // Ignores anything that is not a PaymentObject. IsFuctionEnable works as a gate: it is
            // closed here and reopened only after the 2-second delay below. LinkPayment is async
            // void and is not awaited, so the delay, not the end of the request, decides when a
            // second tap is accepted.
            PaymentCommand = new DelegateCommand<object>(async obj =>
            {
                try
                {
                    if (obj is PaymentObject pay)
                    {
                        if (!IsFuctionEnable) return;
                        IsFuctionEnable = false;

                        switch (pay.PayTypeCode)
                        {
                            case "4":
                                // With no sale yet, the one-argument overload creates the sale
                                // from the stored order. Otherwise the existing sale number is
                                // paid.
                                if (string.IsNullOrEmpty(this.SaleRecNo))
                                {
                                    LinkPayment("4");
                                }
                                else
                                {
                                    LinkPayment("4", this.SaleRecNo);
                                }
                                break;
                            case "1":
                                // Parameter keys must match the ones Page_2_6_3's OnNavigatedTo
                                // checks.
                                NavigationParameters prarmesCreditCard = new NavigationParameters();

                                switch (Mode)
                                {
                                    // An existing sale carries no order object: Page_2_6_3 pays it by its number.
                                    case PaymentMode.TicketPayment when !string.IsNullOrEmpty(this.SaleRecNo):
                                        prarmesCreditCard.Add("TicketSaleRecNo", this.SaleRecNo);
                                        break;
                                    case PaymentMode.ShopPayment when !string.IsNullOrEmpty(this.SaleRecNo):
                                        prarmesCreditCard.Add("ShopSaleRecNo", this.SaleRecNo);
                                        break;
                                    // Reached only when SaleRecNo is empty. The order object is
                                    // stamped with payType "1" before it is handed on.
                                    case PaymentMode.TicketPayment:
                                        TicketPayment.payType = "1";
                                        prarmesCreditCard.Add("TicketPayment", TicketPayment);
                                        prarmesCreditCard.Add("OrderData", OrderData);
                                        break;
                                    case PaymentMode.ShopPayment:
                                        ShopPayment.payType = "1";
                                        prarmesCreditCard.Add("ShopPayment", ShopPayment);
                                        break;
                                }

                                // Card payment continues on Page_2_6_3, which reads the keys added
                                // above.
                                await NavigationService.NavigateAsync("Page_2_6_3", prarmesCreditCard);
                                break;

                            // Same overload choice as code "4", with the test written the other
                            // way round.
                            case "3":
                                if (!string.IsNullOrEmpty(this.SaleRecNo))
                                {
                                    LinkPayment("3", this.SaleRecNo);
                                }
                                else
                                {
                                    LinkPayment("3");
                                }
                                break;
                        }

                        // Example: a tap at t=0 starts the payment, taps before t=2 s return at
                        // the gate, and the next tap works after t=2 s.
                        await Task.Delay(2000);
                        IsFuctionEnable = true;
                    }
                }
                catch (Exception)
                {
                    // After an exception the gate reopens at once, without the 2-second wait.
                    IsFuctionEnable = true;
                }
            });

            // Only clears the progress message; it sends no request and does not change SaleRecNo.
            CancelPaymentCommand = new DelegateCommand<object>(async obj =>
            {
                try
                {
                    PaymentProcessingMsg = "";
                }
                catch (Exception)
                {
                }
            });
        }

        #region LinkPayment

        /// <summary>
        /// Pays an existing sale: Request0308 for tickets, Request0809 for shop orders, both with
        /// the sale number and pay type. The response is read as ITB_O_0308R in both modes.
        /// </summary>
        public async void LinkPayment(string payType, string salseRecNo)
        {
            try
            {
                // Preset to result "0", so the success path runs on the preset value if no mode
                // branch sends a request.
                ITB_O_0308R response = new ITB_O_0308R { result = "0" };

                ShowLoading("", "", true);

                switch (Mode)
                {
                    case PaymentMode.TicketPayment:
                        response = await ApiCentre.Instance.Request0308(new ITB_O_0308
                        {
                            saleRecNo = salseRecNo,
                            payType = payType,
                        });
                        break;

                    case PaymentMode.ShopPayment:
                        response = await ApiCentre.Instance.Request0809(new ITB_O_0809
                        {
                            saleRecNo = salseRecNo,
                            payType = payType,
                        });
                        break;
                }

                HideLoading();

                if (response.result == "0")
                {
                    // A URL starting with "http:" or "https:" is opened through OpenUrl. Any other
                    // URL goes to IAppLinker with the Android package id, or on other platforms
                    // the fixed numeric id.
                    if (response.paymentUrl.StartsWith("http:") || response.paymentUrl.StartsWith("https:"))
                    {
                        OpenUrl(response.paymentUrl);
                    }
                    else
                    {
                        DependencyService.Get<IAppLinker>().AppLinkByUrl(response.paymentUrl, Device.RuntimePlatform == Device.Android ? "jp.naver.line.android" : "443904275");
                    }
                    // Example: payType "3" finds the entry "街口支付" and gives "正在使用 街口支付 付款中...". An
                    // unknown code gives null, which concatenates as empty text.
                    PaymentProcessingMsg = "正在使用 " + PaymentWays.FirstOrDefault(f => f.PayTypeCode == payType)?.PaymentText + " 付款中...";
                }
                else
                {
                    // A message containing "token" counts as an invalid login. After the alert,
                    // the absolute path resets the navigation stack to the login page.
                    if (response.message.Contains("token"))
                    {
                        await PageDialogService.DisplayAlertAsync("", "用戶資訊失效 請重新登入", "確認");
                        await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                    }
                    else
                    {
                        // Any other failure is shown as a toast built from the response.
                        DataCentre.Instance.ToastMessage(response);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Creates a sale from the stored order object with the given pay type. If the object for
        /// the current mode is null, the loading overlay is hidden and a toast is shown before any
        /// request.
        /// </summary>
        public async void LinkPayment(string payType)
        {
            try
            {
                ITB_O_0307R response = new ITB_O_0307R { result = "0" };

                ShowLoading("", "", true);

                switch (Mode)
                {
                    case PaymentMode.TicketPayment:
                        if (TicketPayment == null)
                        {
                            HideLoading();
                            DataCentre.Instance.ToastMessage("訂單資料不完整", false);
                            return;
                        }

                        // Stamps the chosen code on the shared order object, so whatever payType
                        // it had before is replaced.
                        TicketPayment.payType = payType;

                        response = await ApiCentre.Instance.Request0307(TicketPayment);
                        break;

                    case PaymentMode.ShopPayment:
                        if (ShopPayment == null)
                        {
                            HideLoading();
                            DataCentre.Instance.ToastMessage("訂單資料不完整", false);
                            return;
                        }

                        ShopPayment.payType = payType;

                        response = await ApiCentre.Instance.Request0808(ShopPayment);
                        break;
                }

                // Reached on every request path, so the overlay shown above is always hidden
                // before the result is handled.
                HideLoading();

                if (response.result == "0")
                {
                    // Storing the new sale number makes the next tap use the overload that pays an
                    // existing sale.
                    SaleRecNo = response.saleRecNo;
                    // Only the "http" prefix is tested here, so both "http:" and "https:" URLs are
                    // opened by OpenUrl.
                    if (response.paymentUrl.StartsWith("http"))
                    {
                        OpenUrl(response.paymentUrl);
                    }
                    else
                    {
                        DependencyService.Get<IAppLinker>().AppLinkByUrl(response.paymentUrl, Device.RuntimePlatform == Device.Android ? "jp.naver.line.android" : "443904275");
                    }
                    PaymentProcessingMsg = "正在使用 " + PaymentWays.FirstOrDefault(f => f.PayTypeCode == payType)?.PaymentText + " 付款中...";
                }
                else
                {
                    if (response.message.Contains("token"))
                    {
                        // The sale number is stored even on failure. If the server returned one, a
                        // retry pays that sale; if it is empty, a retry creates a new sale.
                        SaleRecNo = response.saleRecNo;
                        await PageDialogService.DisplayAlertAsync("", "用戶資訊失效 請重新登入", "確認");
                        await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                    }
                    else
                    {
                        SaleRecNo = response.saleRecNo;
                        DataCentre.Instance.ToastMessage(response);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion LinkPayment


        #region OnNavigatedTo

        /// <summary>
        /// OnNavigatedTo
        /// </summary>
        /// <param name="parameters"></param>

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Checks the parameter sets in a fixed order and returns at the first match: new
            // ticket order, new shop order, ticket sale number, shop sale number. A TicketPayment
            // without a usable OrderData falls through to the later checks.
            base.OnNavigatedTo(parameters);

            try
            {
                if (parameters.ContainsKey("TicketPayment"))
                {
                    if (parameters["TicketPayment"] is ITB_O_0307 ticketPayment && parameters.ContainsKey("OrderData"))
                    {
                        if (parameters["OrderData"] is Page_2_1_2_ViewModel.OrderDataModel data)
                        {
                            Mode = PaymentMode.TicketPayment;
                            TicketPayment = ticketPayment;
                            OrderData = data;
                            IsNoteVisible = true;
                            return;
                        }
                    }
                }


                if (parameters.ContainsKey("ShopPayment"))
                {
                    if (parameters["ShopPayment"] is ITB_O_0808 shopPayment)
                    {
                        Mode = PaymentMode.ShopPayment;
                        ShopPayment = shopPayment;
                        IsNoteVisible = false;
                        return;
                    }
                }


                if (parameters.ContainsKey("TicketSaleRecNo"))
                {
                    // A value that is not a string gives null here, so the block is skipped and
                    // the state is left unchanged.
                    string recno = parameters["TicketSaleRecNo"] as string;

                    if(recno is string)
                    {
                        Mode = PaymentMode.TicketPayment;

                        SaleRecNo = recno;

                        IsNoteVisible = false;

                        return;
                    }
                }


                // Last check, so it needs no early return.
                if (parameters.ContainsKey("ShopSaleRecNo"))
                {
                    string recno = parameters["ShopSaleRecNo"] as string;


                    if (recno is string)
                    {
                        Mode = PaymentMode.ShopPayment;

                        SaleRecNo = recno;

                        IsNoteVisible = false;

                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion OnNavigatedTo
    }

    /// <summary>
    /// One selectable payment method. PayTypeCode is the value sent to the server as payType, and
    /// PaymentImage is a resource name.
    /// </summary>
    public class PaymentObject
    {
        public string PayTypeCode { get; set; } = "";
        public string PaymentText { get; set; } = "";
        public string PaymentImage { get; set; } = "";
    }
};
