/*
 * Builds the page from its XAML at runtime, then binds three named controls to fields by name
 * lookup.
 */
namespace TorlaZa.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class Page_2_2_1 : PageBase
    {
        private void __InitComponentRuntime()
        {
            // Must precede the lookups, which find nothing before the XAML tree exists.
            this.LoadFromXaml(typeof(Page_2_2_1));
            this.pikDate = this.FindByName<DatePicker>("pikDate");
            this.pikTime = this.FindByName<TimePicker>("pikTime");
            this.viewOriginalTicket = this.FindByName<TorlaZa.Views.View_2_2_OriginalTicket>("viewOriginalTicket");
        }
    }
}
