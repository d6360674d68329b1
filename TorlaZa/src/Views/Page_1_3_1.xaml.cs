/*
 * Draws a filled light-gray triangle on a Skia canvas each time the page's canvas view repaints,
 * after the constructor loads the page's XAML layout.
 */
using PanCardView.Extensions;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using Toolbox.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_1_3_1 : PageBase
    {
        public Page_1_3_1()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on every repaint, with e.Info giving the surface size in pixels.
        /// </summary>
        void OnCanvasViewPaintSurface(object sender, SkiaSharp.Views.Forms.SKPaintSurfaceEventArgs e)
        {
            // 1. 取得 SKPaintSurfaceEventArgs.SKImageInfo,從中取得圖像長寬高等資料；再呼叫 SKPaintSurfaceEventArgs.Surface 物件，然後
            // 2. 取得 SKSurface.Canvas，在其中提供作畫的工具。
            // 5. 在 XAML 加入一個 SKCanvasView，並設定 PaintSurface 事件的實作。然後就可以開始作畫了。
            // --------------------------------------------------------------------------------------------------
            var info = e.Info;
            SKCanvas canvas = e.Surface.Canvas;
            // Clearing with no colour makes the surface transparent, so earlier frames don't show
            // through.
            canvas.Clear();

            // Paint a triangle
            using (var paint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = Xamarin.Forms.Color.FromHex("#DDDDDD").ToSKColor()
            })
            using (var path = new SKPath())
            {
                // The apex sits at top centre and the base half-width equals half the height; with
                // 800x600 the points are (400,0), (700,600) and (100,600), and integer division
                // drops odd remainders.
                path.MoveTo(info.Width / 2, 0);
                path.LineTo(info.Width / 2 + info.Height / 2, info.Height);
                path.LineTo(info.Width / 2 - info.Height / 2, info.Height);
                // Fill style closes the path implicitly, so no Close call is needed.
                canvas.DrawPath(path, paint);
            }
        }
    }
}
