/*
 * Loads this view's XAML at runtime, then binds the root field to the element named root in the
 * loaded tree.
 */
namespace TorlaZa.Views
{
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\Member\\View_5_3_2.xaml")]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class View_5_3_2 : global::Xamarin.Forms.ContentView
    {
        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(View_5_3_2));
            // This lookup must follow LoadFromXaml, since names exist only once the XAML is
            // loaded.
            root = (global::Xamarin.Forms.ContentView)this.FindByName("root");
        }
    }
}
