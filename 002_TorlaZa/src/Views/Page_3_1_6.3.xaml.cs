using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TorlaZa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Page_3_1_6 : PageBase
	{
	}
}
