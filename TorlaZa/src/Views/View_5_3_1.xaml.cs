using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in View_5_3_1.Layout.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class View_5_3_1 : ContentView
    {
#if false // the constructor is View_5_3_1.Layout.cs's
        public View_5_3_1()
        {
            // Layout load failures are swallowed, so construction never throws; the view may be
            // left empty.
            try{
            InitializeComponent();
                }
            catch(System.Exception ex){

            }
        }
#endif
    }
}
