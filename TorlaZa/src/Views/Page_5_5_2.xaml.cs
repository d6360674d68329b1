/*
 * Defines a PageBase page whose XAML markup is compiled at build time and loaded by its
 * constructor.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_5_5_2 : PageBase
    {
        public Page_5_5_2()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception)
            {
                
            }
        }
    }
}
