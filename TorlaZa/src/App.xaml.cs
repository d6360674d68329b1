using System;
using TorlaZa.Views;
using Prism;
using Prism.Ioc;
using Xamarin.Forms;
using Toolbox.Controls;
using TorlaZa.Models;
using TorlaZa.ViewModels;
using Prism.Navigation;
using PRISALIN.Support;
using Toolbox.Interface;
#if false // namespaces this app does not have
using Toolbox.Abstractions;
#endif
using Xamarin.Essentials;
using Toolbox.AppleSignIn;

namespace TorlaZa
{
    public partial class App
    {
        /// <summary>
        /// LoggedInKey is a Preferences key and AppleUserIdKey is a SecureStorage key, and both are
        /// public for other code to read. Changing either value orphans data already stored on
        /// installed devices.
        /// </summary>
        public const string LoggedInKey = "LoggedIn";
        public const string AppleUserIdKey = "AppleUserIdKey";

        /// <summary>
        /// Holds the Apple user id read in OnStart, or null when none is stored.
        /// </summary>
        string userId;

        public App() : this(null) { }

        public static Action<string> PostSuccessFacebookAction { get; set; }

        /// <summary>
        /// Neither this constructor nor the parameterless one loads the XAML resources, sets sizes,
        /// subscribes to links or navigates. All of that happens only in the two-argument overload.
        /// </summary>
        public App(Prism.IPlatformInitializer initializer) : base(initializer) { }

        public App(Prism.IPlatformInitializer initializer, object action) : base(initializer)
        {
            InitializeComponent();

            PRISALIN.Support.DataCentre.Instance.Device = Xamarin.Forms.DependencyService.Get<IDevice>();
            PRISALIN.Support.DataCentre.Instance.GoogleManager = Xamarin.Forms.DependencyService.Get<IGoogleManager>();

            // This call must follow InitializeComponent, which assigns the XAML resource
            // dictionary that SetupSize adds to. It must also follow the Device assignment above,
            // because SetupSize reads it. DependencyService.Get returns null when the platform
            // registers no IDevice, and SetupSize would then throw inside the constructor.
            SetupSize();

            // This only receives "Applink" messages whose sender type is object and whose argument
            // type is BaseBindableClass. The argument is matched by runtime type in the order
            // written, so a type derived from an earlier one would take the earlier branch.
            MessagingCenter.Subscribe<object, ViewModels.BaseBindableClass>(this, "Applink", (s, arg) =>
            {
                try
                {
                    var lineData = arg as LinePayLinkData;
                    if (lineData != null)
                    {
                        var parameters = new NavigationParameters();
                        // Types 3 and 4 open the same page. That page can tell a ticket query from
                        // a gift-order query only by which key is present: TicketSaleRecNo or
                        // ShopSaleRecNo.
                        switch (lineData.Type)
                        {
                            case "1": //小巴票券購物
                                parameters.Add("Line", lineData);
                                // The absolute URI replaces the whole navigation stack, so
                                // Page_1_1_1 is the only page left beneath the order page for
                                // going back.
                                NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_7_1", parameters);
                                break;
                            case "2": // 景點禮品購物
                                parameters.Add("Line", lineData);
                                NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_3_1_8", parameters);
                                break;
                            case "3": // 購票查詢
                                parameters.Add("TicketSaleRecNo", lineData.OrderId);
                                NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_6_1", parameters);
                                break;
                            case "4": // 禮品訂單查詢
                                parameters.Add("ShopSaleRecNo", lineData.OrderId);
                                NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_6_1", parameters);
                                break;
                            default:
                                // For an unknown type the raw Type value is shown in a toast and
                                // no navigation happens.
                                DataCentre.Instance.ToastMessage("無法處理的訂單類別 Type=[" + lineData.Type + "]");
                                break;
                        }
                    }
                    else
                    {
                        var jKos = arg as JKosLinkData;
                        if (jKos != null)
                        {
                            var parameters = new NavigationParameters();
                            // Both types use the same SaleRecNo key, and the link object itself is
                            // not passed. The LinePayLinkData branch instead passes the whole
                            // object under "Line", so Page_2_7_1 and Page_3_1_8 receive a
                            // different key depending on which link opened them. Types 3 and 4 are
                            // not handled here and end in the toast.
                            parameters.Add("SaleRecNo", jKos.SaleRecNo);
                            switch (jKos.Type)
                            {
                                case "1": //小巴票券購物
                                    NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_7_1", parameters);
                                    break;
                                case "2": // 景點禮品購物
                                    NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_3_1_8", parameters);
                                    break;
                                default:
                                    DataCentre.Instance.ToastMessage("無法處理的訂單類別 Type=[" + jKos.Type + "]");
                                    break;
                            }
                        }
                        else
                        {
                            // This branch, the three after it and the final fallback all navigate
                            // the same way: the object goes to PageMain under "Action". PageMain
                            // has to tell the link types apart itself.
                            var linkData = arg as ShareTicketData;

                            if (linkData != null)
                            {
                                var parameters = new NavigationParameters();
                                parameters.Add("Action", linkData);
                                NavigationService.NavigateAsync("/NavigationPage/PageMain", parameters);
                            }
                            else
                            {
                                var Itb = arg as ITB_O_0303_ViewData;

                                if (Itb != null)
                                {
                                    var parameters = new NavigationParameters();
                                    parameters.Add("Action", Itb);
                                    NavigationService.NavigateAsync("/NavigationPage/PageMain", parameters);
                                }
                                else
                                {
                                    var linkData2 = arg as UmajiRefundData;
                                    if (linkData2 != null)
                                    {
                                        var parameters = new NavigationParameters();
                                        parameters.Add("Action", linkData2);
                                        NavigationService.NavigateAsync("/NavigationPage/PageMain", parameters);
                                    }
                                    else
                                    {
                                        var linkData3 = arg as CovidRegData;
                                        if (linkData3 != null)
                                        {
                                            var parameters = new NavigationParameters();
                                            parameters.Add("Action", linkData3);
                                            NavigationService.NavigateAsync("/NavigationPage/PageMain", parameters);
                                        }
                                        else
                                        {
                                            // A null argument is dropped without navigation or a
                                            // message.
                                            if (arg != null)
                                            {
                                                var parameters = new NavigationParameters();
                                                parameters.Add("Action", arg);
                                                NavigationService.NavigateAsync("/NavigationPage/PageMain", parameters);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            });

            // The launch action goes under the same "Action" key that link messages use. On first
            // launch it is carried to Page_Introduction instead of PageMain.
            if (action != null)
            {
                try
                {
                    var parameters = new NavigationParameters();
                    parameters.Add("Action", action);

                    if (Settings.FirstLaunch)
                        NavigationService.NavigateAsync("/NavigationPage/Page_Introduction", parameters);
                    else
                        NavigationService.NavigateAsync("/NavigationPage/PageMain", parameters);
                }
                catch (Exception ex)
                {

                }
            }
            else
            {
                var parameters = new NavigationParameters();
                if (Settings.FirstLaunch)
                    NavigationService.NavigateAsync("/NavigationPage/Page_Introduction");
                else
                    NavigationService.NavigateAsync("/NavigationPage/PageMain");

            }
        }

        /// <summary>
        /// The Prism base constructor registers types, creates NavigationService and calls this
        /// method before the body of App's constructor runs. Startup navigation can therefore use
        /// NavigationService in the constructor, and this override stays empty.
        /// </summary>
        protected override async void OnInitialized()
        {
          

        }

        /// <summary>
        /// Every page named in a navigation URI in this class must be registered here under its
        /// type name. If a class is renamed, the matching URI string fails only at runtime.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // This registration lets the leading NavigationPage segment of each URI in this class
            // resolve.
            containerRegistry.RegisterForNavigation<Xamarin.Forms.NavigationPage>();
            containerRegistry.RegisterForNavigation<ExtNavigationPage>();

            containerRegistry.RegisterForNavigation<PageMain, PageMain_ViewModel>();
            containerRegistry.RegisterForNavigation<Page_WebView, Page_WebView_ViewModel>();
            containerRegistry.RegisterForNavigation<Page_Introduction, Page_Introduction_ViewModel>();
            containerRegistry.RegisterForNavigation<Page_ImageEditor, Page_ImageEditor_ViewModel>();
            containerRegistry.RegisterForNavigation<Page_FunbuyWebView, Page_FunbuyWebView_ViewModel>();
            containerRegistry.RegisterForNavigation<Page_OAuth, Page_OAuth_ViewModel>();
            containerRegistry.RegisterForNavigation<Page_Facebook, Page_Facebook_ViewModel>();

            // 登入頁面群
            containerRegistry.RegisterForNavigation<Page_0_1_1, Page_0_1_1_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_0_1_2, Page_0_1_2_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_0_1_7, Page_0_1_7_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_0_1_8, Page_0_1_8_ViewModel>();

            // 註冊頁面群
            containerRegistry.RegisterForNavigation<Page_0_2_1, Page_0_2_1_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_0_2_2, Page_0_2_2_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_0_2_3, Page_0_2_3_ViewModel>();

            containerRegistry.RegisterForNavigation<Popup_0_2_4, Popup_0_2_4_ViewModel>();

            // 修改密碼群

            containerRegistry.RegisterForNavigation<Page_0_3_1, Page_0_3_1_ViewModel>();
            containerRegistry.RegisterForNavigation<Page_0_3_3, Page_0_3_3_ViewModel>();
            containerRegistry.RegisterForNavigation<Page_0_3_4, Page_0_3_4_ViewModel>();

            // 首頁
            containerRegistry.RegisterForNavigation<Page_1_1_1, Page_1_1_1_ViewModel>();


            // 掃描票卷
            containerRegistry.RegisterForNavigation<Page_1_3_1, Page_1_3_1_ViewModel>();


            //乘車獎勵計畫
            containerRegistry.RegisterForNavigation<Page_2_0_0, Page_2_0_0_ViewModel>();


            //公告/跑馬燈
            containerRegistry.RegisterForNavigation<Page_2_0_1, Page_2_0_1_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_2_0_2, Page_2_0_2_ViewModel>();


            //好友、發票相關

            containerRegistry.RegisterForNavigation<Page_2_1_1, Page_2_1_1_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_2_1_2, Page_2_1_2_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_2_1_3, Page_2_1_3_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_2_1_4, Page_2_1_4_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_2_1_5, Page_2_1_5_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_2_2_1, Page_2_2_1_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_2_2_2, Page_2_2_2_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_2_2_3, Page_2_2_3_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_2_2_4, Page_2_2_4_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_2_2_5, Page_2_2_5_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_2_5_1, Page_2_5_1_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_2_6_1, Page_2_6_1_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_2_6_3, Page_2_6_3_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_2_7_1, Page_2_7_1_ViewModel>();


            // 《台北景點》與《小巴捷運》活動
            containerRegistry.RegisterForNavigation<Page_3_1_1, Page_3_1_1_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_3_1_2, Page_3_1_2_ViewModel>();

            containerRegistry.RegisterForNavigation<Popup_3_1_3, Popup_3_1_3_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_3_1_6, Page_3_1_6_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_3_1_7, Page_3_1_7_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_3_1_8, Page_3_1_8_ViewModel>();

            containerRegistry.RegisterForNavigation<Popup_3_1_7, Popup_3_1_7_ViewModel>();


            // 儲值輔助工具
            containerRegistry.RegisterForNavigation<Page_3_2_1, Page_3_2_1_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_3_2_2, Page_3_2_2_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_3_2_3, Page_3_2_3_ViewModel>();

            // 優惠票
            containerRegistry.RegisterForNavigation<Page_3_3_2, Page_3_3_2_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_3_3_3, Page_3_3_3_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_3_3_4, Page_3_3_4_ViewModel>();


            // 好車到站通知
            containerRegistry.RegisterForNavigation<Page_4_1_1, Page_4_1_1_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_4_1_2, Page_4_1_2_ViewModel>();

            // 我最常搭乘
            containerRegistry.RegisterForNavigation<Page_4_2_2, Page_4_2_2_ViewModel>();

            // 智慧型公車站牌
            containerRegistry.RegisterForNavigation<Page_5_1_1, Page_5_1_1_ViewModel>();


            // 車況線上監控
            containerRegistry.RegisterForNavigation<Page_5_2_1, Page_5_2_1_ViewModel>();


            // 地圖
            containerRegistry.RegisterForNavigation<Page_5_3_1, Page_5_3_1_ViewModel>();

            containerRegistry.RegisterForNavigation<Popup_5_3_1, Popup_5_3_1_ViewModel>();


            // 行控中心
            containerRegistry.RegisterForNavigation<Page_5_4_3, Page_5_4_3_ViewModel>();


            // 路線資料庫
            containerRegistry.RegisterForNavigation<Page_5_5_1, Page_5_5_1_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_5_5_2, Page_5_5_2_ViewModel>();


            // 公車動態
            containerRegistry.RegisterForNavigation<Page_5_6_1, Page_5_6_1_ViewModel>();

            // iBus 
            containerRegistry.RegisterForNavigation<Page_5_7_1, Page_5_7_1_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_5_7_2, Page_5_7_2_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_5_7_2_Guide, Page_5_7_2_Guide_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_5_7_3, Page_5_7_3_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_5_7_4, Page_5_7_4_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_5_7_6, Page_5_7_6_ViewModel>();


            //防疫好幫手
            containerRegistry.RegisterForNavigation<Page_5_8_1, Page_5_8_1_ViewModel>();


            // desk
            containerRegistry.RegisterForNavigation<Page_6_1_2, Page_6_1_2_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_6_1_3, Page_6_1_3_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_6_1_4, Page_6_1_4_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_6_2_1, Page_6_2_1_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_6_4_2, Page_6_4_2_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_6_4_3, Page_6_4_3_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_6_4_4, Page_6_4_4_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_6_5_1, Page_6_5_1_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_7_1_1, Page_7_1_1_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_7_1_2, Page_7_1_2_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_7_2_1, Page_7_2_1_ViewModel>();

            containerRegistry.RegisterForNavigation<Page_7_2_2, Page_7_2_2_ViewModel>();
        }
        /// <summary>
        /// Writes width-based spacing and font sizes into the application resources. The shown code
        /// calls this once, from the constructor, so the values reflect the width and font scale at
        /// startup. Math.Round here rounds halves to even, so 2.5 becomes 2. Every entry is stored
        /// as a double.
        /// </summary>
        public void SetupSize()
        {
            // The four base units are fixed fractions of the device width. At width 375, large is
            // 26.79, medium 20.83, small 17.05 and micro 14.42. For example,
            // spaceSizeLargeX0Point5 is Math.Round(13.39), which is 13.
            var device = DataCentre.Instance.Device;

            // equal in width
            var spaceLarge = (double)device.Width / 14;
            // spaceMedium also sets titleBarHeight to 2.4 times its value, left unrounded unlike
            // every other entry. At width 375 that is 50.0.
            var spaceMedium = (double)device.Width / 18;
            var spaceSmall = (double)device.Width / 22;
            var spaceMicro = (double)device.Width / 26;

            // This is a scale factor against a 375-wide layout: width 375 gives 1.0 and width 414
            // gives 1.104. Unlike BasicFont, it ignores FontScale.
            DataCentre.Instance.BasicSpace = (double)device.Width / 375;

            // title bar height 特別換算成iOS適合的大小遮住系統bar
            App.Current.Resources["titleBarHeight"] = spaceMedium * 2.4f;

            # region other space size
            // large space size
            App.Current.Resources["spaceSizeLarge"] = Math.Round(spaceLarge * 1);
            App.Current.Resources["spaceSizeLargeX1Point2"] = Math.Round(spaceLarge * 1.2);
            App.Current.Resources["spaceSizeLargeX2"] = Math.Round(spaceLarge * 2);
            App.Current.Resources["spaceSizeLargeX3"] = Math.Round(spaceLarge * 3);
            App.Current.Resources["spaceSizeLargeX4"] = Math.Round(spaceLarge * 4);
            App.Current.Resources["spaceSizeLargeX5"] = Math.Round(spaceLarge * 5);
            App.Current.Resources["spaceSizeLargeX6"] = Math.Round(spaceLarge * 6);
            App.Current.Resources["spaceSizeLargeX7"] = Math.Round(spaceLarge * 7);
            App.Current.Resources["spaceSizeLargeX8"] = Math.Round(spaceLarge * 8);
            App.Current.Resources["spaceSizeLargeX9"] = Math.Round(spaceLarge * 9);
            App.Current.Resources["spaceSizeLargeX10"] = Math.Round(spaceLarge * 10);
            App.Current.Resources["spaceSizeLargeX11"] = Math.Round(spaceLarge * 11);
            App.Current.Resources["spaceSizeLargeX12"] = Math.Round(spaceLarge * 12);
            App.Current.Resources["spaceSizeLargeX0Point1"] = Math.Round(spaceLarge * 0.1);
            App.Current.Resources["spaceSizeLargeX0Point5"] = Math.Round(spaceLarge * 0.5);
            App.Current.Resources["spaceSizeLargeX0Point7"] = Math.Round(spaceLarge * 0.7);
            App.Current.Resources["spaceSizeLargeX0Point8"] = Math.Round(spaceLarge * 0.8);
            App.Current.Resources["spaceSizeLargeX0Point9"] = Math.Round(spaceLarge * 0.9);
            App.Current.Resources["spaceSizeLargeX1Point5"] = Math.Round(spaceLarge * 1.5);
            App.Current.Resources["spaceSizeLargeX2Point5"] = Math.Round(spaceLarge * 2.5);

            // medium space size
            App.Current.Resources["spaceSizeMedium"] = Math.Round(spaceMedium * 1);
            App.Current.Resources["spaceSizeMediumX2"] = Math.Round(spaceMedium * 2);
            App.Current.Resources["spaceSizeMediumX3"] = Math.Round(spaceMedium * 3);
            App.Current.Resources["spaceSizeMediumX4"] = Math.Round(spaceMedium * 4);
            App.Current.Resources["spaceSizeMediumX5"] = Math.Round(spaceMedium * 5);
            App.Current.Resources["spaceSizeMediumX6"] = Math.Round(spaceMedium * 6);
            App.Current.Resources["spaceSizeMediumX7"] = Math.Round(spaceMedium * 7);
            App.Current.Resources["spaceSizeMediumX8"] = Math.Round(spaceMedium * 8);
            App.Current.Resources["spaceSizeMediumX9"] = Math.Round(spaceMedium * 9);
            App.Current.Resources["spaceSizeMediumX10"] = Math.Round(spaceMedium * 10);
            App.Current.Resources["spaceSizeMediumX0Point3"] = Math.Round(spaceMedium * 0.3);
            App.Current.Resources["spaceSizeMediumX0Point5"] = Math.Round(spaceMedium * 0.5);
            App.Current.Resources["spaceSizeMediumX0Point9"] = Math.Round(spaceMedium * 0.9);
            App.Current.Resources["spaceSizeMediumX1Point5"] = Math.Round(spaceMedium * 1.5);
            App.Current.Resources["spaceSizeMediumX2Point5"] = Math.Round(spaceMedium * 2.5);

            // small space size
            App.Current.Resources["spaceSizeSmall"] = Math.Round(spaceSmall * 1);
            App.Current.Resources["spaceSizeSmallX2"] = Math.Round(spaceSmall * 2);
            App.Current.Resources["spaceSizeSmallX3"] = Math.Round(spaceSmall * 3);
            App.Current.Resources["spaceSizeSmallX4"] = Math.Round(spaceSmall * 4);
            App.Current.Resources["spaceSizeSmallX5"] = Math.Round(spaceSmall * 5);
            App.Current.Resources["spaceSizeSmallX6"] = Math.Round(spaceSmall * 6);
            App.Current.Resources["spaceSizeSmallX7"] = Math.Round(spaceSmall * 7);
            App.Current.Resources["spaceSizeSmallX8"] = Math.Round(spaceSmall * 8);
            App.Current.Resources["spaceSizeSmallX9"] = Math.Round(spaceSmall * 9);
            App.Current.Resources["spaceSizeSmallX10"] = Math.Round(spaceSmall * 10);
            App.Current.Resources["spaceSizeSmallX0Point2"] = Math.Round(spaceSmall * 0.2);
            App.Current.Resources["spaceSizeSmallX0Point4"] = Math.Round(spaceSmall * 0.4);
            App.Current.Resources["spaceSizeSmallX0Point5"] = Math.Round(spaceSmall * 0.5);
            App.Current.Resources["spaceSizeSmallX1Point5"] = Math.Round(spaceSmall * 1.5);
            App.Current.Resources["spaceSizeSmallX2Point5"] = Math.Round(spaceSmall * 2.5);

            // micro space size
            App.Current.Resources["spaceSizeMicro"] = Math.Round(spaceMicro * 1);
            App.Current.Resources["spaceSizeMicroX2"] = Math.Round(spaceMicro * 2);
            App.Current.Resources["spaceSizeMicroX3"] = Math.Round(spaceMicro * 3);
            App.Current.Resources["spaceSizeMicroX4"] = Math.Round(spaceMicro * 4);
            App.Current.Resources["spaceSizeMicroX5"] = Math.Round(spaceMicro * 5);
            App.Current.Resources["spaceSizeMicroX6"] = Math.Round(spaceMicro * 6);
            App.Current.Resources["spaceSizeMicroX7"] = Math.Round(spaceMicro * 7);
            App.Current.Resources["spaceSizeMicroX8"] = Math.Round(spaceMicro * 8);
            App.Current.Resources["spaceSizeMicroX9"] = Math.Round(spaceMicro * 9);
            App.Current.Resources["spaceSizeMicroX10"] = Math.Round(spaceMicro * 10);
            App.Current.Resources["spaceSizeMicroX0Point1"] = Math.Round(spaceMicro * 0.1);
            App.Current.Resources["spaceSizeMicroX0Point2"] = Math.Round(spaceMicro * 0.2);
            App.Current.Resources["spaceSizeMicroX0Point3"] = Math.Round(spaceMicro * 0.3);
            App.Current.Resources["spaceSizeMicroX0Point4"] = Math.Round(spaceMicro * 0.4);
            App.Current.Resources["spaceSizeMicroX0Point5"] = Math.Round(spaceMicro * 0.5);
            App.Current.Resources["spaceSizeMicroX0Point6"] = Math.Round(spaceMicro * 0.6);
            App.Current.Resources["spaceSizeMicroX0Point7"] = Math.Round(spaceMicro * 0.7);
            App.Current.Resources["spaceSizeMicroX0Point8"] = Math.Round(spaceMicro * 0.8);
            App.Current.Resources["spaceSizeMicroX0Point9"] = Math.Round(spaceMicro * 0.9);
            App.Current.Resources["spaceSizeMicroX1Point1"] = Math.Round(spaceMicro * 1.1);
            App.Current.Resources["spaceSizeMicroX1Point2"] = Math.Round(spaceMicro * 1.2);
            App.Current.Resources["spaceSizeMicroX1Point3"] = Math.Round(spaceMicro * 1.3);
            App.Current.Resources["spaceSizeMicroX1Point4"] = Math.Round(spaceMicro * 1.4);
            App.Current.Resources["spaceSizeMicroX1Point5"] = Math.Round(spaceMicro * 1.5);
            App.Current.Resources["spaceSizeMicroX2Point5"] = Math.Round(spaceMicro * 2.5);

            # endregion

            // Spacing resources are written before this block and fonts after it, so spacing
            // follows width alone while fonts are divided by FontScale. At width 375 with
            // FontScale 1.25, fontLarge is 26.79 / 1.25 = 21.43, giving fontSizeLarge 21 while
            // spaceSizeLarge stays 27. Moving this block above the space region would shrink
            // spacing as well. A FontScale of 0 would make every font value infinite.
            if (device.FontScale != 1)
            {
                spaceLarge /= device.FontScale;
                spaceMedium /= device.FontScale;
                spaceSmall /= device.FontScale;
                spaceMicro /= device.FontScale;
            }

            // font size
            var fontLarge = spaceLarge;
            var fontMedium = spaceMedium;
            var fontSmall = spaceSmall;
            var fontMicro = spaceMicro;

            // This divides by FontScale even when FontScale is 1, unlike the guarded block above.
            // Width 375 with FontScale 1.25 gives 0.8.
            DataCentre.Instance.BasicFont = (double)device.Width / 375 / device.FontScale;

            // large font size
            App.Current.Resources["fontSizeLarge"] = Math.Round(fontLarge * 1);
            App.Current.Resources["fontSizeLargeX2"] = Math.Round(fontLarge * 2);
            App.Current.Resources["fontSizeLargeX3"] = Math.Round(fontLarge * 3);
            App.Current.Resources["fontSizeLargeX4"] = Math.Round(fontLarge * 4);
            App.Current.Resources["fontSizeLargeX5"] = Math.Round(fontLarge * 5);
            App.Current.Resources["fontSizeLargeX6"] = Math.Round(fontLarge * 6);
            App.Current.Resources["fontSizeLargeX7"] = Math.Round(fontLarge * 7);
            App.Current.Resources["fontSizeLargeX8"] = Math.Round(fontLarge * 8);
            App.Current.Resources["fontSizeLargeX9"] = Math.Round(fontLarge * 9);
            App.Current.Resources["fontSizeLargeX10"] = Math.Round(fontLarge * 10);
            App.Current.Resources["fontSizeLargeX12"] = Math.Round(fontLarge * 12);
            App.Current.Resources["fontSizeLargeX0Point5"] = Math.Round(fontLarge * 0.5);
            App.Current.Resources["fontSizeLargeX0Point7"] = Math.Round(fontLarge * 0.7);
            App.Current.Resources["fontSizeLargeX0Point9"] = Math.Round(fontLarge * 0.9);
            App.Current.Resources["fontSizeLargeX1Point1"] = Math.Round(fontLarge * 1.1);
            App.Current.Resources["fontSizeLargeX1Point2"] = Math.Round(fontLarge * 1.2);
            App.Current.Resources["fontSizeLargeX1Point3"] = Math.Round(fontLarge * 1.3);
            App.Current.Resources["fontSizeLargeX1Point4"] = Math.Round(fontLarge * 1.4);
            App.Current.Resources["fontSizeLargeX1Point5"] = Math.Round(fontLarge * 1.5);
            App.Current.Resources["fontSizeLargeX2Point5"] = Math.Round(fontLarge * 2.5);

            // medium font size
            App.Current.Resources["fontSizeMedium"] = Math.Round(fontMedium * 1);
            App.Current.Resources["fontSizeMediumX2"] = Math.Round(fontMedium * 2);
            App.Current.Resources["fontSizeMediumX3"] = Math.Round(fontMedium * 3);
            App.Current.Resources["fontSizeMediumX4"] = Math.Round(fontMedium * 4);
            App.Current.Resources["fontSizeMediumX5"] = Math.Round(fontMedium * 5);
            App.Current.Resources["fontSizeMediumX6"] = Math.Round(fontMedium * 6);
            App.Current.Resources["fontSizeMediumX7"] = Math.Round(fontMedium * 7);
            App.Current.Resources["fontSizeMediumX8"] = Math.Round(fontMedium * 8);
            App.Current.Resources["fontSizeMediumX9"] = Math.Round(fontMedium * 9);
            App.Current.Resources["fontSizeMediumX10"] = Math.Round(fontMedium * 10);
            App.Current.Resources["fontSizeMediumX0Point5"] = Math.Round(fontMedium * 0.5);
            App.Current.Resources["fontSizeMediumX0Point9"] = Math.Round(fontMedium * 0.9);
            App.Current.Resources["fontSizeMediumX1Point5"] = Math.Round(fontMedium * 1.5);

            // small font size
            App.Current.Resources["fontSizeSmall"] = Math.Round(fontSmall * 1);
            App.Current.Resources["fontSizeSmallX2"] = Math.Round(fontSmall * 2);
            App.Current.Resources["fontSizeSmallX3"] = Math.Round(fontSmall * 3);
            App.Current.Resources["fontSizeSmallX4"] = Math.Round(fontSmall * 4);
            App.Current.Resources["fontSizeSmallX5"] = Math.Round(fontSmall * 5);
            App.Current.Resources["fontSizeSmallX6"] = Math.Round(fontSmall * 6);
            App.Current.Resources["fontSizeSmallX7"] = Math.Round(fontSmall * 7);
            App.Current.Resources["fontSizeSmallX8"] = Math.Round(fontSmall * 8);
            App.Current.Resources["fontSizeSmallX9"] = Math.Round(fontSmall * 9);
            App.Current.Resources["fontSizeSmallX10"] = Math.Round(fontSmall * 10);
            App.Current.Resources["fontSizeSmallX0Point5"] = Math.Round(fontSmall * 0.5);
            App.Current.Resources["fontSizeSmallX0Point9"] = Math.Round(fontSmall * 0.9);
            App.Current.Resources["fontSizeSmallX1Point5"] = Math.Round(fontSmall * 1.5);
            App.Current.Resources["fontSizeSmallX2Point5"] = Math.Round(fontSmall * 2.5);

            // micro font size
            App.Current.Resources["fontSizeMicro"] = Math.Round(fontMicro * 1);
            App.Current.Resources["fontSizeMicroX2"] = Math.Round(fontMicro * 2);
            App.Current.Resources["fontSizeMicroX3"] = Math.Round(fontMicro * 3);
            App.Current.Resources["fontSizeMicroX4"] = Math.Round(fontMicro * 4);
            App.Current.Resources["fontSizeMicroX5"] = Math.Round(fontMicro * 5);
            App.Current.Resources["fontSizeMicroX6"] = Math.Round(fontMicro * 6);
            App.Current.Resources["fontSizeMicroX7"] = Math.Round(fontMicro * 7);
            App.Current.Resources["fontSizeMicroX8"] = Math.Round(fontMicro * 8);
            App.Current.Resources["fontSizeMicroX9"] = Math.Round(fontMicro * 9);
            App.Current.Resources["fontSizeMicroX10"] = Math.Round(fontMicro * 10);
            App.Current.Resources["fontSizeMicroX0Point1"] = Math.Round(fontMicro * 0.1);
            App.Current.Resources["fontSizeMicroX0Point2"] = Math.Round(fontMicro * 0.2);
            App.Current.Resources["fontSizeMicroX0Point3"] = Math.Round(fontMicro * 0.3);
            App.Current.Resources["fontSizeMicroX0Point4"] = Math.Round(fontMicro * 0.4);
            App.Current.Resources["fontSizeMicroX0Point5"] = Math.Round(fontMicro * 0.5);
            App.Current.Resources["fontSizeMicroX0Point6"] = Math.Round(fontMicro * 0.6);
            App.Current.Resources["fontSizeMicroX0Point7"] = Math.Round(fontMicro * 0.7);
            App.Current.Resources["fontSizeMicroX0Point8"] = Math.Round(fontMicro * 0.8);
            App.Current.Resources["fontSizeMicroX0Point9"] = Math.Round(fontMicro * 0.9);
            App.Current.Resources["fontSizeMicroX1Point1"] = Math.Round(fontMicro * 1.1);
            App.Current.Resources["fontSizeMicroX1Point2"] = Math.Round(fontMicro * 1.2);
            App.Current.Resources["fontSizeMicroX1Point3"] = Math.Round(fontMicro * 1.3);
            App.Current.Resources["fontSizeMicroX1Point4"] = Math.Round(fontMicro * 1.4);
            App.Current.Resources["fontSizeMicroX1Point5"] = Math.Round(fontMicro * 1.5);
            App.Current.Resources["fontSizeMicroX1Point6"] = Math.Round(fontMicro * 1.6);
            App.Current.Resources["fontSizeMicroX1Point7"] = Math.Round(fontMicro * 1.7);
            App.Current.Resources["fontSizeMicroX1Point8"] = Math.Round(fontMicro * 1.8);
            App.Current.Resources["fontSizeMicroX1Point9"] = Math.Round(fontMicro * 1.9);
            App.Current.Resources["fontSizeMicroX2Point5"] = Math.Round(fontMicro * 2.5);
        }
        /// <summary>
        /// Resuming does not repeat the Apple credential check; in this class it runs only from
        /// OnStart.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
        }
        /// <summary>
        /// Signs the user out if their Apple credential is no longer valid. It returns early when
        /// the platform registers no IAppleSignInService. Any exception, including one from
        /// SecureStorage, is swallowed, and the sign-in state is left as it was.
        /// </summary>
        protected override async void OnStart()
        {
            base.OnStart();

            try
            {
                var appleSignInService = DependencyService.Get<IAppleSignInService>();
                if (appleSignInService is null)
                {
                    return;
                }

                // SecureStorage.GetAsync returns null when nothing is stored under the key, so the
                // check below skips users who never signed in with Apple.
                userId = await SecureStorage.GetAsync(AppleUserIdKey);
                if (appleSignInService.IsAvailable && !string.IsNullOrEmpty(userId))
                {
                    var credentialState =
                        await appleSignInService.GetCredentialStateAsync(userId);

                    // Only Revoked and NotFound sign the user out; every other state keeps the
                    // current session.
                    if (credentialState == AppleSignInCredentialState.Revoked ||
                        credentialState == AppleSignInCredentialState.NotFound)
                    {
                        // Removing the stored id means later starts skip the credential check
                        // until a new id is saved. The LoggedIn flag is cleared before moving to
                        // Page_0_1_1.
                        SecureStorage.Remove(AppleUserIdKey);
                        Preferences.Set(LoggedInKey, false);

                        await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
