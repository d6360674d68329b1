using System;
using System.Net.Http;
using System.Windows.Input;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Extensions;
using TorlaZa.Models;
#if false // namespaces this app does not have
using TorlaZa.Support;
#endif
using TorlaZa.Views;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
	/// <summary>
	/// Order details screen. The data is always fetched again by order id through Request0812,
	/// whichever parameter the page was opened with.
	/// </summary>
	public class Page_3_3_3_ViewModel : Page_Base_ViewModel
	{
        private ITB_O_0812R _OrderDetailData;

        private System.Collections.ObjectModel.ObservableCollection<ITB_O_0812R_Detail> _productList = new System.Collections.ObjectModel.ObservableCollection<ITB_O_0812R_Detail>();

        public ITB_O_0812R OrderDetailData
        {
            get { return _OrderDetailData; }
            set { SetProperty(ref _OrderDetailData, value); }
        }

        public System.Collections.ObjectModel.ObservableCollection<ITB_O_0812R_Detail> ProductList
        {
            get { return _productList; }
            set { SetProperty(ref _productList, value); }
        }

        public bool IsRefundVisible
        {
            get { return _IsRefundVisible; }
            set { SetProperty(ref _IsRefundVisible, value); }
        }

        public bool IsCertificateVisible
        {
            get { return _IsCertificateVisible; }
            set { SetProperty(ref _IsCertificateVisible, value); }
        }

        public bool IsRefundDetailVisible
        {
            get { return _IsRefundDetailVisible; }
            set { SetProperty(ref _IsRefundDetailVisible, value); }
        }

        public string ReturnButtonText
        {
            get { return _ReturnButtonText; }
            set { SetProperty(ref _ReturnButtonText, value); }
        }

		public ICommand RequestReturnCommand { get; set; }
        public ICommand CertificateCommand { get; set; }
        public ICommand DeliveryCommand { get; set; }

        /// <summary>
        /// These flags start as true and keep that value until the first successful response sets
        /// them.
        /// </summary>
        private bool _IsRefundVisible = true;

        private bool _IsCertificateVisible = true;

        private bool _IsRefundDetailVisible = true;

        private string _ReturnButtonText = "取消付款";
        public Page_3_3_3_ViewModel(INavigationService navigationService,
                                    IPageDialogService pageDialogService)
		{
			NavigationService = navigationService;
			PageDialogService = pageDialogService;
			Title = "訂單狀態";

            RequestReturnCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // The user must confirm both dialogs; cancelling either one returns before any
                    // request is sent.
                    var dlgConfirm = await PageDialogService.DisplayAlertAsync("", "1. 必須為此筆商家訂單之所有品項" + Environment.NewLine + "　一起退貨，無法單一品項退貨" + Environment.NewLine + "2. 退貨流程將由商家負責處理", "確認", "取消");
                    if (!dlgConfirm)
                    {
                        return;
                    }
                    var dlgRuleConfirm = await PageDialogService.DisplayAlertAsync("退款同意", "我同意辦理退貨時，由TBS代為處理發票相關作業(如作廢電子發票或開立電子發票折讓單)，以加速退貨退款作業時程。", "確認", "取消");
                    if (!dlgRuleConfirm)
                    {
                        return;
                    }
                    // Status "0" sends type "2" and any other status sends "1", matching the
                    // cancel/return caption chosen in RefreshViewData. This reads OrderDetailData,
                    // so the details must have loaded first.
                    var req = new ITB_O_0815{orderId = OrderDetailData.id, type = OrderDetailData.status == "0" ? "2" : "1"};
                    ShowLoading();
                    var response = await ApiCentre.Instance.Request0815(req);
                    HideLoading();
                    if (response.result == "0")
                    {
                        var currentPage = Xamarin.Forms.Application.Current.MainPage;
                        if (currentPage is NavigationPage naviPage)
                        {
                            Rg.Plugins.Popup.Pages.PopupPage vPopup = new Popup_6_2_2(ReturnButtonText + "成功", "");
                            ((Popup_6_2_2)vPopup).Confirmed += (s, e) =>
                            {
                                if (s is Rg.Plugins.Popup.Pages.PopupPage tmpPage)
                                {
                                    // Confirming the popup closes every open popup and leaves the
                                    // details page.
                                    naviPage.Navigation.PopAllPopupAsync();
                                    NavigationService.GoBackAsync();
                                }
                            };
                            await naviPage.Navigation.PushPopupAsync(vPopup);
                        }
                    }
                    else
                    {
                        DataCentre.Instance.ToastMessage(response);
                    }
                }
                catch (Exception ex)
                { }
            });

            CertificateCommand = new DelegateCommand(async () =>
            {
                try
                {
                    NavigationParameters naviParam = new NavigationParameters();
                    naviParam.Add("OrderDetail", OrderDetailData);

                    await NavigationService.NavigateAsync($"Page_3_3_4", parameters: naviParam);
                }
                catch(Exception ex)
                { }
            });

            DeliveryCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // The link is opened only when it is present and the status is neither "0" nor
                    // "1". A malformed link makes the Uri constructor throw, and the catch below
                    // absorbs it.
                    if (OrderDetailData != null && !string.IsNullOrEmpty(OrderDetailData.delivery_link) && OrderDetailData.status != "0" && OrderDetailData.status != "1")
                    {
                        Device.OpenUri(new System.Uri(OrderDetailData.delivery_link));
                    }
                }
                catch (Exception ex)
                { } 
            });
		}

        public async void RefreshViewData(string orderID)
        {
            try
            {
                // Status sets: the return button shows for "0", "2" and "3", the refund detail for
                // "5" and "6". The certificate list is empty, so a successful load always hides
                // the certificate button.
                var lstRefund = new System.Collections.Generic.List<string>
                {
                    "0", "2", "3"
                };
                var lstCertificate = new System.Collections.Generic.List<string>();
                var lstRefundDetail = new System.Collections.Generic.List<string>
                {
                    "5", "6"
                };

                ShowLoading();
                var req = new ITB_O_0812 { orderId = orderID };
                var response = await ApiCentre.Instance.Request0812(req);
                HideLoading();

                if (response.result == "0")
                {
                    
                    IsRefundVisible = lstRefund.Contains(response.status);
                    IsRefundDetailVisible = lstRefundDetail.Contains(response.status);
                    IsCertificateVisible = lstCertificate.Contains(response.status);
                    OrderDetailData = response;
                    // "0" gets the cancel-order caption; every other status gets the
                    // return-request caption.
                    ReturnButtonText = response.status == "0" ? "取消訂單" : "申請退貨";
                    ProductList = response.list.ToObservableCollection();
                }
                else
                {
                    DataCentre.Instance.ToastMessage(response);
                }
            }
            catch (Exception ex)
            { }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters); 

            // A string OrderID takes precedence; the return keeps a second load from running when
            // both keys are present.
            if (parameters.ContainsKey("OrderID"))
            {
                var val = parameters["OrderID"] as string;
                if (val != null)
                {
                    RefreshViewData(val);
                    return;
                }
            }

            if (parameters.ContainsKey("OrderDetail"))
            {
                // Only the ID of the list row is used; all detail fields come from the new
                // request.
                var val = parameters["OrderDetail"] as OrderStatusData;
                if (val != null)
                {
                    RefreshViewData(val.ID);
                }
            }  
        }
    }
}
