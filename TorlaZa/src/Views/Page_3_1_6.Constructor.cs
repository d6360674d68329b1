#if false // namespaces this app does not have
using TorlaZa.ViewModels.Offer;
using TorlaZa.ViewModels.Tickets;
#endif
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in Page_3_1_6.xaml.cs
  [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
  public partial class Page_3_1_6 : PageBase
  {
#if false // the constructor is Page_3_1_6.xaml.cs's
    /// <summary>
    /// Builds the cart page; all data comes through bindings on BindingContext.
    /// </summary>
    public Page_3_1_6()
    {
      // Loads the compiled XAML; bindings resolve once BindingContext is set.
      InitializeComponent();
    }
#endif
  }
}
