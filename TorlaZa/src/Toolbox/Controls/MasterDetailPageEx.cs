using Xamarin.Forms;

namespace Toolbox.Controls {
    /// <summary>
    /// MasterDetailPage whose master can be given as a template, also on other pages.
    /// </summary>
    public class MasterDetailPageEx : MasterDetailPage {
        public static readonly BindableProperty MasterPageProperty =
            BindableProperty.CreateAttached("MasterPage", typeof(DataTemplate), typeof(MasterDetailPageEx), null);

        public static DataTemplate GetMasterPage(BindableObject view) {
            return (DataTemplate)view.GetValue(MasterPageProperty);
        }

        public static void SetMasterPage(BindableObject view, DataTemplate value) {
            view.SetValue(MasterPageProperty, value);
        }
    }
}
