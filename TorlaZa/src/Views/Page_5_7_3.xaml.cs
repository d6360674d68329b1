#region

using TorlaZa.Models;
using TorlaZa.Services;
#if false // namespaces this app does not have
using TorlaZa.ViewModels._5_Member._5_7._5_7_3;
#endif
using PRISALIN.Support;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_5_7_3 : PageBase
    {
        private int tapCount = 0;
        public Page_5_7_3()
        {
            InitializeComponent();
        }

        private void Expand_Clicked(object sender, EventArgs e)
        {
            try
            {
                View view = sender as View;

                if (view != null)
                {
                    ITB_O_0407R_Data data = view.BindingContext as ITB_O_0407R_Data;

                    if (data != null)
                    {
                        // Both arrow buttons of a row call this handler. Flipping IsExpand swaps
                        // which arrow shows and shows or hides the answer.
                        data.IsExpand = !data.IsExpand;
                    }
                }
            }
            catch (Exception) { }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The first five taps are only counted. In debug builds the sixth tap opens the share sheet.
                if (tapCount < 5)
                {
                    tapCount++;

                    return;
                }

                DependencyService.Get<Toolbox.Interface.ILodingPageService>().ClearLoading();

#if DEBUG
                ShareTextRequest request = new ShareTextRequest();

                request.Text = DependencyService.Get<Toolbox.Interface.IPushNotificationService>().GetPushNotificationToken() + Environment.NewLine + Environment.NewLine + Environment.NewLine + DataCentre.Instance.LoginInfo.MemberToken;
                request.Title = "FCMToken";

                await Share.RequestAsync(request);
#endif

                // The count resets only after the share returns. If anything above throws, the
                // count stays at 5, so the next tap shares straight away.
                tapCount = 0;
            }
            catch (Exception)
            { }
        }
    }
}
