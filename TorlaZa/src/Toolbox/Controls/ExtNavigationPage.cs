using Xamarin.Forms;

namespace Toolbox.Controls {
    /// <summary>
    /// NavigationPage registered for navigation under its own name.
    /// </summary>
    public class ExtNavigationPage : NavigationPage {
        public ExtNavigationPage() {
        }

        public ExtNavigationPage(Page root) : base(root) {
        }
    }
}
