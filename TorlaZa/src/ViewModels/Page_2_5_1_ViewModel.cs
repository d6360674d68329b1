/*
 * Drives the invoice form shown before a ticket payment, a shop payment or a ticket refund
 * completes. OnNavigatedTo picks a Mode from the navigation parameters, keeps the request object
 * that came with them, and prefills both that object and the bound form fields from the invoice
 * data saved in DataCentre. The commands update the bound selection indexes and the city and
 * district pickers. ConfirmCommand dispatches on Mode to one of three Run methods, which validate
 * the form for the chosen invoice type, write the values into that mode's request object and save
 * them through 儲存發票資訊. The payment modes then navigate on to Page_2_6_1 with the object, while the
 * refund mode submits it through ApiCentre and reports the outcome.
 */
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Linq;
using System.Windows.Input;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;
using static TorlaZa.ViewModels.Page_2_1_2_ViewModel;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// The three int selections are zero-based indexes bound to the form, while the request objects
    /// and the saved container hold one-based strings. For example, an InvoiceType of 2 is written
    /// as "3", and RestoreInvoiceData turns a stored "3" back into 2, so both directions must
    /// change together.
    /// </summary>
    public class Page_2_5_1_ViewModel : Page_Base_ViewModel
    {
        public ICommand DonationTypeCommand { get; set; }
        public ICommand ElectronicTypeCommand { get; set; }
        public ICommand CountyCommand { get; set; }
        public ICommand TownshipCommand { get; set; }
        public ICommand ConfirmCommand { get; set; }
        /// <summary>
        /// OnNavigatedTo sets this only in ticket-payment mode, and RunTicketPayment forwards it to
        /// Page_2_6_1 together with TicketPayment.
        /// </summary>
        public OrderDataModel OrderData { get; set; }


        /// <summary>
        /// Request object for ticket payment. It arrives through the "TicketPayment" navigation
        /// parameter, is prefilled by RestoreInvoiceData, is filled in by RunTicketPayment and is
        /// then passed on to the next page.
        /// </summary>
        public ITB_O_0307 TicketPayment { get; set; }
        /// <summary>
        /// Request object for shop payment. It is read from the "ShopPayment" parameter and filled
        /// in and forwarded by RunShopPayment.
        /// </summary>
        public ITB_O_0808 ShopPayment { get; set; }
        /// <summary>
        /// Refund request read from the "TicketRefundData" parameter. RunTicketRefund completes it
        /// and sends it through Request0508; its compId, saleRecNo and tktNo also go into the
        /// return link.
        /// </summary>
        public ITB_O_0508 TicketRefundData { get; set; }

        /// <summary>
        /// Scales a base of 12.5 by BasicFont and truncates toward zero. For example, a BasicFont
        /// of 1.2 gives 15, and 1.3 gives 16.25, which becomes 16.
        /// </summary>
        public int RadioButtonRadius => (int)(DataCentre.Instance.BasicFont * 12.5);

        /// <summary>
        /// Shared provider that supplies the city and district lists shown by CountyCommand and
        /// TownshipCommand.
        /// </summary>
        private AddressProvider _addressModel = AddressProvider.Instance;


        /// <summary>
        /// Starts at 1, so until RestoreInvoiceData succeeds the form opens on the case 1 branch of
        /// the Run methods, which covers the phone barcode, certificate or address choices.
        /// </summary>
        private int _InvoiceType = 1;
        public int InvoiceType
        {
            get => _InvoiceType;
            set => SetProperty(ref _InvoiceType, value);
        }

        /// <summary>
        /// An index of 0 or 1 picks one of the fixed codes "919" or "510". An index of 2 means the
        /// user typed DonationCode, which is the only case that gets validated.
        /// </summary>
        private int _InvoiceDonationType;
        public int InvoiceDonationType
        {
            get => _InvoiceDonationType;
            set => SetProperty(ref _InvoiceDonationType, value);
        }

        /// <summary>
        /// Index 0 requires the city, district and street address, index 1 requires PhoneCodeText,
        /// and index 2 requires CertificateText.
        /// </summary>
        private int _InvoiceVehicleType;
        public int InvoiceVehicleType
        {
            get => _InvoiceVehicleType;
            set => SetProperty(ref _InvoiceVehicleType, value);
        }

        /// <summary>
        /// Read by the Run methods only when InvoiceDonationType is 2. RestoreInvoiceData fills it
        /// from the saved code whatever the saved donation type is.
        /// </summary>
        private string _DonationCode = "";
        public string DonationCode
        {
            get => _DonationCode;
            set => SetProperty(ref _DonationCode, value);
        }

        /// <summary>
        /// This exact placeholder text marks that no city has been chosen yet. The Run methods
        /// compare against it, and RestoreInvoiceData puts it back when the saved city is empty, so
        /// all of these places must use the same text.
        /// </summary>
        private string _CityName = "縣市";
        public string CityName
        {
            get => _CityName;
            set => SetProperty(ref _CityName, value);
        }

        /// <summary>
        /// Placeholder meaning that no district has been chosen. CountyCommand resets RegionName to
        /// it whenever the city changes, and the address check rejects it.
        /// </summary>
        private string _RegionName = "鄉鎮市區";
        public string RegionName
        {
            get => _RegionName;
            set => SetProperty(ref _RegionName, value);
        }

        /// <summary>
        /// Free-text street part of the address. If it is empty, the index 0 address check fails.
        /// </summary>
        private string _streetName = "";
        public string StreetName
        {
            get => _streetName;
            set => SetProperty(ref _streetName, value);
        }

        /// <summary>
        /// Accepted only when it matches DataCentre.RegexPhoneBar and is exactly 8 characters long.
        /// RestoreInvoiceData fills it only when the saved vehicle type is "2".
        /// </summary>
        private string _phoneCodeText = "";
        public string PhoneCodeText
        {
            get => _phoneCodeText;
            set => SetProperty(ref _phoneCodeText, value);
        }

        /// <summary>
        /// Accepted only when it matches DataCentre.RegexCertificate and is exactly 16 characters
        /// long. It is restored only when the saved vehicle type is "3".
        /// </summary>
        private string _certificateText = "";
        public string CertificateText
        {
            get => _certificateText;
            set => SetProperty(ref _certificateText, value);
        }

        /// <summary>
        /// Two-line label built once, when the view model is constructed: a gray title, a newline
        /// span, then a smaller silver note. The font sizes use the BasicFont value at that moment;
        /// for example, a BasicFont of 1 gives sizes 18 and 13.
        /// </summary>
        private FormattedString _memberContainer = new FormattedString()
        {
            Spans =
            {
                new Span
                {
                    FontSize = DataCentre.Instance.BasicFont * 18d,
                    Text="會員載具",
                    TextColor=Color.Gray
                },
                 new Span
                {
                    Text=Environment.NewLine
                },
                new Span
                {
                    FontSize=DataCentre.Instance.BasicFont * 13d,
                    Text="電子發票若中獎將寄送至聯絡人地址",
                    TextColor=Color.Silver
                }
            }
        };
        public FormattedString MemberContainer
        {
            get => _memberContainer;
            set => SetProperty(ref _memberContainer, value);
        }

        /// <summary>
        /// The size comes from the application resource "fontSizeMicro", read while this view model
        /// is constructed. The key must exist and hold a boxed double, or the unboxing cast throws
        /// and construction fails.
        /// </summary>
        private FormattedString _content = new FormattedString()
        {
            Spans =
            {
                new Span
                {
                    FontSize = (double)Application.Current.Resources["fontSizeMicro"],
                    Text="若發票中獎我們會主動通知您，為了您的權益，請確實填寫通訊地址，" +
                        "若未依期限配合辦理中獎手續等相關事宜者，即視為自動放棄中獎資格",
                    TextColor=Color.Gray
                }
            }
        };
        public FormattedString Content
        {
            get => _content;
            set => SetProperty(ref _content, value);
        }

        /// <summary>
        /// Must match DataCentre.RegexCompanyInvoice and be exactly 8 characters long.
        /// CompanyInvoiceName is copied as entered, with no check.
        /// </summary>
        private string _CompanyInvoiceCode = "";
        public string CompanyInvoiceCode
        {
            get => _CompanyInvoiceCode;
            set => SetProperty(ref _CompanyInvoiceCode, value);
        }

        private string _CompanyInvoiceName = "";
        public string CompanyInvoiceName
        {
            get => _CompanyInvoiceName;
            set => SetProperty(ref _CompanyInvoiceName, value);
        }

        /// <summary>
        /// Set by OnNavigatedTo. It decides which Run method ConfirmCommand calls and which request
        /// object 儲存發票資訊 copies from. It stays None when no known parameter set arrives.
        /// </summary>
        public InvoiceMode Mode { get; set; }

        /// <summary>
        /// Assigned only on the refund path in OnNavigatedTo. When UmajiID.IsAny() holds, the
        /// refund outcome is reported through an alert plus an app link instead of the popup.
        /// </summary>
        private string UmajiID { get; set; } = "";

        /// <summary>
        /// Only stores the services and wires the commands. No invoice data is loaded here; that
        /// waits for OnNavigatedTo.
        /// </summary>
        public Page_2_5_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "開立發票";
            // The view passes the chosen option as a string command parameter, which GetInt turns
            // into the index. Non-string parameters are ignored, and any exception leaves the
            // previous index in place.
            DonationTypeCommand = new DelegateCommand<object>((object obj) =>
            {
                try
                {
                    if (obj is string str)
                    {
                        InvoiceDonationType = str.GetInt();
                    }
                }
                catch (Exception)
                {
                }
            });
            // Same handling as DonationTypeCommand, but it sets InvoiceVehicleType. It decides
            // which of the phone barcode, certificate or address inputs the Run methods check.
            ElectronicTypeCommand = new DelegateCommand<object>((object obj) =>
            {
                try
                {
                    if (obj is string str)
                    {
                        InvoiceVehicleType = str.GetInt();
                    }
                }
                catch (Exception)
                {
                }
            });
            CountyCommand = new DelegateCommand(async () =>
            {
                // "確認" is passed as the cancel button, with no destroy button, and the provider's
                // city list forms the options. Cancelling therefore returns "確認" itself.
                string result = await PageDialogService.DisplayActionSheetAsync("請選擇縣市", "確認", null, _addressModel.GetCityList().ToArray());
                // A cancel keeps the current city. Picking a city resets RegionName to its
                // placeholder, because the old district belonged to the previous city and would
                // fail no check otherwise.
                if (result != "確認")
                {
                    CityName = result;
                    RegionName = "鄉鎮市區";
                }

            });
            TownshipCommand = new DelegateCommand(async () =>
            {
                // Districts are looked up by the current CityName. When the provider returns none,
                // for example before any city is chosen, no sheet is shown at all.
                var area = _addressModel.GetAreaListByCityName(CityName).ToArray();
                if (area.Length > 0)
                {
                    string result = await PageDialogService.DisplayActionSheetAsync("請選擇鄉鎮市區", "確認", null, area);
                    // As in CountyCommand, a result equal to the cancel text leaves RegionName
                    // unchanged.
                    if (result != "確認")
                    {
                        RegionName = result;
                    }
                }

            });
            // The Run methods are async void, so this lambda does not await them. Each Run method
            // catches its own failures, and this catch only sees exceptions raised before a Run
            // method's first await.
            ConfirmCommand = new DelegateCommand(async () =>
            {
                try
                {
                    switch (Mode)
                    {
                        case InvoiceMode.TicketPayment:
                            RunTicketPayment();
                            break;
                        case InvoiceMode.ShopPayment:
                            RunShopPayment();
                            break;
                        case InvoiceMode.TicketRefund:
                            RunTicketRefund();
                            break;
                        // Mode None, which is also what remains when OnNavigatedTo matched
                        // nothing, makes Confirm do nothing.
                        case InvoiceMode.None:
                            break;
                    }
                    
                }
                catch (Exception)
                {
                }
            });

        }

        /// <summary>
        /// Copies the ten invoice fields from the request object of the current Mode into the
        /// container held by DataCentre, then stores it. RestoreInvoiceData reads the same
        /// container on the next visit, so whatever is saved here becomes the next form's prefill.
        /// </summary>
        private void 儲存發票資訊()
        {
            // Starts from the stored container rather than a new one, so the modes without a case
            // here, such as None, write back the existing values unchanged.
            var container = DataCentre.Instance.ReadInvoiceData();

            switch (Mode)
            {
                case InvoiceMode.None:
                    break;
                case InvoiceMode.TicketPayment:
                    container.invoiceType = TicketPayment.invoiceType;
                    container.invoiceDonationType = TicketPayment.invoiceDonationType;
                    container.invoiceDonationCode = TicketPayment.invoiceDonationCode;
                    container.invoiceVehicleType = TicketPayment.invoiceVehicleType;
                    container.invoiceVehicleCode = TicketPayment.invoiceVehicleCode;
                    container.invoiceCity = TicketPayment.invoiceCity;
                    container.invoiceArea = TicketPayment.invoiceArea;
                    container.invoiceAddress = TicketPayment.invoiceAddress;
                    container.invoiceTaxId = TicketPayment.invoiceTaxId;
                    container.invoiceBuyerName = TicketPayment.invoiceBuyerName;
                    break;
                case InvoiceMode.ShopPayment:
                    container.invoiceType = ShopPayment.invoiceType;
                    container.invoiceDonationType = ShopPayment.invoiceDonationType;
                    container.invoiceDonationCode = ShopPayment.invoiceDonationCode;
                    container.invoiceVehicleType = ShopPayment.invoiceVehicleType;
                    container.invoiceVehicleCode = ShopPayment.invoiceVehicleCode;
                    container.invoiceCity = ShopPayment.invoiceCity;
                    container.invoiceArea = ShopPayment.invoiceArea;
                    container.invoiceAddress = ShopPayment.invoiceAddress;
                    container.invoiceTaxId = ShopPayment.invoiceTaxId;
                    container.invoiceBuyerName = ShopPayment.invoiceBuyerName;
                    break;
                case InvoiceMode.TicketRefund:
                    container.invoiceType = TicketRefundData.invoiceType;
                    container.invoiceDonationType = TicketRefundData.invoiceDonationType;
                    container.invoiceDonationCode = TicketRefundData.invoiceDonationCode;
                    container.invoiceVehicleType = TicketRefundData.invoiceVehicleType;
                    container.invoiceVehicleCode = TicketRefundData.invoiceVehicleCode;
                    container.invoiceCity = TicketRefundData.invoiceCity;
                    container.invoiceArea = TicketRefundData.invoiceArea;
                    container.invoiceAddress = TicketRefundData.invoiceAddress;
                    container.invoiceTaxId = TicketRefundData.invoiceTaxId;
                    container.invoiceBuyerName = TicketRefundData.invoiceBuyerName;
                    break;
            }

            // Runs after the switch for every mode, so storage happens even when nothing was
            // copied.
            DataCentre.Instance.StorageInvoiceData(container);
        }

        /// <summary>
        /// Validates the form for the selected InvoiceType, fills TicketPayment and moves to
        /// Page_2_6_1. Each failed check shows a toast and returns early, with nothing saved and no
        /// navigation. Only the fields of the chosen branch are written; the others keep what
        /// RestoreInvoiceData copied in.
        /// </summary>
        public async void RunTicketPayment()
        {
            try
            {
                // Written before any validation, so a rejected attempt still leaves the new
                // one-based type on TicketPayment. For example, index 0 becomes "1".
                TicketPayment.invoiceType = (InvoiceType + 1).ToString();
                switch (InvoiceType)
                {
                    case 0:
                        // Only the typed code needs checking. The two fixed choices supply their
                        // codes further down.
                        if (InvoiceDonationType == 2)
                        {
                            if (string.IsNullOrEmpty(DonationCode))
                            {
                                DataCentre.Instance.ToastMessage("請輸入捐贈碼");
                                return;
                            }
                            else
                            {
                                // The pattern comes from DataCentre.RegexDonationCode. The toast
                                // text describes the expected format to the user.
                                if (!System.Text.RegularExpressions.Regex.IsMatch(DonationCode, DataCentre.Instance.RegexDonationCode))
                                {
                                    DataCentre.Instance.ToastMessage("捐贈碼為3~7碼數字");
                                    return;
                                }
                            }
                        }
                        TicketPayment.invoiceDonationType = (InvoiceDonationType + 1).ToString();
                        // Example: with InvoiceDonationType 1, the stored type is "2" and the code
                        // is "510"; with InvoiceDonationType 2, the code is the validated
                        // DonationCode.
                        TicketPayment.invoiceDonationCode = InvoiceDonationType == 0 ? "919" : InvoiceDonationType == 1 ? "510" : DonationCode;
                        break;
                    case 1:
                        if (InvoiceVehicleType == 1)
                        {
                            if (string.IsNullOrEmpty(PhoneCodeText))
                            {
                                DataCentre.Instance.ToastMessage("請輸入手機條碼");
                                return;
                            }
                            else
                            {
                                // Both conditions must hold: the RegexPhoneBar match and a length
                                // of exactly 8. A string that matches the pattern at some other
                                // length is still rejected.
                                if (!System.Text.RegularExpressions.Regex.IsMatch(PhoneCodeText, DataCentre.Instance.RegexPhoneBar) || PhoneCodeText.Length != 8)
                                {
                                    DataCentre.Instance.ToastMessage("手機條碼格式有問題");
                                    return;
                                }
                            }
                        }
                        else if (InvoiceVehicleType == 2)
                        {
                            if (string.IsNullOrEmpty(CertificateText))
                            {
                                DataCentre.Instance.ToastMessage("請輸入自然人憑證號碼");
                                return;
                            }
                            else
                            {
                                if (!System.Text.RegularExpressions.Regex.IsMatch(CertificateText, DataCentre.Instance.RegexCertificate) || CertificateText.Length != 16)
                                {
                                    DataCentre.Instance.ToastMessage("自然人憑證格式有問題");
                                    return;
                                }
                            }
                        }
                        else if (InvoiceVehicleType == 0)
                        {
                            // The address counts as complete only when the city and district
                            // differ from their placeholders and the street is non-empty.
                            if (CityName == "縣市" || RegionName == "鄉鎮市區" || string.IsNullOrEmpty(StreetName))
                            {
                                DataCentre.Instance.ToastMessage("請輸入完整的地址內容");
                                return;
                            }
                        }
                        // Example: with InvoiceVehicleType 1, the type becomes "2", the code
                        // becomes PhoneCodeText, and the city, area and address are set to empty
                        // strings. Only index 0 keeps the address parts.
                        TicketPayment.invoiceVehicleType = (InvoiceVehicleType + 1).ToString();
                        TicketPayment.invoiceVehicleCode = InvoiceVehicleType == 0 ? "" : InvoiceVehicleType == 1 ? PhoneCodeText : CertificateText;
                        TicketPayment.invoiceCity = InvoiceVehicleType == 0 ? CityName : "";
                        TicketPayment.invoiceArea = InvoiceVehicleType == 0 ? RegionName : "";
                        TicketPayment.invoiceAddress = InvoiceVehicleType == 0 ? StreetName : "";
                        break;
                    case 2:
                        // Company invoices require a tax ID that matches RegexCompanyInvoice and
                        // has exactly 8 characters. The buyer name is taken as is.
                        if (string.IsNullOrEmpty(CompanyInvoiceCode))
                        {
                            DataCentre.Instance.ToastMessage("請輸入公司統一編號");
                            return;
                        }
                        else
                        {
                            if (!System.Text.RegularExpressions.Regex.IsMatch(CompanyInvoiceCode, DataCentre.Instance.RegexCompanyInvoice) || CompanyInvoiceCode.Length != 8)
                            {
                                DataCentre.Instance.ToastMessage("請確認統一編號是否正確");
                                return;
                            }
                        }
                        TicketPayment.invoiceTaxId = CompanyInvoiceCode;
                        TicketPayment.invoiceBuyerName = CompanyInvoiceName;
                        break;
                }
                // Saving comes after all checks pass and before navigating, so only accepted
                // values are prefilled on the next visit.
                儲存發票資訊();
                // Page_2_6_1 receives both the filled TicketPayment and the OrderData that came
                // into this page.
                NavigationParameters pars = new NavigationParameters();
                pars.Add("TicketPayment", TicketPayment);
                pars.Add("OrderData", OrderData);
                await NavigationService.NavigateAsync("Page_2_6_1", pars);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Follows the same flow as RunTicketPayment, using ShopPayment. It adds a character screen
        /// on the address parts and passes only ShopPayment to Page_2_6_1.
        /// </summary>
        public async void RunShopPayment()
        {
            try
            {
                // As in the ticket flow, the one-based type is written before validation runs.
                ShopPayment.invoiceType = (InvoiceType + 1).ToString();
                switch (InvoiceType)
                {
                    case 0:
                        if (InvoiceDonationType == 2)
                        {
                            if (string.IsNullOrEmpty(DonationCode))
                            {
                                DataCentre.Instance.ToastMessage("請輸入捐贈碼");
                                return;
                            }
                            else
                            {
                                if (!System.Text.RegularExpressions.Regex.IsMatch(DonationCode, DataCentre.Instance.RegexDonationCode))
                                {
                                    DataCentre.Instance.ToastMessage("捐贈碼為3~7碼數字");
                                    return;
                                }
                            }
                        }
                        ShopPayment.invoiceDonationType = (InvoiceDonationType + 1).ToString();
                        ShopPayment.invoiceDonationCode = InvoiceDonationType == 0 ? "919" : InvoiceDonationType == 1 ? "510" : DonationCode;
                        break;
                    case 1:
                        if (InvoiceVehicleType == 1)
                        {
                            if (string.IsNullOrEmpty(PhoneCodeText))
                            {
                                DataCentre.Instance.ToastMessage("請輸入手機條碼");
                                return;
                            }
                            else
                            {
                                if (!System.Text.RegularExpressions.Regex.IsMatch(PhoneCodeText, DataCentre.Instance.RegexPhoneBar) || PhoneCodeText.Length != 8)
                                {
                                    DataCentre.Instance.ToastMessage("手機條碼格式有問題");
                                    return;
                                }
                            }
                        }
                        else if (InvoiceVehicleType == 2)
                        {
                            if (string.IsNullOrEmpty(CertificateText))
                            {
                                DataCentre.Instance.ToastMessage("請輸入自然人憑證號碼");
                                return;
                            }
                            else
                            {
                                if (!System.Text.RegularExpressions.Regex.IsMatch(CertificateText, DataCentre.Instance.RegexCertificate) || CertificateText.Length != 16)
                                {
                                    DataCentre.Instance.ToastMessage("自然人憑證格式有問題");
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // This else covers every vehicle index other than 1 and 2. The
                            // completeness check below it applies only to index 0, but the
                            // character screen runs for any such index.
                            if (InvoiceVehicleType == 0)
                            {
                                if (CityName == "縣市" || RegionName == "鄉鎮市區" || string.IsNullOrEmpty(StreetName))
                                {
                                    DataCentre.Instance.ToastMessage("請輸入完整的地址內容");
                                    return;
                                }
                            }
                            // Rejects a city containing any of the listed characters or the text
                            // "putDouble". This check, and the two after it, report through an
                            // awaited alert dialog rather than a toast.
                            if (CityName.Contains("<") || CityName.Contains("|") || CityName.Contains("/") || CityName.Contains("@") || CityName.Contains("%") || CityName.Contains("putDouble"))
                            {
                                await PageDialogService.DisplayAlertAsync("","縣市不可以包含特定的特殊字","確認");
                                return;
                            }
                            if (RegionName.Contains("<") || RegionName.Contains("|") || RegionName.Contains("/") || RegionName.Contains("@") || RegionName.Contains("%") || RegionName.Contains("putDouble"))
                            {
                                await PageDialogService.DisplayAlertAsync("", "鄉鎮市區不可以包含特定的特殊字", "確認");
                                return;
                            }
                            if (StreetName.Contains("<") || StreetName.Contains("|") || StreetName.Contains("/") || StreetName.Contains("@") || StreetName.Contains("%") || StreetName.Contains("putDouble"))
                            {
                                await PageDialogService.DisplayAlertAsync("", "地址不可以包含特定的特殊字", "確認");
                                return;
                            }
                        }
                        // The same index-to-string mapping as RunTicketPayment, applied to
                        // ShopPayment.
                        ShopPayment.invoiceVehicleType = (InvoiceVehicleType + 1).ToString();
                        ShopPayment.invoiceVehicleCode = InvoiceVehicleType == 0 ? "" : InvoiceVehicleType == 1 ? PhoneCodeText : CertificateText;
                        ShopPayment.invoiceCity = InvoiceVehicleType == 0 ? CityName : "";
                        ShopPayment.invoiceArea = InvoiceVehicleType == 0 ? RegionName : "";
                        ShopPayment.invoiceAddress = InvoiceVehicleType == 0 ? StreetName : "";
                        break;
                    case 2:
                        if (string.IsNullOrEmpty(CompanyInvoiceCode))
                        {
                            DataCentre.Instance.ToastMessage("請輸入公司統一編號");
                            return;
                        }
                        else
                        {
                            if (!System.Text.RegularExpressions.Regex.IsMatch(CompanyInvoiceCode, DataCentre.Instance.RegexCompanyInvoice) || CompanyInvoiceCode.Length != 8)
                            {
                                DataCentre.Instance.ToastMessage("請確認統一編號是否正確");
                                return;
                            }
                        }
                        ShopPayment.invoiceTaxId = CompanyInvoiceCode;
                        ShopPayment.invoiceBuyerName = CompanyInvoiceName;
                        break;
                }
                // Saves before navigating, as in the ticket flow, so the stored container matches
                // what is sent.
                儲存發票資訊();
                NavigationParameters pars = new NavigationParameters();
                pars.Add("ShopPayment", ShopPayment);
                await NavigationService.NavigateAsync("Page_2_6_1", pars);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Validates and fills TicketRefundData with the same rules as RunTicketPayment, saves it,
        /// then submits it through Request0508. It shows the result either through an alert plus
        /// app link, when UmajiID is set, or through a popup. Validation failures return before
        /// anything is saved or sent.
        /// </summary>
        public async void RunTicketRefund()
        {
            try
            {
                TicketRefundData.invoiceType = (InvoiceType + 1).ToString();
                switch (InvoiceType)
                {
                    case 0:
                        if (InvoiceDonationType == 2)
                        {
                            if (string.IsNullOrEmpty(DonationCode))
                            {
                                DataCentre.Instance.ToastMessage("請輸入捐贈碼");
                                return;
                            }
                            else
                            {
                                if (!System.Text.RegularExpressions.Regex.IsMatch(DonationCode, DataCentre.Instance.RegexDonationCode))
                                {
                                    DataCentre.Instance.ToastMessage("捐贈碼為3~7碼數字");
                                    return;
                                }
                            }
                        }
                        TicketRefundData.invoiceDonationType = (InvoiceDonationType + 1).ToString();
                        TicketRefundData.invoiceDonationCode = InvoiceDonationType == 0 ? "919" : InvoiceDonationType == 1 ? "510" : DonationCode;
                        break;
                    case 1:
                        if (InvoiceVehicleType == 1)
                        {
                            if (string.IsNullOrEmpty(PhoneCodeText))
                            {
                                DataCentre.Instance.ToastMessage("請輸入手機條碼");
                                return;
                            }
                            else
                            {
                                if (!System.Text.RegularExpressions.Regex.IsMatch(PhoneCodeText, DataCentre.Instance.RegexPhoneBar) || PhoneCodeText.Length != 8)
                                {
                                    DataCentre.Instance.ToastMessage("手機條碼格式有問題");
                                    return;
                                }
                            }
                        }
                        else if (InvoiceVehicleType == 2)
                        {
                            if (string.IsNullOrEmpty(CertificateText))
                            {
                                DataCentre.Instance.ToastMessage("請輸入自然人憑證號碼");
                                return;
                            }
                            else
                            {
                                if (!System.Text.RegularExpressions.Regex.IsMatch(CertificateText, DataCentre.Instance.RegexCertificate) || CertificateText.Length != 16)
                                {
                                    DataCentre.Instance.ToastMessage("自然人憑證格式有問題");
                                    return;
                                }
                            }
                        }
                        else if (InvoiceVehicleType == 0)
                        {
                            if (CityName == "縣市" || RegionName == "鄉鎮市區" || string.IsNullOrEmpty(StreetName))
                            {
                                DataCentre.Instance.ToastMessage("請輸入完整的地址內容");
                                return;
                            }
                        }
                        TicketRefundData.invoiceVehicleType = (InvoiceVehicleType + 1).ToString();
                        TicketRefundData.invoiceVehicleCode = InvoiceVehicleType == 0 ? "" : InvoiceVehicleType == 1 ? PhoneCodeText : CertificateText;
                        TicketRefundData.invoiceCity = InvoiceVehicleType == 0 ? CityName : "";
                        TicketRefundData.invoiceArea = InvoiceVehicleType == 0 ? RegionName : "";
                        TicketRefundData.invoiceAddress = InvoiceVehicleType == 0 ? StreetName : "";
                        break;
                    case 2:
                        if (string.IsNullOrEmpty(CompanyInvoiceCode))
                        {
                            DataCentre.Instance.ToastMessage("請輸入公司統一編號");
                            return;
                        }
                        else
                        {
                            if (!System.Text.RegularExpressions.Regex.IsMatch(CompanyInvoiceCode, DataCentre.Instance.RegexCompanyInvoice) || CompanyInvoiceCode.Length != 8)
                            {
                                DataCentre.Instance.ToastMessage("請確認統一編號是否正確");
                                return;
                            }
                        }
                        TicketRefundData.invoiceTaxId = CompanyInvoiceCode;
                        TicketRefundData.invoiceBuyerName = CompanyInvoiceName;
                        break;
                }
                儲存發票資訊();
                // The loading indicator covers only the Request0508 call and is hidden before any
                // result handling.
                ShowLoading("", "");
                var result = await ApiCentre.Instance.Request0508(TicketRefundData);
                HideLoading();
                // A result of "0" counts as a completed request. Within that case, refundResult
                // chooses between the fixed refund notice and the server's refundResultMsg.
                if (result.result == "0")
                {
                    // When UmajiID.IsAny() holds, the user is returned to the linked app.
                    if (UmajiID.IsAny())
                    {
                        await PageDialogService.DisplayAlertAsync("", "已付款項將扣除手續費後，退還至" + Environment.NewLine + "原付款帳戶，所獲之會員轉運幣亦將進行扣除", "返回Umaji");
                        // refundResult is turned into the status query value: "1" when true, "0"
                        // when false.
                        var status = result.refundResult ? "1" : "0";
                        // The query string carries the refund identifiers, amounts and URL-encoded
                        // message. The package argument is filled only on Android and left empty
                        // on other platforms.
                        DependencyService.Get<Toolbox.Interface.IAppLinker>().AppLinkByUrl($"umaji://wdt/cancel_booking?compId={TicketRefundData.compId}&saleReNo={TicketRefundData.saleRecNo}&tkNo={TicketRefundData.tktNo}&umajiID={UmajiID}&status={status}&price={TicketRefundData.tktPrice}&subsidy={TicketRefundData.subsidy}&refProcessFee={TicketRefundData.refProcessFee}&msg={result.refundResultMsg.URLEncode()}", Device.RuntimePlatform == "Android" ? "com.umaji.carpool.transit.gps.directions.rideshare.navigate" : "", "正在返回Umaji");
                        // The absolute path rebuilds the navigation stack from NavigationPage
                        // rather than pushing onto the current one.
                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_6_1_2");
                    }
                    else
                    {
                        // The popup is shown only when the main page is a NavigationPage, because
                        // it is pushed through that page's Navigation. Otherwise no message
                        // appears.
                        if (Application.Current.MainPage is NavigationPage naviPage)
                        {
                            var popup = new Views.Popup_6_2_2("", result.refundResult ? "已付款項將扣除手續費後，退還至" + Environment.NewLine +
                        "原付款帳戶，所獲之會員轉運幣亦將進行扣除" : result.refundResultMsg);
                            // Confirmed closes every open popup, then navigates. iOS uses the
                            // relative page name, and other platforms use the absolute path that
                            // resets the stack.
                            popup.Confirmed += (s, e) => {
                                if (s is Rg.Plugins.Popup.Pages.PopupPage popupPage)
                                {
                                    naviPage.Navigation.PopAllPopupAsync(true);
                                    NavigationService.NavigateAsync(Device.RuntimePlatform == "iOS" ? "Page_6_1_2" : "/NavigationPage/Page_1_1_1/Page_6_1_2");
                                }
                            };
                            // Awaiting this waits for the popup to be pushed, not for the user to
                            // confirm it. The follow-up navigation happens later, in the Confirmed
                            // handler.
                            await naviPage.Navigation.PushPopupAsync(popup, true);
                        }
                    }

                }
                else
                {
                    // On failure with UmajiID set, the alert shows result.message. The link then
                    // reports status 0 without amounts, and the app navigates back to the same
                    // page as on success.
                    if (UmajiID.IsAny())
                    {
                        await PageDialogService.DisplayAlertAsync("", "執行退票失敗(" + result.message + ")", "返回Umaji");
                        DependencyService.Get<Toolbox.Interface.IAppLinker>().AppLinkByUrl($"umaji://wdt/cancel_booking?compId={TicketRefundData.compId}&saleReNo={TicketRefundData.saleRecNo}&tkNo={TicketRefundData.tktNo}&umajiID={UmajiID}&status=0", Device.RuntimePlatform == "Android" ? "com.umaji.carpool.transit.gps.directions.rideshare.navigate" : "", "正在返回Umaji");
                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_6_1_2");
                    }
                    // Runs whether or not UmajiID is set, so the linked-app path also ends with
                    // the toast built from the result.
                    DataCentre.Instance.ToastMessage(result);
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Overwrites the ten invoice fields of the incoming object with the saved container and
        /// mirrors them into the form fields, then returns the same object. It also restores the
        /// three selection indexes, which the other two overloads do not.
        /// </summary>
        private ITB_O_0307 RestoreInvoiceData(ITB_O_0307 source)
        {
            try
            {
                var container = DataCentre.Instance.ReadInvoiceData();
                source.invoiceType = container.invoiceType;
                source.invoiceDonationType = container.invoiceDonationType;
                source.invoiceDonationCode = container.invoiceDonationCode;
                source.invoiceVehicleType = container.invoiceVehicleType;
                source.invoiceVehicleCode = container.invoiceVehicleCode;
                source.invoiceCity = container.invoiceCity;
                source.invoiceArea = container.invoiceArea;
                source.invoiceAddress = container.invoiceAddress;
                source.invoiceTaxId = container.invoiceTaxId;
                source.invoiceBuyerName = container.invoiceBuyerName;
                DonationCode = container.invoiceDonationCode;
                // An empty saved city or district brings back the placeholder text, so the Run
                // methods still treat it as not chosen.
                CityName = string.IsNullOrEmpty(container.invoiceCity) ? "縣市" : container.invoiceCity;
                RegionName = string.IsNullOrEmpty(container.invoiceArea) ? "鄉鎮市區" : container.invoiceArea;
                StreetName = container.invoiceAddress;
                CompanyInvoiceCode = container.invoiceTaxId;
                CompanyInvoiceName = container.invoiceBuyerName;
                // Each code goes back into the input of its own vehicle type: "2" fills the phone
                // barcode, "3" fills the certificate, and any other type leaves both inputs empty.
                PhoneCodeText = container.invoiceVehicleType == "2" ? container.invoiceVehicleCode : "";
                CertificateText = container.invoiceVehicleType == "3" ? container.invoiceVehicleCode : "";
                // Reverses the one-based storage, so a saved "2" becomes index 1. If a value is
                // null or not numeric, int.Parse throws; the catch then returns the object with
                // whatever was assigned before the failing line.
                InvoiceType = int.Parse(container.invoiceType) - 1;
                InvoiceDonationType = int.Parse(container.invoiceDonationType) - 1;
                InvoiceVehicleType = int.Parse(container.invoiceVehicleType) - 1;
                return source;
            }
            catch (Exception)
            {
                return source;
            }
        }

        /// <summary>
        /// Same copy as the ticket-payment overload. The three selection indexes are left at their
        /// current values.
        /// </summary>
        private ITB_O_0808 RestoreInvoiceData(ITB_O_0808 source)
        {
            try
            {
                var container = DataCentre.Instance.ReadInvoiceData();
                source.invoiceType = container.invoiceType;
                source.invoiceDonationType = container.invoiceDonationType;
                source.invoiceDonationCode = container.invoiceDonationCode;
                source.invoiceVehicleType = container.invoiceVehicleType;
                source.invoiceVehicleCode = container.invoiceVehicleCode;
                source.invoiceCity = container.invoiceCity;
                source.invoiceArea = container.invoiceArea;
                source.invoiceAddress = container.invoiceAddress;
                source.invoiceTaxId = container.invoiceTaxId;
                source.invoiceBuyerName = container.invoiceBuyerName;
                DonationCode = container.invoiceDonationCode;
                CityName = string.IsNullOrEmpty(container.invoiceCity) ? "縣市" : container.invoiceCity;
                RegionName = string.IsNullOrEmpty(container.invoiceArea) ? "鄉鎮市區" : container.invoiceArea;
                StreetName = container.invoiceAddress;
                CompanyInvoiceCode = container.invoiceTaxId;
                CompanyInvoiceName = container.invoiceBuyerName;
                PhoneCodeText = container.invoiceVehicleType == "2" ? container.invoiceVehicleCode : "";
                CertificateText = container.invoiceVehicleType == "3" ? container.invoiceVehicleCode : "";
                return source;
            }
            catch (Exception)
            {
                return source;
            }
        }

        /// <summary>
        /// Refund version of the same copy. As with the shop overload, the three selection indexes
        /// are not restored.
        /// </summary>
        private ITB_O_0508 RestoreInvoiceData(ITB_O_0508 source)
        {
            try
            {
                var container = DataCentre.Instance.ReadInvoiceData();
                source.invoiceType = container.invoiceType;
                source.invoiceDonationType = container.invoiceDonationType;
                source.invoiceDonationCode = container.invoiceDonationCode;
                source.invoiceVehicleType = container.invoiceVehicleType;
                source.invoiceVehicleCode = container.invoiceVehicleCode;
                source.invoiceCity = container.invoiceCity;
                source.invoiceArea = container.invoiceArea;
                source.invoiceAddress = container.invoiceAddress;
                source.invoiceTaxId = container.invoiceTaxId;
                source.invoiceBuyerName = container.invoiceBuyerName;
                DonationCode = container.invoiceDonationCode;
                CityName = string.IsNullOrEmpty(container.invoiceCity) ? "縣市" : container.invoiceCity;
                RegionName = string.IsNullOrEmpty(container.invoiceArea) ? "鄉鎮市區" : container.invoiceArea;
                StreetName = container.invoiceAddress;
                CompanyInvoiceCode = container.invoiceTaxId;
                CompanyInvoiceName = container.invoiceBuyerName;
                PhoneCodeText = container.invoiceVehicleType == "2" ? container.invoiceVehicleCode : "";
                CertificateText = container.invoiceVehicleType == "3" ? container.invoiceVehicleCode : "";
                return source;
            }
            catch (Exception)
            {
                return source;
            }
        }

        /// <summary>
        /// Checks the parameter sets in a fixed order: OrderData with TicketPayment, then
        /// ShopPayment, then TicketRefundData. The first match sets Mode and restores its object,
        /// and the first two return at once. When nothing matches, Mode keeps its previous value.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                if (parameters.ContainsKey("OrderData"))
                {
                    // Ticket-payment mode needs both parameters, with the right types. OrderData
                    // alone, or a TicketPayment of another type, falls through to the later
                    // checks.
                    if (parameters["OrderData"] is OrderDataModel orderData && parameters.ContainsKey("TicketPayment"))
                    {
                        if (parameters["TicketPayment"] is ITB_O_0307 ticketPayment)
                        {
                            Mode = InvoiceMode.TicketPayment;
                            OrderData = orderData;
                            TicketPayment = RestoreInvoiceData(ticketPayment);
                            return;
                        }
                    }
                }

                if (parameters.ContainsKey("ShopPayment"))
                {
                    if (parameters["ShopPayment"] is ITB_O_0808 shopPayment)
                    {
                        Mode = InvoiceMode.ShopPayment;
                        ShopPayment = RestoreInvoiceData(shopPayment);
                        return;
                    }
                }

                if (parameters.ContainsKey("TicketRefundData"))
                {
                    if (parameters["TicketRefundData"] is ITB_O_0508 ticketRefund)
                    {
                        Mode = InvoiceMode.TicketRefund;
                        TicketRefundData = RestoreInvoiceData(ticketRefund);
                        // UmajiID is read only in refund mode and only when it is a string.
                        // Otherwise it keeps its default empty value.
                        if (parameters.ContainsKey("UmajiID"))
                        {
                            if (parameters["UmajiID"] is string umajiId)
                            {
                                UmajiID = umajiId;
                            }
                        }
                    }
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 開立發票的類型
        /// </summary>
        public enum InvoiceMode
        {
            /// <summary>
            /// The Description attributes hold display labels. Mode starts as None, which Confirm
            /// and 儲存發票資訊 both pass over.
            /// </summary>
            [Description("無")]
            None,
            /// <summary>
            /// Selected when OrderData and an ITB_O_0307 TicketPayment arrive together.
            /// </summary>
            [Description("車票付款")]
            TicketPayment,
            /// <summary>
            /// Selected when an ITB_O_0808 arrives under "ShopPayment".
            /// </summary>
            [Description("商城付款")]
            ShopPayment,
            /// <summary>
            /// Selected when an ITB_O_0508 arrives under "TicketRefundData". In this mode Confirm
            /// submits the refund instead of navigating to Page_2_6_1.
            /// </summary>
            [Description("車票退款")]
            TicketRefund,
            [Description("商城退款")]
            ShopRefund
        }
    }
}
