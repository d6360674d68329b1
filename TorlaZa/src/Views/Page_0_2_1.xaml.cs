using Behaviors;
using System;
using TorlaZa.ViewModels;
#if false // namespaces this app does not have
using TorlaZa.ViewModels.LoginVM;
#endif
using Toolbox.Controls;
#if false // namespaces this app does not have
using Toolbox.Enums;
#endif
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_0_2_1 : PageBase
    {		
        /// <summary>
        /// All XAML bindings resolve against BindingContext, and this constructor does not assign
        /// one.
        /// </summary>
        public Page_0_2_1()
        {

            try
            {
                InitializeComponent();

            }
            catch (Exception e)
            {
            }
        }
    }
}
