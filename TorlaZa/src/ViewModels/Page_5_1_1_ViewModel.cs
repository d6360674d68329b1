/*
 * Runs the member-area page. It builds the function menu, carries out each entry's action (an
 * alert, the share sheet, one of two QR scans sent to different API requests, a URL, or page
 * navigation), shows the member's name, photo, points and unread count, and uploads a new photo.
 * The constructor wires the commands and runs AppearingCommand once so that MenuList exists.
 * OnNavigatedTo either uploads an "Image" string handed back on back-navigation through
 * Request0111, or calls RefreshViewData, which loads member data through Request0110. State is
 * shared with other pages through DataCentre.Instance.LoginInfo and the token kept in Settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prism.Mvvm;
using Xamarin.Forms;
using Prism.Navigation;
using Prism.Services;
using System.Windows.Input;
using Xamarin.Essentials;
using TorlaZa.Models;
using Prism.Commands;
using ZXing.Net.Mobile.Forms;
using ZXing;
using Xamarin.Forms.GoogleMaps;
using PRISALIN.Support;
using Utility.Toolbox.Extensions;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// View model for the member page; everything it shows is filled by the commands and the two
    /// refresh paths below rather than by navigation parameters, except the uploaded photo.
    /// </summary>
    public class Page_5_1_1_ViewModel : Page_Base_ViewModel
    {
        private string _Version = "";
        public string Version
        {
            get { return _Version; }
            set { SetProperty(ref _Version, value); }
        }

        public enum EBonusPointType
        {
            NORMAL = 0,
            BONUS
        }
        private EBonusPointType _bonusPointType;
        private bool _login;
        public bool Login
        {
            get { return _login; }
            set { SetProperty(ref _login, value); }
        }

        private FormattedString _PointInfo = "";
        public FormattedString PointInfo
        {
            get { return _PointInfo; }
            set { SetProperty(ref _PointInfo, value); }
        }

        public string ShareLinkMessage
        {
            get
            {
                return DataCentre.Instance.ShareLinkMessage;
            }
        }
        private double _blockWidth;
        public double BlockWidth
        {
            get { return _blockWidth; }
            set { SetProperty(ref _blockWidth, value); }
        }

        private ImageSource _PersonPhoto = "";
        public ImageSource PersonPhoto
        {
            get { return _PersonPhoto; }
            set { SetProperty(ref _PersonPhoto, value); }
        }

        private FormattedString _personalInfo = new FormattedString();
        public FormattedString PersonalInfo
        {
            get { return _personalInfo; }
            set { SetProperty(ref _personalInfo, value); }
        }

        private List<FunctionMenuObject> _MenuList = new List<FunctionMenuObject>();
        public List<FunctionMenuObject> MenuList
        {
            get { return _MenuList; }
            set { SetProperty(ref _MenuList, value); }
        }
        #region Command 
        public ICommand LoginCommand { get; set; }
        public ICommand FunctionMenuCommand { get; set; }
        public ICommand LogoutCommand { get; set; }
        public ICommand PhotoCommand { get; set; }
        public DelegateCommand QrcodeRegCommand { get; set; }

        #endregion 

        public Page_5_1_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            this.NavigationService = navigationService;
            this.PageDialogService = pageDialogService;
            this.Title = "會員專區";
            // Three blocks share the row after a fixed margin is removed; for example, with a
            // device width of 375 and a BasicSpace of 1: (375 - 1*15*6) / 3 = (375 - 90) / 3 = 95.
            BlockWidth = (DataCentre.Instance.Device.Width - DataCentre.Instance.BasicSpace * 15 * 6) / 3;

            // Built once in the constructor from the device version and the description of the
            // current server mode, so it does not change while the view model lives.
            Version = "Ver. " + DependencyService.Get<Toolbox.Interface.IDevice>().Version + PRISALIN.Support.ApiCentre.RuntimeServerMode.GetDescription();

            this.AppearingCommand = new DelegateCommand(() =>
            {
                // A menu tap clears IsFuctionEnable before it navigates; coming back enables the
                // menu again.
                IsFuctionEnable = true;
                // On the first run MenuList is still the empty initial list, so FirstOrDefault
                // returns null and the count falls back to "".
                var messageCount = MenuList.FirstOrDefault(f => f.NavigationLink == "Page_5_2_1")?.MessageCount ?? "";
                // Each appearance builds new menu objects; the MessageCount set on the earlier
                // list is carried over below. RefreshViewData finds the message entry by its
                // "Page_5_2_1" link, so that link must stay unchanged.
                MenuList = new List<FunctionMenuObject>
                {
                     new FunctionMenuObject { Title = "訊息中心", Icon = "icon_member_message", NavigationLink = "Page_5_2_1" },
                     new FunctionMenuObject { Title = "消費記錄", Icon = "icon_member_record", NavigationLink = "Page_5_3_1", NavigationLoginRequired = true },
                     new FunctionMenuObject { Title = "會員資料", Icon = "icon_member_info", NavigationLink = "Page_5_5_1", NavigationLoginRequired = true },
                     new FunctionMenuObject { Title = "領取優惠", Icon = "icon_member_coupon", NavigationLink = "Page_7_1_1", NavigationLoginRequired = true },
                     new FunctionMenuObject { Title = "優惠券夾", Icon = "icon_member_couponFile", NavigationLink = "Page_7_2_1", NavigationLoginRequired = true },
                     new FunctionMenuObject { Title = "掃碼領優惠", Icon = "icon_member_qrcode", NavigationLink = "#QRCODE" },
                     new FunctionMenuObject { Title = "合作夥伴", Icon = "icon_traffic_info", NavigationLink = "Page_4_1_1", NavigationParameters = new NavigationParameters { { "Index", 0 } } },
                     new FunctionMenuObject { Title = "行程報名", Icon = "icon_member_transfer", NavigationLink = "Page_4_1_1", NavigationParameters = new NavigationParameters { { "Index", 2 } } },
                     new FunctionMenuObject { Title = "訂閱方案", Icon = "icon_member_others",AlertMessage = "即將開放，敬請期待!" },
                     new FunctionMenuObject { Title = "使用導覽", Icon = "icon_member_other_info", NavigationLink = "Page_5_7_2" },
                     new FunctionMenuObject { Title = "使用條款", Icon = "icon_member_other_member", NavigationLink = "Page_0_3_3"},
                    new FunctionMenuObject { Title = "實名登記", Icon = "icon_bottomnavi_name",NavigationLink = "#QRCODEREG"},
                    new FunctionMenuObject { Title = "問題回報", Icon = "icon_member_service", NavigationLink = "Page_5_6_1" },
                     new FunctionMenuObject { Title = "常見問題", Icon = "icon_member_other_qa", NavigationLink = "Page_5_7_3" },
                     new FunctionMenuObject { Title = "分享好友", Icon = "icon_member_friend", NavigationLink = "#SHARE" },
                };
                // First cannot fail here because the list built just above always holds the
                // "Page_5_2_1" entry.
                MenuList.First(f => f.NavigationLink == "Page_5_2_1").MessageCount = messageCount;
            });
            // The menu stands from the start, so member data answering before the page first
            // appears finds its message entry.
            AppearingCommand.Execute(null);

            // An absolute "/NavigationPage/..." path makes Prism replace the whole navigation
            // stack with the login page instead of pushing onto it.
            this.LoginCommand = new DelegateCommand(async () =>
            {
                try
                {
                    await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                }
                catch (Exception ex)
                {
                    // do nothing
                }
            });
            // Checks run in a fixed order: an alert message wins, then "#" action codes, then
            // "http" links, and only then normal navigation. A "#" code that matches no case does
            // nothing.
            this.FunctionMenuCommand = new DelegateCommand<FunctionMenuObject>(async (obj) =>
            {
                try
                {
                    // An entry with an alert only shows it.
                    if (obj.AlertMessage.IsAny())
                    {
                        await PageDialogService.DisplayAlertAsync("", obj.AlertMessage, "確認");
                        return;
                    }
                    // IsAny is checked first so that StartsWith is never called on an empty link;
                    // the "#" codes skip both the IsFuctionEnable guard and the login check.
                    if (obj.NavigationLink.IsAny() && obj.NavigationLink.StartsWith("#"))
                    {
                        switch (obj.NavigationLink)
                        {
                            case "#SHARE":
                                // Any loading overlay is cleared before the system share sheet
                                // opens over the page.
                                DependencyService.Get<Toolbox.Interface.ILodingPageService>().ClearLoading();
                                await Xamarin.Essentials.Share.RequestAsync(new ShareTextRequest
                                {
                                    Text = ShareLinkMessage,
                                    Title = "分享給好友"
                                });
                                break;
                            case "#QRCODEREG":
                                QrcodeRegCommand.Execute();
                                break;
                            case "#QRCODE":
                                // Restricting the formats to QR_CODE keeps the scanner from
                                // reporting other barcode types.
                                var options = new ZXing.Mobile.MobileBarcodeScanningOptions
                                {
                                    PossibleFormats = new List<ZXing.BarcodeFormat> {
                                        ZXing.BarcodeFormat.QR_CODE
                                }
                                };
                                ZXingScannerPage scanPage = new ZXingScannerPage(options, null);

                                // The scan result may arrive off the UI thread. Turning IsScanning
                                // off at once stops further results, and the page work is moved to
                                // the main thread.
                                scanPage.OnScanResult += (result) => {
                                    // Stop scanning
                                    scanPage.IsScanning = false;

                                    // Pop the page and show the result
                                    Device.BeginInvokeOnMainThread(async () => {
                                        DependencyService.Get<Toolbox.Interface.ILodingPageService>().ClearLoading();
                                        // The scanner page is popped before the request, so the
                                        // result alert shows over the member page.
                                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
                                        string qrCode = result?.Text ?? string.Empty;
                                        if (qrCode.IsAny())
                                        {
                                            // The scanned text is sent as-is in an ITB_O_0128
                                            // request; no format check is made here.
                                            var response = await ApiCentre.Instance.Request0128(new ITB_O_0128
                                            {
                                                qrCode = qrCode
                                            });

                                            // A non-empty popupMsg is shown in preference to the
                                            // general message, the same rule QrcodeRegCommand
                                            // applies in one line.
                                            if (response.popupMsg.IsAny())
                                            {
                                                await PageDialogService.DisplayAlertAsync("", response.popupMsg, "確認");
                                            }
                                            else
                                            {
                                                await PageDialogService.DisplayAlertAsync("", response.message, "確認");
                                            }
                                        }
                                        else
                                        {
                                            await PageDialogService.DisplayAlertAsync("", "請重新掃描QrCode", "確認");
                                        }
                                        
                                    });
                                };
                                // The scanner is pushed on the application's MainPage navigation
                                // rather than through the Prism NavigationService, so it is
                                // removed the same way with PopAsync above.
                                Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(scanPage);
                                break;
                        }
                    }
                    else
                    if (obj.NavigationLink.IsAny() && obj.NavigationLink.StartsWith("http"))
                    {
                        OpenUrl(obj.NavigationLink);
                    }
                    else if (IsFuctionEnable)
                    {
                        // Cleared before navigating so a second tap during the navigation is
                        // ignored; AppearingCommand sets it back when this page shows again.
                        IsFuctionEnable = false;
                        // A guest tapping a login-only entry is sent to the login page with a
                        // stack reset instead of the entry's page; parameters are only passed when
                        // the entry has them.
                        if (obj.NavigationLoginRequired && (IsLogin == false))
                            await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                        else if (obj.NavigationParameters != null)
                            await NavigationService.NavigateAsync(obj.NavigationLink, obj.NavigationParameters);
                        else
                            await NavigationService.NavigateAsync(obj.NavigationLink);
                    }
                }
                catch (Exception ex)
                {
                    // do nothing
                }
            });
            // 實名登記: scans the venue's QR code and registers it (Request0123), as the "Covid" link
            // does on the home page.
            this.QrcodeRegCommand = new DelegateCommand(() =>
            {
                // Same scan-and-pop flow as the "#QRCODE" case, but the code goes to Request0123
                // with companions fixed to "1", and no loading overlay is cleared.
                var scanPage = new ZXingScannerPage(new ZXing.Mobile.MobileBarcodeScanningOptions
                {
                    PossibleFormats = new List<ZXing.BarcodeFormat> { ZXing.BarcodeFormat.QR_CODE }
                }, null);
                scanPage.OnScanResult += (result) =>
                {
                    scanPage.IsScanning = false;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
                        string qrCode = result?.Text ?? string.Empty;
                        // An empty or missing scan result asks for a rescan and sends no request.
                        if (!qrCode.IsAny())
                        {
                            await PageDialogService.DisplayAlertAsync("", "請重新掃描QrCode", "確認");
                            return;
                        }
                        var response = await ApiCentre.Instance.Request0123(new ITB_O_0123 { companions = "1", qrCode = qrCode });
                        await PageDialogService.DisplayAlertAsync("", response.popupMsg.IsAny() ? response.popupMsg : response.message, "確認");
                    });
                };
                Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(scanPage);
            });
            // Logging out resets the login mode and clears the stored member token and invoice
            // template before the alert, so the login page opens with no saved session.
            this.LogoutCommand = new DelegateCommand(async () =>
            {
                DataCentre.Instance.LoginInfo.LoginMode = ELoginMode.NONE;
                Settings.MemberToken = string.Empty;
                Settings.InvoiceTemplate = string.Empty;
                await PageDialogService.DisplayAlertAsync("", "已登出會員", "確認");
                await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
            });
            // ImageModify catches its own failures; the catch here only hides the loading overlay
            // if the call itself throws.
            this.PhotoCommand = new DelegateCommand(async () =>
            {
                try
                {
                    ImageModify();
                }
                catch (Exception)
                {
                    HideLoading();
                }
            });
        }

        /// <summary>
        /// Lets the user pick camera or album, reads the chosen image into a base64 string and
        /// opens Page_ImageEditor with it as an ImageSource. The upload happens later, in
        /// OnNavigatedTo.
        /// </summary>
        public async void ImageModify()
        {
            try
            {
                string imageBase64String = string.Empty;
                DependencyService.Get<Toolbox.Interface.ILodingPageService>().ClearLoading();
                // Cancel returns the cancel text or null, neither of which matches a case, so the
                // string stays empty and nothing opens.
                string action = await PageDialogService.DisplayActionSheetAsync("請選擇個人照片來源", "取消", null, new string[] { "相機", "相簿" });
                switch (action)
                {
                    case "相機":
                        // On iOS, the first camera use only sets CameraPermisionSet and leaves the
                        // system prompt to the camera call. Later uses check for Denied and offer
                        // the settings page, and the photo attempt still follows either way.
                        if (Device.RuntimePlatform == Device.iOS) {
                            if (Settings.CameraPermisionSet) {
                                var takePermission = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Camera);
                                if (takePermission == Plugin.Permissions.Abstractions.PermissionStatus.Denied) {
                                    if (await PageDialogService.DisplayAlertAsync("相機開啟失敗", "請至設定頁面開啟相機權限", "設定", "取消")) {
                                        Plugin.Permissions.CrossPermissions.Current.OpenAppSettings();
                                    }
                                }
                            } else {
                                Settings.CameraPermisionSet = true;
                            }
                        }
                        string path = "TBSPhoto";
                        // The file name carries a local timestamp to the second, so photos taken
                        // in different seconds get different names.
                        string fileName = "TBS_" + DateTime.Now.ToString("yyyyMMddHHmmss");
                        if (await Utility.Support.CameraCentre.TakePhoto(path, fileName))
                        {
                            Stream img = Utility.Support.CameraCentre.GetCurrentMediaSource().GetStream();

                            // The media stream is copied into memory to get a byte array for
                            // Convert.ToBase64String; both streams are disposed once the bytes are
                            // read.
                            MemoryStream memoryStream = new MemoryStream();
                            img.CopyTo(memoryStream);
                            img.Dispose();
                            byte[] imageBytes = memoryStream.ToArray();
                            memoryStream.Dispose();

                            imageBase64String = Convert.ToBase64String(imageBytes);
                        }
                        break;
                    case "相簿":
                        // The album path reads whatever media source CameraCentre holds once
                        // OpenFile completes, with no success check like TakePhoto's.
                        await Utility.Support.CameraCentre.OpenFile();
                        Stream img2 = Utility.Support.CameraCentre.GetCurrentMediaSource().GetStream();

                        MemoryStream memoryStream2 = new MemoryStream();
                        img2.CopyTo(memoryStream2);
                        img2.Dispose();
                        byte[] imageBytes2 = memoryStream2.ToArray();
                        memoryStream2.Dispose();

                        imageBase64String = Convert.ToBase64String(imageBytes2);
                        break;
                }
                // Only a non-empty image opens the editor, so a cancelled action sheet or a failed
                // photo leaves the page as it was.
                if (!string.IsNullOrEmpty(imageBase64String))
                {
                    await NavigationService.NavigateAsync("Page_ImageEditor", new NavigationParameters
                    {
                        {
                            "Image", imageBase64String.GetImageSourceFromBase64()
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // do nothing
            }
        }
        /// <summary>
        /// Loads the member summary into the bound properties. A guest only gets the placeholder
        /// photo; the name, points and unread count keep their earlier values.
        /// </summary>
        public async void RefreshViewData()
        {
            try
            {
                if (!IsLogin) // 顯示訪客訊息
                {
                    PersonPhoto = "icon_member_no_pic";
                    return;
                }

                // The overlay is hidden right after the request and before any branch, so neither
                // branch leaves it showing.
                ShowLoading("載入會員資料", "", true);
                var response = await ApiCentre.Instance.Request0110();
                HideLoading();
                // A response message containing "token" is taken as the account being logged in
                // elsewhere. The stored token, invoice template and login info are all reset
                // before the user chooses.
                if (response.message.Contains("token")) // 重複登入
                {
                    Settings.MemberToken = string.Empty;
                    Settings.InvoiceTemplate = string.Empty;
                    DataCentre.Instance.LoginInfo = new LoginInfoObject();

                    DataCentre.Instance.ToastMessage(response);

                    // Confirming goes to the login page. Cancelling rebuilds the stack with
                    // Page_1_1_1 under this page, and both paths use absolute navigation.
                    if (await PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消"))
                        await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                    else
                        await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1");
                    return;
                }

                // The photo comes from the cached LoginInfo.Photo, not from the response; an empty
                // value shows the placeholder icon.
                PersonPhoto = string.IsNullOrEmpty(DataCentre.Instance.LoginInfo.Photo) ? "icon_member_no_pic" : DataCentre.Instance.LoginInfo.Photo.GetImageSourceFromBase64();
                // The name is styled with the shared large font size and main colour, followed by
                // a line break.
                PersonalInfo = new FormattedString
                {
                    Spans = {
                        new Span
                        {
                            FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeLarge"),
                            Text = response.name,
                            TextColor = DataCentre.Instance.GetStaticResourceColor("colorMain")
                        },
                        new Span{Text = Environment.NewLine}
                    }
                };


                // The message entry is found by its link; if the menu held no such entry the
                // unread count would simply not be shown.
                var messageFunc = MenuList.FirstOrDefault(f => f.NavigationLink == "Page_5_2_1");
                if (messageFunc != null)
                {
                    // A count of zero or less gives "" so no badge shows; 3 gives "3".
                    messageFunc.MessageCount = response.unReadCount <= 0 ? "" : response.unReadCount.ToString();
                }

                // bnsPoint is turned into an int and formatted with group separators, e.g. 12345
                // becomes "12,345" under a culture that uses commas.
                PointInfo = (response.bnsPoint.GetInt()).ToString("N0");
            }
            catch (Exception ex)
            {
                // do nothing
            }
        }

        /// <summary>
        /// On back-navigation that carries a string "Image", the photo is uploaded and the method
        /// returns without refreshing. Every other arrival, including a non-string "Image", runs
        /// RefreshViewData.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                if (parameters.GetNavigationMode() == NavigationMode.Back)
                {
                    // 上傳照片
                    if (parameters.ContainsKey("Image"))
                    {
                        if (parameters["Image"] is string imageString)
                        {
                            // 讀取進度 loading
                            ShowLoading("照片上傳中", "", true);

                            // The profile update resends every field from the cached LoginInfo
                            // with only the photo replaced, so the other stored values go back to
                            // the server unchanged.
                            var response = await ApiCentre.Instance.Request0111(new ITB_O_0111()
                            {
                                email = DataCentre.Instance.LoginInfo.Email,
                                name = DataCentre.Instance.LoginInfo.Name,
                                sex = DataCentre.Instance.LoginInfo.Gender,
                                birthday = DataCentre.Instance.LoginInfo.Birthday,
                                city = DataCentre.Instance.LoginInfo.City,
                                district = DataCentre.Instance.LoginInfo.Zone,
                                address = DataCentre.Instance.LoginInfo.Address,
                                photo = imageString,
                                idKind = DataCentre.Instance.LoginInfo.idKind,
                                idNum = DataCentre.Instance.LoginInfo.IDNum
                            });
                            HideLoading();
                            // A result of "0" counts as success; only then is the cached photo
                            // replaced and the displayed image rebuilt from it.
                            if (response.result == "0")
                            {
                                DataCentre.Instance.LoginInfo.Photo = imageString;
                                PersonPhoto = string.IsNullOrEmpty(DataCentre.Instance.LoginInfo.Photo) ? "icon_member_no_pic" : DataCentre.Instance.LoginInfo.Photo.GetImageSourceFromBase64();
                            }
                            else
                            {
                                DataCentre.Instance.ToastMessage(response);
                            }
                            // The return skips RefreshViewData, so after an upload the name,
                            // points and unread count keep the values already shown.
                            return;
                        }
                    }
                }
                RefreshViewData();
            }
            catch (Exception ex)
            {
                // do nothing
            }
        }
    }
}
