/*
 * Defines a XAML-compiled content view whose constructor loads its markup, discarding any
 * exception.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_2_5_3 : ContentView
    {
        public View_2_5_3()
        {
            try
            {
                // If loading throws, the exception is ignored and construction still completes.
                InitializeComponent();
            }
            catch (Exception ex)
            {
            }
        }
    }
}
