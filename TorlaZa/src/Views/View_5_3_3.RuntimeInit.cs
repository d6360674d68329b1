/*
 * Loads this ContentView's XAML at runtime and then looks up the element named "root" to fill the
 * matching field.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Prism;
using Prism.Navigation;
using Prism.Logging;
using Prism.Mvvm;
using Prism.Services;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Behaviors;
using Prism.AppModel;

namespace TorlaZa.Views
{
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\Member\\View_5_3_3.xaml")]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class View_5_3_3 : global::Xamarin.Forms.ContentView
    {
        /// <summary>
        /// Stays null until __InitComponentRuntime has run.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.ContentView root;

        private void __InitComponentRuntime()
        {
            // Builds the visual tree from the XAML tied to this type, filling this view's content
            // and name scope.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::TorlaZa.Views.View_5_3_3));
            // This lookup must come after loading, because the name only exists in the scope once
            // the tree is built.
            root = NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentView>(this, "root");
        }
    }
}
