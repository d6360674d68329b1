/*
 * A popup page that loads its compiled XAML layout on construction and, on a close click,
 * dismisses the topmost popup through the application's main navigation page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Popup_5_3_1 : PopupPage
    {
        public Popup_5_3_1()
        {
            try
            {
                InitializeComponent();
            }
            catch(Exception ex)
            {
                
            }
           
        }

        private async void CloseClick(object sender, EventArgs e)
        {
            var app = Application.Current.MainPage as NavigationPage;

            // When the main page is not a NavigationPage, the cast yields null and nothing is
            // popped.
            if (app != null)
            {
                
                await app.Navigation.PopPopupAsync();

            }
        }
    }
}
