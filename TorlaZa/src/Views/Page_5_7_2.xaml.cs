/*
 * Forwards taps from item views to the page view model's TapCommand, passing the tapped view's
 * bound TabObject once CanExecute allows it.
 */
using System;
using TorlaZa.Models;
using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_5_7_2 : PageBase
    {
        public Page_5_7_2()
        {
            InitializeComponent();
        }

        private void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            var g = sender as View;
            // Taps from senders that are not a View are ignored.
            if (g is null)
                return;

            var obj = g.BindingContext as TabObject;
            if (obj is null)
                return;

            var vm = BindingContext as Page_5_7_2_ViewModel;
            // A missing view model or command gives null, which is not true, so nothing runs.
            if (vm?.TapCommand?.CanExecute(obj) == true)
            {
                vm?.TapCommand?.Execute(obj);
            }
        }
    }
}
