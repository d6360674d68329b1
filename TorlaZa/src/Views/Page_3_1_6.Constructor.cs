using TorlaZa.ViewModels.Offer;
using TorlaZa.ViewModels.Tickets;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class Page_3_1_6 : PageBase
  {
    /// <summary>
    /// Builds the cart page; all data comes through bindings on BindingContext.
    /// </summary>
    public Page_3_1_6()
    {
      // Loads the compiled XAML; bindings resolve once BindingContext is set.
      InitializeComponent();
    }
  }
}
