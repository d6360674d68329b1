/*
 * Opens another app through a URI, or sends the user to the Google Play page for that app. If a
 * package id is given and the app is not installed, the store route is taken. Failures in every
 * public method are caught and ignored, so callers get no error.
 */
using System;
using Android.Content.PM;
using Android.Net;
using Android.Widget;
using Toolbox.Droid;
using Toolbox.Interface;

[assembly: Xamarin.Forms.Dependency(typeof(AppLinker))]

namespace Toolbox.Droid
{
    /// <summary>
    /// App link
    /// </summary>
    public class AppLinker : IAppLinker
    {
        /// <summary>
        /// 跳轉至其他App
        /// </summary>
        public void AppLinkByUrl(string linkSchema, string packageID, string linkMessage = "")
        {
            try
            {
                // An empty packageID skips the install check and opens the URI with whatever app
                // handles it.
                if (string.IsNullOrEmpty(packageID) || CheckAppIsInstalled(packageID) == true)
                {
                    if (!string.IsNullOrEmpty(linkMessage))
                    {
                        // The optional message is shown as a toast before the link is opened.
                        Toast.MakeText(Android.App.Application.Context, linkMessage, ToastLength.Long).Show();
                    }
                    var uri = Android.Net.Uri.Parse(linkSchema);
                    var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
                    if (!string.IsNullOrEmpty(packageID))
                    {
                        // Restricts the view intent to that package, so only the named app can
                        // handle the URI.
                        intent.SetPackage(packageID);
                    }
                    Xamarin.Forms.Forms.Context.StartActivity(intent);
                }
                else
                {
                    // Reached only for a non-empty package that is not installed.
                    GoToGooglePlayStoreDownload(packageID);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 取得更新
        /// </summary>
        /// <param name="packageID"></param>
        public void GetStoreNewVersion(string packageID)
        {
            try
            {
                // Also used to open the store page for an installed app.
                GoToGooglePlayStoreDownload(packageID);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 跳轉下載程式
        /// </summary>
        private async void GoToGooglePlayStoreDownload(string packageID)
        {
            try
            {
                // An empty package id does nothing: no toast and no store launch.
                if (!string.IsNullOrEmpty(packageID))
                {
                    Toast.MakeText(Android.App.Application.Context, "啟動GooglePlay下載", ToastLength.Long).Show();
                    // Waits two seconds after the toast before the store opens.
                    await System.Threading.Tasks.Task.Delay(2000);
                    // The package id is appended to the market details URI, which the Play Store
                    // app handles.
                    var uri = Android.Net.Uri.Parse("market://details?id=" + packageID);
                    var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
                    Xamarin.Forms.Forms.Context.StartActivity(intent);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 確認App是否有安裝
        /// </summary>
        private bool CheckAppIsInstalled(string packageName)
        {
            try
            {
                // GetPackageInfo throws NameNotFoundException when the package is not installed,
                // so that case returns false. Any other error is also treated as not installed.
                var PM = Android.App.Application.Context.ApplicationContext.PackageManager.GetPackageInfo(packageName, 0);
                return PM != null;
            }
            catch (Android.Content.PM.PackageManager.NameNotFoundException)
            {
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
