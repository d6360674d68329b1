using TorlaZa.Droid.PushNotification;
using TorlaZa.Models;
#if false // namespaces this app does not have
using Toolbox.Helper;
#endif
using Toolbox.Interface;
using Plugin.CurrentActivity;

using Android.Content;
using Android.Content.PM;
using Xamarin.Forms;
using System;
using Android.Provider;
using Toolbox.Droid;
using Java.IO;
using System.Globalization;

[assembly: Dependency(typeof(Toolbox.Droid.Device))]

namespace Toolbox.Droid
{
    /// <summary>
    /// Device註冊
    /// </summary>
    public class Device : IDevice
    {
        public event EventHandler<FCMCloudMessage> Notification;
        public Device()
        {
            // Relays messages posted on "FireBaseNotification" by FirebaseMessagingServiceTest to
            // Notification handlers; each Device instance keeps its own subscription.
            MessagingCenter.Subscribe<FirebaseMessagingServiceTest, FCMCloudMessage>(this, "FireBaseNotification", (sender, data) =>
            {
                if (Notification != null)
                {
                    Notification(this, data);
                }
            });
        }

        /// <summary>
        /// 裝置唯一值
        /// </summary>
        public string Identifier
        {
            get => Settings.Secure.GetString(Forms.Context.ContentResolver, Settings.Secure.AndroidId);
        }

        /// <summary>
        /// 版本號
        /// </summary>
        public string VersionCode
        {
            // The integer build number as text, e.g. 42 gives "42".
            get => Forms.Context.PackageManager.GetPackageInfo(Forms.Context.PackageName, 0).VersionCode.ToString();
        }

        /// <summary>
        /// 版本號
        /// </summary>
        public string VersionName
        {
            get => Forms.Context.PackageManager.GetPackageInfo(Forms.Context.PackageName, 0).VersionName;
        }

        /// <summary>
        /// 版本號
        /// </summary>
        public string Version
        {
            get => VersionName;
        }

        /// <summary>
        /// 裝置機型
        /// </summary>
        public string Model
        {
            get => Android.OS.Build.Model;
        }

        /// <summary>
        /// PackageName
        /// </summary>
        public string PackageName
        {
            get => Forms.Context.PackageManager.GetPackageInfo(Forms.Context.PackageName, 0).PackageName;
        }

        /// <summary>
        /// App名稱
        /// </summary>
        public string AppName
        {
            get => GetAppName(Forms.Context);
        }

        /// <summary>
        /// 檢查機器是否是rooted
        /// </summary>
        public bool IsRoot => CheckRooted();

        /// <summary>
        /// 系統版本
        /// </summary>
        public string OSVersion => Android.OS.Build.VERSION.Release;

        /// <summary>
        /// 系統語言代號
        /// </summary>
        public string Language => CultureInfo.CurrentCulture.TwoLetterISOLanguageName;

        /// <summary>
        /// 取得手機廠商
        /// </summary>
        public string Manufacturer => Android.OS.Build.Manufacturer;

        /// <summary>
        /// 取得IP位置
        /// </summary>
        public string IP
        {
            get
            {
                var Result = "0.0.0.0";

                var IP = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());
                if (IP != null && IP[0] != null)
                {
                    Result = IP[0].ToString();
                }

                return Result;
            }
        }

        /// <summary>
        /// Physical pixels divided by density gives device-independent units: 1080 px at density
        /// 2.75 is about 392.7.
        /// </summary>
        public double Width => Forms.Context.Resources.DisplayMetrics.WidthPixels / Forms.Context.Resources.DisplayMetrics.Density;

        /// <summary>
        /// The status bar is removed before scaling: (2340 - 66) / 2.75 is about 826.9.
        /// </summary>
        public double Height => (Forms.Context.Resources.DisplayMetrics.HeightPixels - GetStatusBarHeight()) / Forms.Context.Resources.DisplayMetrics.Density;

        /// <summary>
        /// 字體比
        /// </summary>
        public double FontScale
        {
            get
            {
                try
                {
                    // GetFloat throws when the setting is absent, so 1.0 (no scaling) is used
                    // then.
                    return Settings.System.GetFloat(Forms.Context.ContentResolver, Settings.System.FontScale);
                }
                catch { return 1D; }
            }
        }
        /// <summary>
        /// 訊息顯示
        /// </summary>
        public void ToastMessage(string message, bool IsShowShortTime = false)
        {
            var ToastLength = Android.Widget.ToastLength.Long;//Long = 3.5s、Short = 2s
            if (IsShowShortTime) // 改變預設長度
            {
                ToastLength = Android.Widget.ToastLength.Short;
            }

            // A toast needs a thread with a Looper, so it is posted to the main thread.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    Android.Widget.Toast.MakeText(Android.App.Application.Context, message, ToastLength).Show();
                }
                catch (Exception ex)
                {
                    // Fallback gives the current thread its own Looper; Loop() does not return
                    // while that looper runs.
                    Android.OS.Looper.Prepare();
                    Android.Widget.Toast.MakeText(Android.App.Application.Context, message, ToastLength).Show();
                    Android.OS.Looper.Loop();
                }
            });
        }

        /// <summary>
        /// Api結果訊息
        /// </summary>
        public void ToastMessage(ResponseBase result)
        {
            try
            {
                // A null result ends in the catch and nothing is shown.
                ToastMessage(result.message, false);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 以su取得目前使用者id，確認是否為root
        /// </summary>
        private bool CheckRooted()
        {
            bool isRooted = false;
            try
            {
                // Runs "su" and asks it for "id"; only a reply with uid=0 counts as rooted.
                // Without su, Exec throws and the result stays false.
                var proc = Java.Lang.Runtime.GetRuntime().Exec("su");
                var os = new DataOutputStream(proc.OutputStream);
                var osRes = new DataInputStream(proc.InputStream);
                if (null != os && null != osRes)
                {
                    // Getting the id of the current user to check if this is root
                    os.WriteBytes("id\n");
                    os.Flush();

                    // Blocks until su prints a line or closes its output.
                    String currUid = osRes.ReadLine();

                    isRooted = false;

                    if (currUid == null)
                    {
                        isRooted = false;
                        System.Console.WriteLine("Can't get root access or denied by user");
                    }
                    else if (currUid.Contains("uid=0"))
                    {
                        isRooted = true;
                        System.Console.WriteLine("Root access granted");
                    }
                    else
                    {
                        isRooted = false;
                        System.Console.WriteLine("Root access rejected: " + currUid);
                    }

                    // Closes the su session only when it answered.
                    if (currUid != null)
                    {
                        os.WriteBytes("exit\n");
                        os.Flush();
                    }
                }
            }
            catch (Java.Lang.Exception e)
            {
                isRooted = false;
                System.Console.WriteLine("Root access rejected [" + e.Class.Name + "] : " + e.Message);
            }
            return isRooted;
        }

        /// <summary>
        /// 開啟url
        /// </summary>
        public bool OpenUrl(string url)
        {
            try
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse(url);
                var intent = new Intent(Intent.ActionView, uri);
                // NewTask lets the view intent start even when Forms.Context is not an Activity.
                intent.AddFlags(ActivityFlags.NewTask);
                Forms.Context.StartActivity(intent);
                return true;
            }
            catch
            {
                // False when the URL cannot be parsed or no app can handle it.
                return false;
            }
        }

        /// <summary>
        /// 取得App名稱
        /// </summary>
        private string GetAppName(Android.Content.Context context)
        {
            var applicationInfo = context.ApplicationInfo;
            int labelRes = applicationInfo.LabelRes;
            // A label id of 0 means the manifest holds a literal label, which NonLocalizedLabel
            // carries.
            if (labelRes == 0)
            {
                return applicationInfo.NonLocalizedLabel.ToString();
            }
            else
            {
                return context.GetString(labelRes);
            }
        }

        /// <summary>
        /// 取得主標題高度
        /// </summary>
        private int GetStatusBarHeight()
        {
            var context = Forms.Context;
            int statusBarHeight = 0;
            // GetIdentifier returns 0 when the platform dimen is absent, leaving the height at 0.
            int statusBarHeightResourceId = context.Resources.GetIdentifier("status_bar_height", "dimen", "android");
            if (statusBarHeightResourceId > 0)
            {
                statusBarHeight = context.Resources.GetDimensionPixelSize(statusBarHeightResourceId);
                var heightRealPixels = context.Resources.DisplayMetrics.HeightPixels;
            }

            return statusBarHeight;
        }

        #region 桌面功能


        /// <summary>
        /// 按尺寸縮小圖像
        /// </summary>
        public Byte[] ResizeImage(Byte[] imageData, Single width, Single height)
        {
            // 加载原来的媒体箱对象
            var originalImage = Android.Graphics.BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
            // 目标媒体箱对象
            var resizedImage = Android.Graphics.Bitmap.CreateScaledBitmap(originalImage, (Int32)width, (Int32)height, false);

            // Always JPEG at quality 100; width and height are applied as given, truncated to
            // whole pixels, so the aspect ratio is not kept.
            using (var ms = new System.IO.MemoryStream())
            {
                resizedImage.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, ms);
                return ms.ToArray();
            }
        }
        /// <summary>
        /// 設定螢幕亮度
        /// </summary>
        /// <param name="value">0 ~ 1</param>
        public void SetScreenBrightness(float value)
        {
            // Copying the current attributes changes only brightness, and only for this window,
            // not the system setting. A negative value falls back to the user's preference.
            Android.Views.WindowManagerLayoutParams attributes = new Android.Views.WindowManagerLayoutParams();
            var window = ((Android.App.Activity)Forms.Context).Window;
            attributes.CopyFrom(window.Attributes);

            attributes.ScreenBrightness = value;

            window.Attributes = attributes;
        }

        /// <summary>
        /// 取得螢幕亮度
        /// </summary>
        /// <returns>0 ~ 1</returns>
        public float GetScreenBrightness()
        {
            var activity = (Android.App.Activity)Forms.Context;
            Android.Views.WindowManagerLayoutParams layoutParams = new Android.Views.WindowManagerLayoutParams();
            var window = activity.Window;
            layoutParams.CopyFrom(window.Attributes);

            // 如果可以感应出當前螢幕的高度亮度，則返回
            if (layoutParams.ScreenBrightness >= 0)
                return layoutParams.ScreenBrightness;


            // 否則，从系统设置中读出屏幕当前的亮度
            String systemBright = Settings.System.GetString(activity.ContentResolver, Settings.System.ScreenBrightness);
            float result = 0f;
            if (!String.IsNullOrEmpty(systemBright) && float.TryParse(systemBright, out result))
            {
                // The system setting is stored as 0 to 255, so 128 gives about 0.502.
                return result / 255;
            }

            // 0 when the system setting cannot be read.
            return result;
        }
        #endregion

        /// <summary>
        /// 退出程式
        /// </summary>
        public void Exit()
        {
            // Ends the process directly; activity lifecycle callbacks do not run.
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }
    }
}
