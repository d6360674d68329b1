/*
 * Runs a two-tab screen: tab 0 lists coupons the user can claim, and tab 1 lists products bought
 * with points, fetched one page at a time. The appearing command builds the tabs once and reloads
 * coupons on every appearance. It then raises a TabPosition change, so the override of
 * OnPropertyChanged loads or refreshes whichever tab is selected. Both tabs share IsDataEmpty, and
 * each writer updates it only while its own tab is selected. Tapping a coupon or product navigates
 * to a detail page. Scanning a QR code submits its text to Request0128 and shows the reply.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using Prism.Commands;
using Prism.Services;
using Prism.Navigation;
using System.Collections.ObjectModel;
using TorlaZa.Models;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using PRISALIN.Support;
using Utility.Toolbox.Extensions;
using ZXing.Net.Mobile.Forms;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;

namespace TorlaZa.ViewModels
{
    public class Page_7_1_1_ViewModel : Page_Base_ViewModel
    {
		#region --Set/Get--
		/// <summary>
		/// Index of the selected tab. Changes to it are handled in OnPropertyChanged, which loads
		/// that tab's data the first time it is shown.
		/// </summary>
		private int _TabPosition;
        public int TabPosition
        {
            get { return _TabPosition; }
            set { SetProperty(ref _TabPosition, value); }
        }

        private ObservableCollection<TabObject> _Tabs = new ObservableCollection<TabObject>();
        public ObservableCollection<TabObject> Tabs 
        { 
            get { return _Tabs; }
            set { SetProperty(ref _Tabs, value); }
        }

        /// <summary>
        /// Holds only coupon rows built by the CouponResult setter. The product tab reads
        /// ProductResult.list directly.
        /// </summary>
        private ObservableCollection<TabObject> _DataList = new ObservableCollection<TabObject>();
        public ObservableCollection<TabObject> DataList
        {
            get { return _DataList; }
            set { SetProperty(ref _DataList, value); }
        }

        /// <summary>
        /// Shared by both tabs. Each writer first checks which tab is selected, so loading one
        /// tab's data never overwrites the empty state of the tab on screen.
        /// </summary>
        private bool _IsDataEmpty;
        public bool IsDataEmpty
        {
            get { return _IsDataEmpty; }
            set { SetProperty(ref _IsDataEmpty, value); }
        }

        private ITB_O_0124R _CouponResult;
        public ITB_O_0124R CouponResult
        {
            get { return _CouponResult; }
            set
            {
                SetProperty(ref _CouponResult, value);
                // Each coupon becomes a TabObject whose Index is its list position and whose Data
                // keeps the original item for DataCommand. For example, status "F" gives BlockText
                // "已額滿", and any status other than N, F or E gives an empty string.
                DataList = value.list.Select((s, i) => new TabObject
                {
                    Index = i,
                    Image = s.cpnPic,
                    Title = s.cpnName,
                    Description = "活動期間 " + s.availableDateSE,
                    BlockText = s.status == "N" ? "不符資格" : s.status == "F" ? "已額滿" : s.status == "E" ? "已領取" : "",
                    Data = s
                }).ToList().ToObservableCollection();

                // Coupons can arrive while the product tab is showing. In that case the empty flag
                // is left alone.
                if (Tabs.Any(a => a.Index == 0 && a.IsSelected))
                {
                    IsDataEmpty = !(DataList.Any());
                }
            }
        }

        private ITB_O_0816R _ProductResult;
        public ITB_O_0816R ProductResult
        {
            get { return _ProductResult; }
            set 
            {
                SetProperty(ref _ProductResult, value);
                if (Tabs.Any(a => a.Index == 1 && a.IsSelected))
                {
                    IsDataEmpty = !(_ProductResult.list.Any());
                }
            }
        }

        private int _ProductPageIndex = 1;
        public int ProductPageIndex
        {
            get { return _ProductPageIndex; }
            set
            {
                SetProperty(ref _ProductPageIndex, value);
                // Page 1 or below counts as the start, so the previous-page request is ignored
                // there.
                ProductIsStart = value <= 1;
            }
        }

        private bool _ProductIsStart = true;
        public bool ProductIsStart
        {
            get { return _ProductIsStart; }
            set { SetProperty(ref _ProductIsStart, value); }
        }

        /// <summary>
        /// Starts true, which blocks next-page requests until a successful fetch sets it from
        /// result.isEnd.
        /// </summary>
        private bool _ProductIsEnd = true;
        public bool ProductIsEnd
        {
            get { return _ProductIsEnd; }
            set { SetProperty(ref _ProductIsEnd, value); }
        }

        public ICommand TabCommand { get; set; }

        public ICommand DataCommand { get; set; }

        public ICommand ProductCommand { get; set; }

        public ICommand ProductPageCommand { get; set; }

        public ICommand ScanCommand { get; set; }
		#endregion

		#region --建構子--
		/// <summary> 
		/// 建構子
		/// </summary>
		public Page_7_1_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "領取優惠";

            AppearingCommand = new DelegateCommand(async () => 
            {
                // A coupon or product tap clears IsFuctionEnable before it navigates; coming back
                // enables the taps again.
                IsFuctionEnable = true;
                try
                {
                    // Tabs are built only once. Later appearances keep the existing tabs and the
                    // user's selected tab.
                    if (Tabs == null || !Tabs.Any())
                    {
                        Tabs = new ObservableCollection<TabObject>()
                        {
                            new TabObject()
                            {
                                Index = 0,
                                Title = "優惠領取",
                                IsSelected = true
                            },
                            new TabObject()
                            {
                                Index = 1,
                                Title = "點數加購"
                            }
                        };
                    }
                    ShowLoading();
                    // Coupons are fetched again on every appearance, so a coupon claimed on the
                    // detail page shows its new status on return.
                    CouponResult = await ApiCentre.Instance.Request0124(new ITB_O_0124());
                    HideLoading();
                    // SetProperty raises no event when the value is unchanged, so the event is
                    // raised by hand. The override then refreshes the current tab; for example, it
                    // fetches page 1 of products if tab 1 is selected and none are loaded yet.
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("TabPosition"));
                }
                catch (Exception)
                {
                    HideLoading();
                }
			});

            ScanCommand = new DelegateCommand(() => 
            {
                try
                {
                    // The scanner is limited to QR codes, and the format is checked again when a
                    // result arrives.
                    ZXingScannerPage scanPage = new ZXingScannerPage(
                        new ZXing.Mobile.MobileBarcodeScanningOptions()
                        {
                            PossibleFormats = new List<ZXing.BarcodeFormat>()
                            {
                                ZXing.BarcodeFormat.QR_CODE,
                            }
                        });

                    scanPage.OnScanResult += (result) =>
                    {
                        // Scanning stops before the page is popped, so a second frame cannot raise
                        // another result and pop a second page.
                        scanPage.IsScanning = false;

                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await Application.Current.MainPage.Navigation.PopAsync();
                            // The scanner page is removed first, so alerts appear over this page.
                            // An empty text or another format asks the user to scan again.
                            if (result.BarcodeFormat.ToString() == global::ZXing.BarcodeFormat.QR_CODE.ToString() && StringExtension.IsAny(result?.Text))
                            {
                                ShowLoading();
                                var r = await ApiCentre.Instance.Request0128(new ITB_O_0128() { qrCode = result.Text });
                                HideLoading();
                                // A popupMsg from the server takes priority; otherwise the plain
                                // message is shown.
                                if (r.popupMsg.IsAny())
                                {
                                    await PageDialogService.DisplayAlertAsync("", r.popupMsg, "確認");
                                }
                                else
                                {
                                    await PageDialogService.DisplayAlertAsync("", r.message, "確認");
                                }
                            }
                            else
                            {
                                await PageDialogService.DisplayAlertAsync("", "請重新掃描QrCode", "確認");
                            }
                        });
                    };

                    Application.Current.MainPage.Navigation.PushAsync(scanPage);
                }
                catch (Exception)
                {
                    HideLoading();
                }
            });

            TabCommand = new DelegateCommand<TabObject>((TabObject obj) =>
            {
                try
                {
                    // Setting the index triggers OnPropertyChanged, which loads or refreshes that
                    // tab's data.
                    TabPosition = obj.Index;
                    // All stops at the first false, so the lambda always returns true to visit
                    // every tab. Exactly the tapped index ends up selected.
                    Tabs.All(def => 
                    {
                        def.IsSelected = (def.Index == obj.Index);
                        return true; 
                    });
                }
                catch (Exception)
                {
                }
            });

            DataCommand = new DelegateCommand<object>(async (object obj) => 
            {
                try
                {
                    var data = obj as TabObject;
                    if (data != null)
                    {
                        // Only coupon rows carry ITB_O_0124R_Data, so a tap on any other item does
                        // nothing.
                        var item = data.Data as ITB_O_0124R_Data;
                        if (item != null)
                        {
                            // The flag is checked and cleared before the awaited navigation, so a
                            // second tap during the transition does not open the detail page
                            // twice.
                            if (!IsFuctionEnable)
                            {
                                return;
                            }
                            IsFuctionEnable = false;
                            await NavigationService.NavigateAsync("Page_7_1_2", new NavigationParameters()
                            {
                                { "CouponDetail", item },
                            });
                        }
                    }
                }
                catch (Exception)
                {

                }
            });

            ProductCommand = new DelegateCommand<object>(async (object obj) =>
            {
                try
                {
                    // Product items arrive as the raw data object rather than a TabObject. Only
                    // their id is passed to the detail page.
                    var item = obj as ITB_O_0816R_Data;
                    if (item != null)
                    {
                        if (!IsFuctionEnable)
                        {
                            return;
                        }
                        IsFuctionEnable = false;
                        await NavigationService.NavigateAsync("Page_3_1_2", new NavigationParameters()
                        {
                            { "id", item.id },
                        });
                    }
                }
                catch (Exception)
                {

                }
            });

            ProductPageCommand = new DelegateCommand<string>(async (string obj) =>
            {
                try
                {
                    // Only one of the two strings can match. An edge flag blocks the move, so on
                    // the first or last page the request makes no call.
                    if (obj == "下一頁" && !ProductIsEnd)
                    {
                        await RefreshProductData(ProductPageIndex + 1);
                    }

                    if (obj == "上一頁" && !ProductIsStart)
                    {
                        await RefreshProductData(ProductPageIndex - 1);
                    }
                }
                catch (Exception)
                {

                }
            });
		}
        #endregion

        #region --Method--

        /// <summary>
        /// Fetches one product page. Paging state and ProductResult change only when result is "0".
        /// A failed fetch leaves the current page on screen, so the Start and End flags still match
        /// it. It returns false only when an exception is thrown.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> RefreshProductData(int pageIndex)
        {

            try
            {
                ShowLoading();
                ITB_O_0816R result = await ApiCentre.Instance.Request0816(new ITB_O_0816() { page = pageIndex.ToString() });
                HideLoading();

                // A message containing "token" marks a duplicate login. If the user accepts, the
                // absolute URI replaces the whole navigation stack with Page_0_1_1.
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
                    // ProductPageIndex recomputes ProductIsStart. Both flags are updated before
                    // ProductResult, whose setter updates IsDataEmpty. For example, moving from
                    // page 2 to 1 sets ProductIsStart to true.
                    ProductPageIndex = pageIndex;
                    ProductIsEnd = result.isEnd;
                    ProductResult = result;
                }
                else
                {
                    DataCentre.Instance.ToastMessage(result);
                }
                return true;
            }
            catch (Exception)
            {
                HideLoading();
                return false;
            }
        }

        /// <summary>
        /// This is async void so it can await loads. Any exception only hides the loading
        /// indicator.
        /// </summary>
        protected override async void OnPropertyChanged(PropertyChangedEventArgs args)
		{
			base.OnPropertyChanged(args);
			try
			{
                if (args.PropertyName == "TabPosition")
                {
                    switch (TabPosition)
                    {
                        case 0:
                            // The first visit to a tab fetches its data. Later visits only
                            // recompute IsDataEmpty from what is already loaded.
                            if (CouponResult == null)
                            {
                                ShowLoading();
                                CouponResult = await ApiCentre.Instance.Request0124(new ITB_O_0124());
                                HideLoading();
                            }
                            else
                            {
                                IsDataEmpty = !(DataList.Any());
                            }
                            break;
                        case 1:
                            if (ProductResult == null)
                            {
                                // Resets to page 1 before the first product fetch.
                                ProductPageIndex = 1;
                                await RefreshProductData(ProductPageIndex);
                            }
                            else
                            {
                                IsDataEmpty = !(ProductResult.list.Any());
                            }
                            break;
                    }
                }
			}
			catch (Exception)
			{
				HideLoading();
			}
		}
		#endregion
	}
}
