using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_3_3_2 : PageBase
    {
        #region === Search ===
        bool _isSearch { get; set; }

        #endregion

        public Page_3_3_2()
        {
            // Named XAML elements stay null until this call builds the compiled layout.
            InitializeComponent();
        }
    }
}
