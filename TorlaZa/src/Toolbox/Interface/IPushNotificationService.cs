/*
 * Contract for getting the device's push notification token as a string.
 */
namespace Toolbox.Interface {

    public interface IPushNotificationService {
        string GetPushNotificationToken();
    }
}
