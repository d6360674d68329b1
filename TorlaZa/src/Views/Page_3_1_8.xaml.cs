using System;
using Prism.Navigation;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using TorlaZa.ViewModels;
#if false // namespaces this app does not have
using TorlaZa.Views.Effect;
#endif
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_3_1_8 : PageBase
    {
        public Page_3_1_8()
        {
            try
            {
                InitializeComponent();
                // The bought items and the suggested products are built in code.
                viewHeadShop.Content = LoadItemTemplate().View;
                lstCart.ItemTemplate = new DataTemplate(LoadItemTemplate);
                lstProduct.ItemTemplate = new DataTemplate(LoadProductTabTemplate);
                // This fires on every appearance, not just the first, so the animation replays.
                Appearing += (s, e) =>
                {
                    Animate();
                };
            }
            catch (Exception ex)
            {
            }
        }

        async void Animate()
        {
            triggeredBtn_Triggered(this, EventArgs.Empty);
        }

        void ProductTabs_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                if (sender is View view)
                {
                    // Only taps on views bound to a ProductObject are handled; other senders are
                    // ignored.
                    if (view.BindingContext is ProductObject product)
                    {
                        if (BindingContext is Page_3_1_8_ViewModel vm)
                        {
                            // CanExecute is checked first, so a tap on an offer the view model
                            // disallows does nothing.
                            if (vm.ProductCommand.CanExecute(product))
                            {
                                vm.ProductCommand.Execute(product);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
