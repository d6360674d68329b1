using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in Page_5_1_1.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_5_1_1 : PageBase
    {
#if false // the constructor is Page_5_1_1.xaml.cs's
        /// <summary>
        /// 建構子
        /// </summary>
        public Page_5_1_1()
        {
            // Builds the XAML layout; named controls stay null until this runs.
            InitializeComponent();
        }
#endif
    }
}
