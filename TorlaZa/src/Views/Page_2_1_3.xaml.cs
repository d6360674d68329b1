/*
 * Page whose content comes from compiled XAML; construction finishes even if loading that markup
 * throws.
 */
using System;
using AiForms.Layouts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_2_1_3 : PageBase
    {
        public Page_2_1_3()
        {
            try
            {
                // Builds the controls declared in this page's XAML markup.
                InitializeComponent();
            }
            catch (Exception)
            {
            }
        }
    }
}
