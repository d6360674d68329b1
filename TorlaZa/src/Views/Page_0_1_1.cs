using Prism.Mvvm;
using Prism.Services;
using System;
#if false // namespaces this app does not have
using Toolbox.CustomUtility;
#endif
using Utility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_0_1_1 : PageBase
    {
        public Page_0_1_1()
        {
            try
            {
                InitializeComponent();
                // The XAML makes btnFblogin input-transparent, so taps reach FacebookLoginButton
                // beneath it; only iOS routes them to FacebookCommand.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    this.btnFblogin.InputTransparent = false;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
