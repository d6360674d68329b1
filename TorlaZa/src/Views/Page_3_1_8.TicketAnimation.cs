using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Threading.Tasks;

namespace TorlaZa.Views
{
#if false // set once, in Page_3_1_8.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_3_1_8 : PageBase
    {
#if false // the constructor is Page_3_1_8.xaml.cs's; this one's cast of the view model to object[] throws
        public Page_3_1_8()
        {
            InitializeComponent();

            root.BindingContextChanged += (sender, e) =>
            {
                var parentValues = (object[])root.BindingContext;
            };
        }
#endif

        private async void triggeredBtn_Triggered(object sender, EventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Task.Delay(500);
                    // Translating to zero returns the ticket to its layout position; with the
                    // delay and fade, the sequence takes about 1.5 seconds.
                    await ticket.TranslateTo(0, 0, 500, Easing.CubicInOut);
                    // Awaited after the slide, so the mask fades only once the ticket is in place.
                    await imgMask.FadeTo(0, 500);
                });
            }
            catch (Exception) { }
        }
    }
}
