/*
 * A popup page laid out by compiled XAML, which holds two SkiaSharp stroke paints of width 15, a
 * silver one named for outlines and an orange one named for arcs.
 */
using System;
using SkiaSharp;
using Xamarin.Forms.Xaml;
namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Popup_3_1_7 : Rg.Plugins.Popup.Pages.PopupPage
    {
        SKPaint outlinePaint = new SKPaint { Style = SKPaintStyle.Stroke, StrokeWidth = 15, Color = SKColors.Silver };
        SKPaint arcPaint = new SKPaint { Style = SKPaintStyle.Stroke, StrokeWidth = 15, Color = SKColors.Orange };
        public Popup_3_1_7()
        {
            // Any exception thrown while loading the XAML is caught and dropped, so the
            // constructor still returns when loading fails.
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
            }
        } 
    
    }
}
