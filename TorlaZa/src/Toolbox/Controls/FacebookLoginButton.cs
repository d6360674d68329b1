using Xamarin.Forms;

namespace Toolbox.Controls {
    /// <summary>
    /// Place of the platform Facebook login button; the login itself runs from btnFblogin.
    /// </summary>
    public class FacebookLoginButton : View {
    }
}
