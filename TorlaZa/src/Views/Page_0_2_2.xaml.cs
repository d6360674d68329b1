/*
 * Code-behind of a PageBase page that only loads its compiled XAML.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_0_2_2 : PageBase
    {
        public Page_0_2_2()
        {
            InitializeComponent();
        }
    }
}
