using Rg.Plugins.Popup.Extensions;
using System;

using Xamarin.Auth;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#if false // namespaces this app does not have
using XmlDataUtil;
#endif

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
#if false // set once, in the View_5_3_3.xaml.g.cs that XamlG generates from View_5_3_3.xaml
    [XamlFilePath("Views\\Member\\View_5_3_3.xaml")]
#endif
    public partial class View_5_3_3 : ContentView
    {
        public View_5_3_3()
        {
            // Any layout build failure is swallowed, leaving the view empty rather than crashing.
            try { InitializeComponent(); } catch (Exception e) { }
            // The coin records are drawn by LoadDataTemplate (View_5_3_3.TransactionRow.cs).
            if (pointList != null)
                pointList.ItemTemplate = LoadDataTemplate();
        }
    }
}
