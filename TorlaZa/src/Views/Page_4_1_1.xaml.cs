using System;
using FFImageLoading.Forms;
#if false // namespaces this app does not have
using TorlaZa.LocalComponents.BottomTabbedRenderer;
#endif
using TorlaZa.ViewModels;
#if false // namespaces this app does not have
using TorlaZa.Views.TransportInfo;
#endif
using Toolbox.Controls;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_4_1_1 : PageBase
    {
        public Page_4_1_1()
        {
            InitializeComponent();
        }
            
        /// <summary>
        /// Each tab carries its index as a string in BindingContext; other senders or contexts are
        /// ignored.
        /// </summary>
        private void Tab_Clicked(object sender, EventArgs e)
        {
            if (sender is View v)
            {
                if (v.BindingContext is string type)
                {
                    if(this.BindingContext is Page_4_1_1_ViewModel vm)
                    {
                        // The XAML shows View_4_1_1 at position 0 and View_4_3_1 at 2.
                        vm.TabPosition = type.GetInt();
                    }
                }
            }
        }

    }
}
