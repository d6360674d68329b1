/*
 * Starts the Xamarin.Forms app on Android and passes it either a deep link or a push notification.
 * OnCreate sets up the plugins, Firebase, maps and popups, then calls LoadApplication once. The
 * payload depends on the intent: a link's host picks a data type built from its path segments, and
 * otherwise the "push_type" extra is passed. While the activity is running, OnNewIntent sends the
 * same link payloads, or a parsed "push_data" notification, through MessagingCenter. OnPause and
 * OnResume keep a static foreground flag and cover or uncover the window with an image dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content;
using Plugin.CurrentActivity;
using ZXing.Net.Mobile.Android;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using FFImageLoading.Forms.Platform;
using Firebase;
using Firebase.Analytics;
using Android.Graphics.Drawables;
using Plugin.Permissions;
using Xamarin.Auth.Presenters.XamarinAndroid;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps.Android;
using Xamarin.Forms.Platform.Android;
using ZXing.Net.Mobile.Forms.Android;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Services;
using PanCardView.Droid;
using Firebase.Messaging;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Auth.Api;
using Android.Graphics;
using Prism;
using TorlaZa.ViewModels;
using Newtonsoft.Json;
using TorlaZa.Models;
using Toolbox.Droid;
using Utility.Toolbox.Extensions;
using TorlaZa.Droid.Toolbox.Implement;

namespace TorlaZa.Droid
{
    /// <summary>
    /// SingleTask means that a link opened while this activity already exists reaches OnNewIntent
    /// instead of creating a new instance. The ActionView filter with the Browsable category lets
    /// links using the "tbswdt" scheme open it. Rotation and screen-size changes are handled here
    /// rather than recreating the activity.
    /// </summary>
    [Activity(Label = "客運票務",
        Icon="@drawable/ic_launcher",
        Theme = "@style/MainTheme",
        MainLauncher = false,
        LaunchMode = LaunchMode.SingleTask,
        Exported =true,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
        ScreenOrientation = ScreenOrientation.Portrait)]
    [IntentFilter(new[] { Intent.ActionView }, DataScheme = "tbswdt", AutoVerify = true, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable})]
    public class MainActivity : FormsAppCompatActivity
    {
        FirebaseAnalytics firebaseAnalytics;
        // Created in OnPause and disposed and set back to null in OnResume, so it is non-null only
        // while the activity is paused.
        private Dialog _backgroundBlockDialog { get; set; }
        // Static, so every instance and every caller of IsInForeground share one value. It starts
        // as true, so it reads as foreground before the first OnPause.
        public static bool mIsInForegroundMode { get; set; } = true;
        // Tab bar and toolbar layouts are set before base.OnCreate so they are in place when the
        // Forms activity sets itself up.
        protected override void OnCreate(Bundle bundle)
        {
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            base.OnCreate(bundle);

            // May be null when the launch intent has no such extra. It is the App argument on
            // every path that does not build a link payload.
            var CheckRedirectPath = this.Intent.GetStringExtra("push_type");
            // Forms flags only take effect when set before Forms.Init, so this call must stay
            // above it.
            Forms.SetFlags("CarouselView_Experimental");
            Xamarin.Essentials.Platform.Init(this, bundle); // add this line to your code, it may also be called: bundle
            CrossCurrentActivity.Current.Init(this, bundle);
            Forms.Init(this, bundle);
            CardsViewRenderer.Preserve();
            CachedImageRenderer.Init(false);

            //初始化Firebase
            FirebaseApp.InitializeApp(this);
            firebaseAnalytics = FirebaseAnalytics.GetInstance(this);

            //Subscribe to Topic
            FirebaseMessaging.Instance.SubscribeToTopic("all");
            // Each launch subscribes the device to both the "all" and the "android" messaging
            // topics, so messages sent to either topic reach it.
            FirebaseMessaging.Instance.SubscribeToTopic("android");

            //Google Map
            PlatformConfig config = new PlatformConfig { BitmapDescriptorFactory = new CachingNativeBitmapDescriptorFactory() };
            //註冊會用到
            AuthenticationConfiguration.Init(this, bundle);
            //QR Code
            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            // Uses the PlatformConfig built above, whose caching bitmap factory serves map marker
            // images.
            Xamarin.FormsGoogleMaps.Init(this, bundle, config);
            // Popup must be initialised before the first popup is pushed.
            Rg.Plugins.Popup.Popup.Init(this, bundle);
            Acr.UserDialogs.UserDialogs.Init(this);
            CrossCurrentActivity.Current.Init(this, bundle);
            //處理Applink
            if (this.Intent?.Data != null)
            {
                var datUri = Intent?.Data;
                if (datUri != null)
                {
                    var pathSegments = datUri.PathSegments.ToList();
                    var query = datUri.Query;
                    var host = datUri.EncodedAuthority;
                    // Each recognised host builds its own payload type and loads the app with it.
                    // That payload replaces the push_type string as the App argument.
                    switch (host)
                    {
                        // AppLink Line Pay QRCode掃描結果
                        case "lnp":
                            // Four or more segments map in order to Type, OrderId, Amount and
                            // TransactionId, and any extra segments are ignored. With exactly
                            // three, the transaction id is taken from the query string instead.
                            // For example, lnp/a/b/c?x gives TransactionId "x", or "" when there
                            // is no query.
                            if (pathSegments.Count >= 4)
                            {
                                var diction = new LinePayLinkData()
                                {
                                    Type = pathSegments[0],
                                    OrderId = pathSegments[1],
                                    Amount = pathSegments[2],
                                    TransactionId = pathSegments[3]
                                };
                                LoadApplication(new App(new AndroidInitializer(), diction));
                            }
                            else if (pathSegments.Count == 3)
                            {
                                var diction = new LinePayLinkData()
                                {
                                    Type = pathSegments[0],
                                    OrderId = pathSegments[1],
                                    Amount = pathSegments[2],
                                    TransactionId = query ?? ""
                                };
                                LoadApplication(new App(new AndroidInitializer(), diction));
                            }
                            break;

                        // AppLink JKOS RetryUrl 掃描結果
                        case "jko":
                            // Only the first two segments are read, as Type and SaleRecNo.
                            if (pathSegments.Count >= 2)
                            {
                                var diction = new JKosLinkData()
                                {
                                    Type = pathSegments[0],
                                    SaleRecNo = pathSegments[1]
                                };
                                LoadApplication(new App(new AndroidInitializer(), diction));
                            }
                            break;
                        // AppLink 分享票券
                        case "ticket":
                            if (pathSegments.Count >= 1)
                            {
                                var diction = new ShareTicketData()
                                {
                                    TicketNo = pathSegments[0]
                                };
                                LoadApplication(new App(new AndroidInitializer(), diction));
                            }
                            break;
                        // AppLink Umaji
                        case "umaji":
                            // An order link needs six segments: "order", start station, end
                            // station, company id, time and id. The station names and the time are
                            // URL-decoded, and the time is parsed with the pattern "yyyy-MM-dd
                            // HH:mm". compIds holds that one company id.
                            if (pathSegments.Count >= 6 && pathSegments[0] == "order")
                            {
                                var diction = new ITB_O_0303_ViewData()
                                {
                                    begStnName = pathSegments[1].URLDecode(),
                                    endStnName = pathSegments[2].URLDecode(),
                                    compIds = new List<string>() { pathSegments[3] },
                                    timeDT = pathSegments[4].URLDecode().GetDateTime(@"yyyy-MM-dd HH:mm"),
                                    UmajiID = pathSegments[5]
                                };
                                LoadApplication(new App(new AndroidInitializer(), diction));
                            }
                            else if (pathSegments.Count >= 5 && pathSegments[0] == "refund")
                            {
                                var diction = new UmajiRefundData()
                                {
                                    compId = pathSegments[1],
                                    saleRecNo = pathSegments[2],
                                    tktNo = pathSegments[3],
                                    UmajiID = pathSegments[4]
                                };
                                LoadApplication(new App(new AndroidInitializer(), diction));
                            }
                            break;
                        // AppLink 新冠疫苗註冊來源
                        case "covidreg":
                            if (pathSegments.Count >= 1)
                            {
                                var diction = new CovidRegData()
                                {
                                    Id = pathSegments[0]
                                };
                                LoadApplication(new App(new AndroidInitializer(), diction));
                            }
                            break;

                        // A host not listed above starts the app the same way as an intent with no
                        // link.
                        default:
                            LoadApplication(new App(new AndroidInitializer(), CheckRedirectPath));
                            break;
                    }
                    // A known host whose link is too short, or an umaji link that is neither order
                    // nor refund, loaded nothing above: it starts the app as an unknown host does.
                    if (Xamarin.Forms.Application.Current == null)
                        LoadApplication(new App(new AndroidInitializer(), CheckRedirectPath));
                }
                else
                {
                    LoadApplication(new App(new AndroidInitializer(), CheckRedirectPath));
                }

            }
            else
            {
                LoadApplication(new App(new AndroidInitializer(), CheckRedirectPath));
                
            }
            // The notification permission is requested under request code 100 whenever it is not
            // yet granted. The answer arrives in OnRequestPermissionsResult.
            if (CheckSelfPermission(Android.Manifest.Permission.PostNotifications) != Android.Content.PM.Permission.Granted)
            {
                String[] permissions = { Android.Manifest.Permission.PostNotifications };
                ActivityCompat.RequestPermissions(this, permissions, 100);
            }
        }

        
        // Request code 1 marks the return from Google sign-in. Its result is read from the
        // returned intent and handed to the GoogleManager singleton. Any other code only reaches
        // the base class.
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent? data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == 1)
            {
                GoogleSignInResult result = Auth.GoogleSignInApi.GetSignInResultFromIntent(data);
                GoogleManager.Instance.OnAuthCompleted(result);
            }
        }

        // Every permission answer goes to both scanning and permission plugins and then to the
        // base class. This includes the notification request made in OnCreate, so whichever
        // component asked gets its callback.
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            //zxing
            global::Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            global::ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        // Clears any loading overlay first. It then renders a Forms page holding the "bg_opening"
        // image into a native view and shows it in a full-window dialog, so while the activity is
        // paused its window is covered by that image.
        protected override void OnPause()
        {
            base.OnPause();
            mIsInForegroundMode = false;
            DependencyService.Get<global::Toolbox.Interface.ILodingPageService>().ClearLoading();
            var page = new ContentPage
            {
                Content = new Image
                {
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Source = "bg_opening"
                }
            };
            // The page needs a parent and a layout at MainPage's width and height before its
            // renderer is created, so the image gets that size. This step relies on
            // Application.Current.MainPage being set.
            page.Parent = Xamarin.Forms.Application.Current.MainPage;
            // Layout the visual element
            page.Layout(new Rectangle(0, 0, Xamarin.Forms.Application.Current.MainPage.Width, Xamarin.Forms.Application.Current.MainPage.Height));
            var renderer = page.GetOrCreateRenderer().View;
            // The dialog belongs to the activity tracked by CrossCurrentActivity, which was
            // initialised with this activity in OnCreate.
            _backgroundBlockDialog = new Dialog(CrossCurrentActivity.Current.Activity);

            _backgroundBlockDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            // Not cancelable, so the back key cannot dismiss the cover. Only OnResume removes it.
            _backgroundBlockDialog.SetCancelable(false);
            _backgroundBlockDialog.SetContentView(renderer);

            var w = _backgroundBlockDialog.Window;
            // Filling the window without dimming and with a transparent background leaves only the
            // rendered image visible.
            w.SetLayout(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.MatchParent);
            w.ClearFlags(WindowManagerFlags.DimBehind);
            w.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));

            _backgroundBlockDialog.Show();
        }

        // The null check covers a resume with no earlier OnPause, such as the first one after
        // OnCreate. Setting the field back to null lets the next OnPause build a fresh dialog.
        protected override void OnResume()
        {
            base.OnResume();
            mIsInForegroundMode = true;
            if (_backgroundBlockDialog != null)
            {
                _backgroundBlockDialog.Hide();
                _backgroundBlockDialog.Dismiss();
                _backgroundBlockDialog.Dispose();
                _backgroundBlockDialog = null;
            }
        }

        // Reads the static flag, so every instance returns the same value.
        public bool IsInForeground()
        {
            return mIsInForegroundMode;
        }

        // Only acts when MainPage is a NavigationPage, and otherwise the back press does nothing.
        // At the root page with no popup open, it starts the home screen as a new task, so the
        // activity goes to the background instead of finishing.
        public override void OnBackPressed()
        {
            if (PrismApplicationBase.Current.MainPage is NavigationPage navigationPage)
            {
                if (navigationPage.Navigation.NavigationStack.Count <= 1 && PopupNavigation.Instance.PopupStack.Any() == false)
                {
                    var startMain = new Intent(Intent.ActionMain);
                    startMain.AddCategory(Intent.CategoryHome);
                    startMain.SetFlags(ActivityFlags.NewTask);
                    StartActivity(startMain);
                }
                else
                {
                    // With a popup showing only the top popup is closed, else the page stack goes
                    // back. Popup.SendBackPressed would close the popup or go back itself as well.
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        // Not awaited, so the method returns before the popup has finished
                        // closing.
                        PopupNavigation.Instance.PopAsync();
                    }
                    else
                    {
                        base.OnBackPressed();
                    }
                }
            }
        }

        // Handles links and notifications for the activity that is already running. Link payloads
        // match those built in OnCreate but are sent as an "Applink" message instead of restarting
        // the app. Any exception, such as a failed time parse or bad JSON, is caught and ignored,
        // so such an intent leaves the running app unchanged.
        protected override void OnNewIntent(Intent intent)
        {
            try
            {
                if (intent?.Data != null)
                {
                    var datUri = intent?.Data;
                    if (datUri != null)
                    {
                        var pathSegments = datUri.PathSegments.ToList();
                        var query = datUri.Query;
                        var host = datUri.EncodedAuthority;
                        switch (host)
                        {
                            // AppLink Line Pay QRCode掃描結果
                            case "lnp":
                                if (pathSegments.Count >= 4)
                                {
                                    var diction = new LinePayLinkData()
                                    {
                                        Type = pathSegments[0],
                                        OrderId = pathSegments[1],
                                        Amount = pathSegments[2],
                                        TransactionId = pathSegments[3]
                                    };
                                    // MessagingCenter matches subscribers by sender type and
                                    // argument type. Casting the sender to object and the payload
                                    // to BaseBindableClass means one subscription with those two
                                    // types receives every link kind.
                                    Xamarin.Forms.MessagingCenter.Send(this as object, "Applink", (BaseBindableClass)diction);
                                }
                                else if (pathSegments.Count == 3)
                                {
                                    var diction = new LinePayLinkData()
                                    {
                                        Type = pathSegments[0],
                                        OrderId = pathSegments[1],
                                        Amount = pathSegments[2],
                                        TransactionId = query ?? ""
                                    };
                                    Xamarin.Forms.MessagingCenter.Send(this as object, "Applink", (BaseBindableClass)diction);
                                }
                                break;
                            // AppLink JKOS RetryUrl 掃描結果
                            case "jko":
                                if (pathSegments.Count >= 2)
                                {
                                    var diction = new JKosLinkData()
                                    {
                                        Type = pathSegments[0],
                                        SaleRecNo = pathSegments[1]
                                    };
                                    Xamarin.Forms.MessagingCenter.Send(this as object, "Applink", (BaseBindableClass)diction);
                                }
                                break;
                            // AppLink 分享票券
                            case "ticket":
                                if (pathSegments.Count >= 1)
                                {
                                    var diction = new ShareTicketData()
                                    {
                                        TicketNo = pathSegments[0]
                                    };
                                    Xamarin.Forms.MessagingCenter.Send(this as object, "Applink", (BaseBindableClass)diction);
                                }
                                break;
                            // AppLink Umaji
                            case "umaji":
                                if (pathSegments.Count >= 6 && pathSegments[0] == "order")
                                {
                                    var diction = new ITB_O_0303_ViewData()
                                    {
                                        begStnName = pathSegments[1].URLDecode(),
                                        endStnName = pathSegments[2].URLDecode(),
                                        compIds = new List<string>() { pathSegments[3] },
                                        timeDT = pathSegments[4].URLDecode().GetDateTime(@"yyyy-MM-dd HH:mm"),
                                        UmajiID = pathSegments[5]
                                    };
                                    Xamarin.Forms.MessagingCenter.Send(this as object, "Applink", (BaseBindableClass)diction);
                                }
                                else if (pathSegments.Count >= 5 && pathSegments[0] == "refund")
                                {
                                    var diction = new UmajiRefundData()
                                    {
                                        compId = pathSegments[1],
                                        saleRecNo = pathSegments[2],
                                        tktNo = pathSegments[3],
                                        UmajiID = pathSegments[4]
                                    };
                                    Xamarin.Forms.MessagingCenter.Send(this as object, "Applink", (BaseBindableClass)diction);
                                }
                                break;
                            // AppLink 新冠疫苗註冊來源
                            case "covidreg":
                                if (pathSegments.Count >= 1)
                                {
                                    var diction = new CovidRegData()
                                    {
                                        Id = pathSegments[0]
                                    };
                                    Xamarin.Forms.MessagingCenter.Send(this as object, "Applink", (BaseBindableClass)diction);
                                }
                                break;
                        }
                        // Returns whenever the intent carries a link, even an unknown or too short
                        // one that sent nothing, so push_data is never read from a link intent.
                        return;
                    }
                }
                // Reached only for intents without a link. The extra must hold JSON for an
                // FCMCloudMessage, which is sent as an "AndroidNotifyAction" message.
                if (intent.HasExtra("push_data"))
                {
                    var data = intent.Extras.GetString("push_data");
                    var msg = JsonConvert.DeserializeObject<FCMCloudMessage>(data);
                    MessagingCenter.Send(this as object, "AndroidNotifyAction", msg);
                }
            }
            catch (Exception)
            {

            }
        }
    }

    /// <summary>
    /// Passed to every App constructor in OnCreate. It registers nothing, so any Android-specific
    /// services must come from elsewhere.
    /// </summary>
    public class AndroidInitializer : Prism.IPlatformInitializer
    {
        public void RegisterTypes(Prism.Ioc.IContainerRegistry containerRegistry)
        {

        }
    }
}
