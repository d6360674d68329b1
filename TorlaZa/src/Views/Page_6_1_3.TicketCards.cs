using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Page_6_1_3 : PageBase
	{
		public Page_6_1_3()
		{
			InitializeComponent();
            // Set the template after InitializeComponent, because cfaView is only created there.
            cfaView.ItemTemplate = CreateCardTemplate();
            indicator.ItemTemplate = CreateIndicatorTemplate();

#if false // written for another app's server page: this app has no MyAppServer_Page or App.ServerId
            new MyAppServer_Page(App.ServerId, this, async () =>
            {

            });
#endif

            LoadEvents();

            // Phones get a smaller title font than other devices.
            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
            {
                title.FontSize = 17;
                title.LineBreakMode = LineBreakMode.NoWrap;
                title.LineHeight = 0;
            }
            else
            {
                title.FontSize = 25;
                title.LineBreakMode = LineBreakMode.NoWrap;
                title.LineHeight = 1.2;
            }

        }

        public void LoadEvents()
        {
#if false // the page's XAML has no prevBtn: its NavigationBar's back runs BackCommand, which also restores the screen brightness
            prevBtn.OnTapped = () => Navigation.PopAsync();
#endif
        }

        private DataTemplate CreateCardTemplate()
        {
            return new DataTemplate(() =>
            {
                // Each card gets a reference to the carousel through ParentControl.
                var view = new View_6_1_3
                {
                    ParentControl = cfaView
                };

                // The ticket view is wrapped in a ScrollView so that a tall ticket scrolls inside
                // its own card.
                return new ScrollView
                {
                    Content = view
                };
            });
        }
    }
}
