using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_5_3_1 : ContentView
    {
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
    }
}
