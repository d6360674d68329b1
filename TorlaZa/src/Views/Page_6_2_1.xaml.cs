/*
 * Code-behind for a page derived from PageBase, whose XAML is compiled at build time; the
 * constructor loads that markup.
 */
using Plugin.Permissions;


using TorlaZa.Models;
using TorlaZa.Services;
using TorlaZa.ViewModels;

using Xamarin.Auth;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace TorlaZa.Views
{
    /// <summary>
    /// MyTicket Page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_6_2_1 : PageBase
    {
        public Page_6_2_1()
        {
            // InitializeComponent builds the controls declared in the XAML, so named elements
            // cannot be used before this call returns.
            InitializeComponent();
        }
    }
}
