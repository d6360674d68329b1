using System;
using Prism;
using Prism.Ioc;
using TorlaZa.ViewModels;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Toolbox.Interface;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_5_7_1 : PageBase
    {
        private int tapCount;
        private string keypare = "";

        public Page_5_7_1()
        {
            InitializeComponent();
            // Taps from an earlier visit never count toward the sharing threshold.
            this.Appearing += (s, e)=> { tapCount = 0; };
            
        }


        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            View view = sender as View;
            if (view != null)
            {
                Page_5_7_1_ViewModel vm = this.BindingContext as Page_5_7_1_ViewModel;
                if (vm != null)
                {
                    // The tapped cell's BindingContext is its menu item.
                    if (vm.TapCommand.CanExecute(view.BindingContext))
                    {
                        vm.TapCommand.Execute(view.BindingContext);
                    }
                }
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The first five clicks only count up; in debug builds the sixth shares, and later
                // clicks share again until the count resets.
                if (tapCount < 5)
                {
                    tapCount++;
                    return;
                }

                DependencyService.Get<ILodingPageService>().ClearLoading();
#if DEBUG
                await Share.RequestAsync(new ShareTextRequest()
                {
                    Text = DependencyService.Get<IPushNotificationService>().GetPushNotificationToken() + System.Environment.NewLine + System.Environment.NewLine + System.Environment.NewLine + PRISALIN.Support.DataCentre.Instance.LoginInfo.MemberToken,
                    Title = "FCMToken"
                });
#endif
                // Reached only if sharing doesn't throw; otherwise the count stays at five and the
                // next click retries.
                tapCount = 0;
            }
            catch(Exception er)
            {

            }
            
        }
    }
}
