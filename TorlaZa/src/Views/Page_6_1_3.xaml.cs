using System;
using Newtonsoft.Json;
using PanCardView;
using SkiaSharp;
#if false // namespaces this app does not have
using TorlaZa.CustomControls;
using TorlaZa.Resources;
#endif
using TorlaZa.Services;
using TorlaZa.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in Page_6_1_3.TicketCards.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_6_1_3 : PageBase
    {
#if false // the constructor is Page_6_1_3.TicketCards.cs's
        public Page_6_1_3()
        {
            // A failure in InitializeComponent is caught and logged, so the constructor still
            // returns a possibly half-built page.
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                ExcLogWriteLine(ex);
            }
        }
#endif
    }
}
