/*
 * Collects and checks recipient details before payment. Each time the page appears, the fields are
 * prefilled from DataCentre.Instance.LoginInfo. City and Region are chosen from action sheets fed
 * by AddressProvider. InvoiceCommand validates the fields in a fixed order, writes them into the
 * PaymentData object received from Page_3_1_6, and forwards it as "ShopPayment" to Page_2_5_1 or
 * Page_2_6_1 depending on CartData.isInvoice. OnNavigatedTo has to deliver both PaymentData and
 * CartData before InvoiceCommand can run.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;

namespace TorlaZa.ViewModels
{
    public class Page_3_1_7_ViewModel : Page_Base_ViewModel
    {
        private string _RecipientName = "";
        /// <summary>
        /// "縣市" and "鄉鎮市區" are placeholder values that also mean "not chosen yet". InvoiceCommand
        /// rejects them, and CountyCommand resets Region back to its placeholder.
        /// </summary>
        private string _City = "縣市";
        private string _Region = "鄉鎮市區";
        private string _Address = "";
        private string _Phone = "";
        private string _Email = "";
        private ITB_O_0805R _cartData;
        /// <summary>
        /// Shared address source that supplies the city list and each city's list of areas.
        /// </summary>
        private AddressProvider _addressModel = AddressProvider.Instance;

        public ICommand InvoiceCommand { get; set; }
        public ICommand CountyCommand { get; set; }
        public ICommand RegionCommand { get; set; }
        /// <summary>
        /// Received from the previous page and changed in place by InvoiceCommand, so the object
        /// forwarded to the next page is the same one that was passed in.
        /// </summary>
        public ITB_O_0808 PaymentData { get; set; }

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
        public string RecipientName
        {
            get
            {
                return _RecipientName;
            }
            set
            {
                SetProperty(ref _RecipientName, value);
            }
        }
        public string City
        {
            get
            {
                return _City;
            }
            set
            {
                SetProperty(ref _City, value);
            }
        }
        public string Region
        {
            get
            {
                return _Region;
            }
            set
            {
                SetProperty(ref _Region, value);
            }
        }
        public string Address
        {
            get
            {
                return _Address;
            }
            set
            {
                SetProperty(ref _Address, value);
            }
        }
        public string Phone
        {
            get
            {
                return _Phone;
            }
            set
            {
                SetProperty(ref _Phone, value);
            }
        }
        public string Email
        {
            get
            {
                return _Email;
            }
            set
            {
                SetProperty(ref _Email, value);
            }
        }

        public Page_3_1_7_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "訂購人資訊";

            // Runs on every appearing, so any edits the user made are overwritten by the stored
            // member values after returning to this page. Phone is filled from the account value.
            AppearingCommand = new DelegateCommand(async () =>
            {
                try
                {
                    RecipientName = DataCentre.Instance.LoginInfo.Name;
                    City = DataCentre.Instance.LoginInfo.City;
                    Region = DataCentre.Instance.LoginInfo.Zone;
                    Address = DataCentre.Instance.LoginInfo.Address;
                    Email = DataCentre.Instance.LoginInfo.Email;
                    Phone = DataCentre.Instance.LoginInfo.Account;
                }
                catch (Exception ex)
                {

                }
            });

            this.InvoiceCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // The checks run in the order shown. The first one that fails shows its toast
                    // and stops the command, so only one problem is reported per tap.
                    if (string.IsNullOrEmpty(RecipientName))
                    {
                        DataCentre.Instance.ToastMessage("請輸入收件人");
                        return;
                    }
                    if (string.IsNullOrEmpty(City) || City == "縣市")
                    {
                        DataCentre.Instance.ToastMessage("請選擇縣市");
                        return;
                    }
                    if (string.IsNullOrEmpty(Region) || Region == "鄉鎮市區")
                    {
                        DataCentre.Instance.ToastMessage("請選擇區域");
                        return;
                    }
                    if (string.IsNullOrEmpty(Address))
                    {
                        DataCentre.Instance.ToastMessage("請輸入地址");
                        return;
                    }
                    // The email must be non-empty and match the DataCentre.EmailVerify pattern.
                    if (string.IsNullOrEmpty(Email) || !Regex.IsMatch(Email, DataCentre.EmailVerify))
                    {
                        DataCentre.Instance.ToastMessage("請輸入正確的電子信箱");
                        return;
                    }

                    // The pattern has no anchors, so it passes whenever any run of 9 or 10 digits
                    // appears in the string. For example, "0912345678" passes and "12345678"
                    // fails.
                    if (!Regex.IsMatch(Phone, "[0-9]{9,10}"))
                    {
                        DataCentre.Instance.ToastMessage("請確認聯絡號碼是否正確");
                        return;
                    }

                    #region ITB_O_0808
                    PaymentData.recipient = RecipientName;
                    PaymentData.recipientAddress = Address;
                    PaymentData.recipientArea = Region;
                    PaymentData.recipientCity = City;
                    PaymentData.recipientMail = Email;
                    PaymentData.recipientTel = Phone;
                    #endregion
                    NavigationParameters pairs = new NavigationParameters();
                    pairs.Add("ShopPayment", PaymentData);

                    // CartData.isInvoice picks the next page. Both pages receive the same
                    // "ShopPayment" parameter.
                    if (CartData.isInvoice)
                    {
                        await NavigationService.NavigateAsync("Page_2_5_1", pairs);
                    }
                    else
                    {
                        await NavigationService.NavigateAsync("Page_2_6_1", pairs);
                    }

                }
                catch (Exception ex)
                {

                }
            });

            this.CountyCommand = new DelegateCommand(async () =>
        {
            // "確認" is the cancel button, so pressing it, or dismissing the sheet (null), keeps
            // the current city. Choosing a new city resets Region, because the old district may
            // not belong to the new city.
            string s = await PageDialogService.DisplayActionSheetAsync("請選擇縣市", "確認", null, _addressModel.GetCityList().ToArray());
            if (s != null && s != "確認")
            {
                City = s;
                Region = "鄉鎮市區";
            }
        });
            this.RegionCommand = new DelegateCommand(async () =>
            {
                // The area list comes from the current City. When that list is empty, no sheet is
                // shown and Region keeps its value. As with CountyCommand, picking "確認" or
                // dismissing the sheet leaves Region unchanged.
                var items = _addressModel.GetAreaListByCityName(City).ToArray();
                if (items.Length > 0)
                {
                    string s = await PageDialogService.DisplayActionSheetAsync("請選擇鄉鎮市區", "確認", null, items);
                    if (s != null && s != "確認")
                    {
                        Region = s;
                    }
                }
            });
        }
        /// <summary>
        /// Each parameter is applied only when it is present and of the expected type, so a missing
        /// or mistyped value leaves the earlier PaymentData or CartData in place.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                if (parameters.ContainsKey("ShopPayment"))
                {
                    ITB_O_0808 cartCache = parameters["ShopPayment"] as ITB_O_0808;
                    if (cartCache != null)
                    {
                        PaymentData = cartCache;
                    }
                }

                if (parameters.ContainsKey("CartData"))
                {
                    ITB_O_0805R cartCache = parameters["CartData"] as ITB_O_0805R;
                    if (cartCache != null)
                    {
                        CartData = cartCache;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
