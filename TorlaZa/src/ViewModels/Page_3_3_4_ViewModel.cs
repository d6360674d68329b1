using System;
using System.Net.Http;
using PRISALIN.Support;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;
#if false // namespaces this app does not have
using TorlaZa.Support;
#endif
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Shows the purchase record for one order, looked up by the order's company id and sale record
    /// number.
    /// </summary>
    public class Page_3_3_4_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// Starts as an empty object so bindings have a non-null target before the response
        /// arrives.
        /// </summary>
        private ITB_O_0604R _CartData = new ITB_O_0604R();
        public ITB_O_0604R CartData
        {
            get { return _CartData; }
            set { SetProperty(ref _CartData, value); }
        }

        public Page_3_3_4_ViewModel(INavigationService navigationService,
                                    IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "訂單狀態";
        }

        public async void RefreshViewData(ITB_O_0812R orderData)
        {
            try
            {
                ShowLoading();
                var req = new ITB_O_0604 { compId = orderData.company_id, saleRecNo = orderData.sale_rec_no };
                var resp = await ApiCentre.Instance.Request0604(req);
                if (resp.result == "0")
                {
                    CartData = resp;
                }
                else
                {
                    DataCentre.Instance.ToastMessage(resp);
                }
                // The loader is hidden on both the success and the error path; the catch hides it
                // as well, so it is cleared when the request throws.
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (parameters.ContainsKey("OrderDetail"))
            {
                // Expects the ITB_O_0812R that the details page passes. Any other type under this
                // key loads nothing.
                var val = parameters["OrderDetail"] as ITB_O_0812R;
                if (val != null)
                {
                    RefreshViewData(val);
                }
            }
        }
    }
}
