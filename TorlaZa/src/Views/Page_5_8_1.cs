using System;
#if false // namespaces this app does not have
using TorlaZa.Models.SD;
#endif
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PanCardView;
using System.Net.Http;
using Newtonsoft.Json;
using ZXing;
using Acr.UserDialogs;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_5_8_1 : PageBase
    {
        public Page_5_8_1()
        {
            // Layout load failures are swallowed here, so the page is still created, possibly
            // partly built.
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
     
            }
        }
    }
}
