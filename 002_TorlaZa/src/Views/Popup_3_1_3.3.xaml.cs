using Rg.Plugins.Popup.Pages;
using System.CodeDom.Compiler;
using Toolbox.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    public partial class Popup_3_1_3 : PopupPage
    {
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private AutoNewLineStackLayout productList;

        void __InitComponentRuntime () { 
			Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof (Popup_3_1_3)); 
			productList = this.FindByName<AutoNewLineStackLayout> ("productList"); 
		}

        private sealed partial class ParentScope
        {
            internal object[] parentValues;
            internal Popup_3_1_3 root;

            public ParentScope()
            {
            }
        }
    }
}
