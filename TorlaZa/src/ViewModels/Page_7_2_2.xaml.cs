/*
 * Shows one coupon received from the list page and lets the user redeem it. OnNavigatedTo takes
 * the coupon from the CouponDetail parameter. The redeem command asks for confirmation, sends the
 * coupon's couponSn through Request0127 and shows any popup text from the response. It then
 * handles a taken-over session, goes back on success, or shows the failure message.
 */
using System;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;

namespace TorlaZa.ViewModels
{
    public class Page_7_2_2_ViewModel : Page_Base_ViewModel
    {
        private ITB_O_0126R_Data _CouponDetail;
        public ITB_O_0126R_Data CouponDetail
        {
            get { return _CouponDetail; }
            set { SetProperty(ref _CouponDetail, value); }
        }

        public System.Windows.Input.ICommand CouponRedeemCommand { get; set; }
        public System.Windows.Input.ICommand CancelCommand { get; set; }


        public Page_7_2_2_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;

            Title = "優惠券夾";

            // Goes back without sending any request.
            CancelCommand = new DelegateCommand(async () =>
            {
                try
                {
                    await GoBack();
                }
                catch (Exception)
                {

                }
            });

            CouponRedeemCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // Declining leaves the coupon untouched: no request is sent and no loading
                    // indicator is shown.
                    var answer = await PageDialogService.DisplayAlertAsync("", "提醒您，本券一經使用後即不可回復，請確認是否使用這張電子券?", "確認", "取消");
                    if (!answer)
                        return;

                    ShowLoading("", "", true);

                    var result = await ApiCentre.Instance.Request0127
                    (
                        new ITB_O_0127 { couponSn = CouponDetail.couponSn }
                    );

                    HideLoading();

                    // The popup text is shown before the result is checked, so it appears on
                    // success, on failure and on token errors alike.
                    if (!string.IsNullOrEmpty(result.popupMsg))
                    {
                        await PageDialogService.DisplayAlertAsync("", result.popupMsg, "確認");
                    }

                    // A token message means another login took the session; navigating to
                    // Page_0_1_1 by an absolute path resets the stack.
                    if (result.message.Contains("token"))
                    {
                        DataCentre.Instance.ToastMessage(result);

                        var re = await PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消");
                        if (re)
                        {
                            await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                        }
                    }
                    else
                    {
                        if (result.result == "0")
                        {
                            // On success, returns to the page that pushed this one; this command
                            // does not update that page's list itself.
                            await NavigationService.GoBackAsync();
                        }
                        else
                        {
                            DataCentre.Instance.ToastMessage(result);
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            });
        }

        /// <summary>
        /// Keeps the previous CouponDetail when the key is missing or holds another type.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            try
            {
                if (parameters.ContainsKey("CouponDetail"))
                {
                    var item = parameters["CouponDetail"] as ITB_O_0126R_Data;
                    if (item is ITB_O_0126R_Data)
                    {
                        CouponDetail = item;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
