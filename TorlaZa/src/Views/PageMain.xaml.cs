using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    /// <summary>
    /// 啟動頁: the opening artwork while PageMain_ViewModel checks the version, restores the
    /// member and routes on.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageMain : PageBase
    {
        public PageMain()
        {
            InitializeComponent();
        }
    }
}
