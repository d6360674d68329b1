/*
 * Shows one coupon passed in under the "CouponDetail" navigation key and lets the user claim it.
 * The claim sends the coupon's compId and cpnId to Request0125. It goes back to the previous page
 * on success, offers a fresh login when the reply mentions a token, and otherwise shows a toast.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Prism.Commands;
using Prism.Services;
using TorlaZa.Models;
using System.Windows.Input;
using Prism.Navigation;
using PRISALIN.Support;

namespace TorlaZa.ViewModels
{
    public class Page_7_1_2_ViewModel : Page_Base_ViewModel
    {
		#region --Set/Get--
		/// <summary>
		/// Stays null unless navigation supplied an ITB_O_0124R_Data under "CouponDetail".
		/// </summary>
		private ITB_O_0124R_Data _CouponDetail;
        public ITB_O_0124R_Data CouponDetail
        {
            get { return _CouponDetail; }
            set { SetProperty(ref _CouponDetail, value); }
        }

		public ICommand CouponRegisterCommand { get; set; }

		#endregion

		#region --建構子--
		/// <summary> 
		/// 建構子
		/// </summary>
		public Page_7_1_2_ViewModel(INavigationService navigationService,IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "領取優惠";

            CouponRegisterCommand = new DelegateCommand(async () => 
            {
                try
                {
                    ShowLoading();
                    var result = await ApiCentre.Instance.Request0125(new ITB_O_0125()
                    {
                        compId = CouponDetail.compId,
                        cpnId = CouponDetail.cpnId
                    });
                    HideLoading();

                    // Any popupMsg is shown first and does not stop the rest. For example, a
                    // failure may show both this alert and a toast.
                    if (!string.IsNullOrEmpty(result.popupMsg))
                    {
                        await PageDialogService.DisplayAlertAsync("", result.popupMsg, "確認");
                    }
                    // A message containing "token" means the account was logged in elsewhere.
                    // Accepting the prompt resets the stack to Page_0_1_1.
                    if (result.message.Contains("token"))
                    {
                        DataCentre.Instance.ToastMessage(result);
                        if (await PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消"))
                        {
                            await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                        }
                    }
                    else if (result.result == "0")
                    {
                        // Success returns to the previous page.
                        await NavigationService.GoBackAsync();
                    }
                    else
                    {
                        DataCentre.Instance.ToastMessage(result);
                    }
                }
                catch (Exception)
                {
                }
            });
		}
		#endregion

        #region --Method--
        public override void OnNavigatedTo(INavigationParameters parameters)
		{
			base.OnNavigatedTo(parameters);
            try
            {
				// A missing key or a value of another type leaves CouponDetail unchanged.
				if (parameters.ContainsKey("CouponDetail"))
				{
					var item = parameters["CouponDetail"] as ITB_O_0124R_Data;
					if (item != null)
					{
                        CouponDetail = item;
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
