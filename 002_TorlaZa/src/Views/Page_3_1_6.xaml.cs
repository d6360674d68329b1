using Prism.Navigation;
using System;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_3_1_6 : PageBase
    {
        public Page_3_1_6()
        {
            try
            {
                // Builds the layout from compiled XAML; named elements are null until this runs.
                this.InitializeComponent();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
