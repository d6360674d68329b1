using System;
using Newtonsoft.Json;
using PanCardView;
using SkiaSharp;
using TorlaZa.CustomControls;
using TorlaZa.Resources;
using TorlaZa.Services;
using TorlaZa.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_6_1_3 : PageBase
    {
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
    }
}
