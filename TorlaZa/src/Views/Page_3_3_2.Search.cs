using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in Page_3_3_2.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_3_3_2 : PageBase
    {
        #region === Search ===
        bool _isSearch { get; set; }

        #endregion

#if false // the constructor is Page_3_3_2.xaml.cs's
        public Page_3_3_2()
        {
            // Named XAML elements stay null until this call builds the compiled layout.
            InitializeComponent();
        }
#endif
    }
}
