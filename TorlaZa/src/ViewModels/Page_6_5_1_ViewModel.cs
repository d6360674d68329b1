/*
 * Looks up a shared ticket by its code, shows its details, and lets the user confirm or cancel it.
 * SubmitCommand sends the code in TicketSN with Request0506 and "1", then fills the display fields
 * and stores the response in TicketInfo. Confirm sends Request0506 with TicketInfo's shareTktCode
 * and "2", and cancel sends Request0505 with TicketInfo's company, sale record and ticket numbers,
 * so a lookup must succeed before either works. The OnPropertyChanged override keeps SubmitVisible
 * tied to TicketSN being non-empty. A TicketNO navigation parameter fills the code and submits it
 * right away.
 */
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Windows.Input;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_6_5_1_ViewModel : Page_Base_ViewModel
    {
        #region - 顯示控制 -
        /// <summary>
        /// Follows TicketSN through OnPropertyChanged; SubmitCommand also sets it directly.
        /// </summary>
        private bool _SubmitVisible;
        /// <summary>
        /// True after a successful lookup; false after a failed lookup or a successful confirm.
        /// </summary>
        private bool _DetailVisible;

        public bool SubmitVisible
        {
            get { return _SubmitVisible; }
            set
            {
                SetProperty(ref _SubmitVisible, value);
            }
        }

        public bool DetailVisible
        {
            get { return _DetailVisible; }
            set
            {
                SetProperty(ref _DetailVisible, value);
            }
        }
		#endregion




        #region - 命令 -
        public ICommand SubmitCommand { get; set; }
        public ICommand TicketConfirmCommand { get; set; }
        public ICommand TicketCancelCommand { get; set; }
        #endregion


        #region - 資料 -
        /// <summary>
        /// 票碼
        /// </summary>
        public string TicketSN
        {
            get { return _TicketSN; }
            set
            {
                SetProperty(ref _TicketSN, value);
            }
        }		
		/// <summary>
		/// The last successful lookup response; confirm and cancel read it, and it is null before
		/// any lookup succeeds.
		/// </summary>
		private ITB_O_0506R TicketInfo { get; set; }
        private string _TicketSN = "";


        /// <summary>
        /// 客運
        /// </summary>
        public string CompanyName
        {
            get { return _CompanyName; }
            set
            {
                SetProperty(ref _CompanyName, value);
            }
        }		
        private string _CompanyName = "";


        /// <summary>
        /// 公司LOGO
        /// </summary>
        public string CompanyLogo
        {
            get { return _CompanyLogo; }
            set
            {
                SetProperty(ref _CompanyLogo, value);
            }
        }		
        private string _CompanyLogo = "";


        /// <summary>
        /// 起點到迄點
        /// </summary>
        public string StartEndPoint
        {
            get { return _StartEndPoint; }
            set
            {
                SetProperty(ref _StartEndPoint, value);
            }
        }		
        private string _StartEndPoint = "";


        public double StartEndPointFontSize
        {
            get { return _StartEndPointFontSize; }
            set
            {
                SetProperty(ref _StartEndPointFontSize, value);
            }
        }		
        /// <summary>
        /// Default size, replaced on each successful lookup by a value scaled to the route text
        /// length.
        /// </summary>
        private double _StartEndPointFontSize = 22;


        /// <summary>
        /// 起迄點補充訊息
        /// </summary>
        public FormattedString StartPointInfo
        {
            get { return _StartPointInfo; }
            set
            {
                SetProperty(ref _StartPointInfo, value);
            }
        }		
        /// <summary>
        /// Starts from an empty string through FormattedString's implicit conversion from string.
        /// </summary>
        private FormattedString _StartPointInfo = "";


        /// <summary>
        /// 起始日期
        /// </summary>
        public string StartDate
        {
            get { return _StartDate; }
            set
            {
                SetProperty(ref _StartDate, value);
            }
        }
        private string _StartDate = "";



        public bool FilterWIFI
        {
            get { return _FilterWIFI; }
            set
            {
                SetProperty(ref _FilterWIFI, value);
            }
        }
        /// <summary>
        /// All three facility flags start true and are replaced by the wifi, usb and wc values from
        /// the lookup.
        /// </summary>
        private bool _FilterWIFI = true;



        public bool FilterUSB
        {
            get { return _FilterUSB; }
            set
            {
                SetProperty(ref _FilterUSB, value);
            }
        }
        private bool _FilterUSB = true;



        public bool FilterWC
        {
            get { return _FilterWC; }
            set
            {
                SetProperty(ref _FilterWC, value);
            }
        }
        private bool _FilterWC = true;

        
        /// <summary>
        /// 座位
        /// </summary>
        public string SeatsInfo
        {
            get { return _SeatsInfo; }
            set
            {
                SetProperty(ref _SeatsInfo, value);
            }
        }		
        private string _SeatsInfo = "";


        /// <summary>
        /// 付款金額
        /// </summary>
        public FormattedString Subtotal
        {
            get { return _Subtotal; }
            set
            {
                SetProperty(ref _Subtotal, value);
            }
        }		
        private FormattedString _Subtotal = "";
		#endregion









        #region - Constructors -
        public Page_6_5_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            Title = "領取分票";


            NavigationService = navigationService;
            PageDialogService = pageDialogService;



            AppearingCommand = new DelegateCommand<object>((obj) =>
            {



            });


            // Goes back with empty parameters. The call is not awaited, so the try only catches
            // exceptions thrown before it returns.
            BackCommand = new DelegateCommand<object>((obj) =>
            {

                try
                {
                    NavigationService.GoBackAsync(new NavigationParameters());
                }
                catch (Exception)
                {
                    
                }
            });


            SubmitCommand = new DelegateCommand<object>(async (obj) =>
            {


                try
                {

                    // Request0506 is sent with "1" here and with "2" in TicketConfirmCommand.
                    var result = await ApiCentre.Instance.Request0506(TicketSN, "1");

                    if (result.result == "0")
                    {
                        //票種
                        TicketInfo = result;
                        StartEndPoint = result.begStnName + " → " + result.endStnName;
                        // Up to 13 characters the size is BasicFont * 22. Longer text scales down
                        // as 286 divided by the length, so 20 characters give BasicFont * 14.3,
                        // and at 13 characters both formulas give 22.
                        StartEndPointFontSize = (StartEndPoint.Length > 13 ) ? BasicFont * 286 / StartEndPoint.Length : BasicFont * 22;
                        StartPointInfo = result.begStnNote;
                        StartDate = result.schTime;
                        SeatsInfo = $"{result.seatNo} 號位";
                        Subtotal = $"{result.tktPrice} 元 ({result.tktKindName})";
                        CompanyName = result.compName;
                        CompanyLogo = result.compLogo;
                        FilterWIFI = result.wifi;
                        FilterUSB = result.usb;
                        FilterWC = result.wc;


                        // Shows the details and hides submit; clearing TicketSN next keeps submit
                        // hidden through OnPropertyChanged.
                        DetailVisible = true;
                        SubmitVisible = false;
                        TicketSN = "";
                    }
                    else
                    {
                        // Clearing TicketSN first hides submit through OnPropertyChanged, and the
                        // next line shows it again. Swapping the two lines would leave the submit
                        // button hidden after a failed lookup.
                        TicketSN = "";
                        SubmitVisible = true;
                        DetailVisible = false;
                        DataCentre.Instance.ToastMessage(result);
                    }



                }
                catch (Exception)
                {

                }

            });


            TicketConfirmCommand = new DelegateCommand<object>(async (obj) =>
            {

                try
                {

                    // Uses the code from the lookup, because TicketSN was cleared after the
                    // details were shown.
                    var result = await ApiCentre.Instance.Request0506(TicketInfo.shareTktCode, "2");
                    // The server message is shown whatever the result was.
                    DataCentre.Instance.ToastMessage(result);

                    if (result.result == "0")
                    {
                        TicketSN = "";
                        DetailVisible = false;
                    }


                }
                catch (Exception)
                {
                    
                }

            });

            TicketCancelCommand = new DelegateCommand<object>(async (obj) =>
            {

                try
                {
                    // Cancel uses the company, sale record and ticket numbers from the stored
                    // lookup.
                    var result = await ApiCentre.Instance.Request0505(new ITB_O_0505() { compId = TicketInfo.compId, saleRecNo = TicketInfo.saleRecNo, tktNo = TicketInfo.tktNo });
                    // The message is shown, but the detail panel stays visible whatever the
                    // outcome.
                    DataCentre.Instance.ToastMessage(result);

                }
                catch (Exception)
                {
                    
                }

            });
        }
        #endregion




        #region - Overrides -
        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);


            try
            {
                if (args.PropertyName == nameof(TicketSN))
                {
                    // Any non-empty code shows submit, and clearing the code hides it, for every
                    // change to TicketSN.
                    SubmitVisible = !string.IsNullOrEmpty(TicketSN);
                }
            }
            catch (Exception)
            {
                
            }
        }
        #endregion








        #region - Methods -
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);


            try
            {
                if (parameters.ContainsKey("TicketNO"))
                {
                    var code = parameters["TicketNO"] as string;
                    if (code != null)
                    {
                        // Set before executing the command because SubmitCommand reads TicketSN;
                        // setting it also shows the submit button.
                        TicketSN = code;
                        // The command ignores its argument. Its handler is async, so this call
                        // returns before the lookup finishes.
                        SubmitCommand.Execute(null);
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
