using Xamarin.Forms;

namespace TorlaZa.Views
{
    
    
    public partial class View_5_5_1 : Xamarin.Forms.ContentView
    {
        private void __InitComponentRuntime()
        {
            // Names are registered while the XAML loads, so this must run before any FindByName; a
            // name missing from the XAML leaves its field null.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(View_5_5_1));
            scrBase = this.FindByName<Xamarin.Forms.ScrollView>("scrBase");
            stkBase = this.FindByName<Xamarin.Forms.StackLayout>("stkBase");
            addressEntry = this.FindByName<Toolbox.Controls.ExtEntry>("addressEntry");
            btnAddress = this.FindByName<Xamarin.Forms.Button>("btnAddress");
            lblInputPadding = this.FindByName<Xamarin.Forms.Label>("lblInputPadding");
        }
    }
}
