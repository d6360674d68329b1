using System;
using Toolbox.Interface;
using TorlaZa.Droid.PushNotification;
using TorlaZa.Droid.Toolbox.Implement;
using Xamarin.Forms;

[assembly: Dependency(typeof(PushNotificationService))]

namespace TorlaZa.Droid.Toolbox.Implement
{
    /// <summary>
    /// 推播Token
    /// </summary>
    public class PushNotificationService : IPushNotificationService
    {
        /// <summary>
        /// 取得本機的FCM Token，尚未取得時為空字串
        /// </summary>
        public string GetPushNotificationToken()
        {
            try
            {
                return FirebaseMessagingServiceTest.Token;
            }
            catch (Exception ex)
            {
                // The caller skips a token that contains "Exception".
                return ex.ToString();
            }
        }
    }
}
