/*
 * Shows a horizontal step tracker with one equal-width column per item in the bound collection.
 * Assigning the DataSource property rebuilds the grid: a colored pill with white text in row 0,
 * the title in row 1 and the bottom text in row 3. A SkiaSharp canvas spanning every column in row
 * 2 draws a colored segment for each item with a circle at its center. Both the rebuild and the
 * drawing walk the same collection in the same order, so column i and segment i always describe
 * the same item.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using PRISALIN.Support;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartProgress : ContentView
    {

        /// <summary>
        /// Defaults to two-way binding; the layout is rebuilt only when a new collection is
        /// assigned through this property.
        /// </summary>
        public static readonly BindableProperty DataSourceProperty = BindableProperty.Create(
            propertyName: "DataSource",
            returnType: typeof(ObservableCollection<CartProgressData>),
            declaringType: typeof(CartProgress),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay
        );

        public ObservableCollection<CartProgressData> DataSource
        {
            get => (ObservableCollection<CartProgressData>)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        /// <summary>
        /// A single canvas instance is kept for the control's lifetime and re-added to the grid on
        /// every rebuild, so its paint handler is subscribed only once.
        /// </summary>
        SKCanvasView progressView = new SKCanvasView() { HorizontalOptions = LayoutOptions.Fill };

        public CartProgress()
        {
            try
            {
                InitializeComponent();
                // Drawing happens only through this handler, triggered by the InvalidateSurface
                // call after each rebuild.
                progressView.PaintSurface += OnCanvasViewPaintSurface;

            }
            catch (Exception ex)
            {
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName.Equals(DataSourceProperty.PropertyName))
            {
                // A null or empty collection leaves the previous columns and children in place
                // rather than clearing them.
                if (DataSource != null && DataSource.Any())
                {
                    // Children and columns are both cleared so a shorter collection doesn't leave
                    // stale columns behind.
                    grid.Children.Clear();
                    grid.ColumnDefinitions.Clear();
                    int i = 0;
                    foreach (var item in DataSource)
                    {
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                        if (!string.IsNullOrEmpty(item.Head))
                        {
                            // The button serves only as a rounded colored background sized to the
                            // text, e.g. a three-letter head gives a width of BasicSpace * 12 * 5
                            // = 60 * BasicSpace.
                            grid.Children.Add(
                                new Button
                                {
                                    BackgroundColor = item.Color,
                                    HeightRequest = (int)(DataCentre.Instance.BasicSpace * 18),
                                    WidthRequest = DataCentre.Instance.BasicSpace * 12 * (item.Head.Length + 2),
                                    CornerRadius = (int)(DataCentre.Instance.BasicSpace * 10),
                                    TextColor = Color.White,
                                    HorizontalOptions = LayoutOptions.Center,
                                    VerticalOptions =  LayoutOptions.Center 
                                }, i, 0);
                            // Added after the button in the same cell so the white text is drawn
                            // on top of it.
                            grid.Children.Add(
                                new Label
                                {
                                    FontSize = DataCentre.Instance.BasicFont * 10,
                                    Text = item.Head,
                                    TextColor = Color.White,
                                    HorizontalOptions = LayoutOptions.Fill,
                                    VerticalOptions = LayoutOptions.Fill ,
                                    HorizontalTextAlignment = TextAlignment.Center,
                                    VerticalTextAlignment = TextAlignment.Center
                                }, i, 0);
                        }
                        if (!string.IsNullOrEmpty(item.Title))
                        {
                            grid.Children.Add(new Label
                            {
                                FontSize = DataCentre.Instance.BasicFont * 15,
                                Text = item.Title,
                                TextColor = item.Color ,
                                HorizontalOptions = LayoutOptions.Center,
                                VerticalOptions = LayoutOptions.End,
                                HorizontalTextAlignment = TextAlignment.Center,
                                VerticalTextAlignment = TextAlignment.Center
                            }, i, 1);
                        }
                        if (!string.IsNullOrEmpty(item.BottomInfo))
                        {
                            grid.Children.Add(new Label
                            {
                                FontSize = DataCentre.Instance.BasicFont * 10,
                                Text = item.BottomInfo,
                                TextColor = item.Color,
                                HorizontalOptions = LayoutOptions.Center,
                                HorizontalTextAlignment = TextAlignment.Center,
                                VerticalOptions = LayoutOptions.Start,
                                VerticalTextAlignment = TextAlignment.Start
                            }, i, 3);
                        }
                        i++;
                    }
                    // Spans columns 0 to Count and rows 2 to 3, so the canvas fills row 2 across
                    // every item's column.
                    grid.Children.Add(progressView, 0, DataSource.Count, 2, 3);
                    progressView.InvalidateSurface();
                }
            }
        }

        void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            SKImageInfo info = e.Info;
            SKCanvas canvas = e.Surface.Canvas;
            canvas.Clear();

            SKPaint lineStrokePaint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                StrokeWidth = 7,
                Color = SKColors.DodgerBlue
            };
            SKPaint circleFillPaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.DodgerBlue
            };
            SKPaint circleStrokePaint = new SKPaint
            {
                Style = SKPaintStyle.StrokeAndFill,
                StrokeWidth = 5,
                Color = SKColors.DodgerBlue
            };
            SKPaint circleFillPaint2 = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                StrokeWidth = 5,
                Color = SKColors.White
            };
            if (DataSource == null)
                return;
            int i = 0;
            foreach (var item in DataSource)
            {
                // Integer division happens before the float conversion: a 1000-pixel-wide canvas
                // with 3 items gives 333 per segment, so the last segment ends at 999.
                float timeLineItemSpace = info.Width / DataSource.Count;
                //線條效果繪製
                using (var path = new SKPath())
                {
                    lineStrokePaint.Color = item.Color.ToSKColor();
                    // Each segment runs along the vertical middle from the left edge of its column
                    // to the right edge, so consecutive segments join into one line.
                    path.MoveTo(timeLineItemSpace * i, info.Height / 2);
                    path.LineTo(timeLineItemSpace * (i + 1), info.Height / 2);
                    canvas.DrawPath(path, lineStrokePaint);
                }
                circleFillPaint.Color = item.Color.ToSKColor();
                if (item.IsCurrent)
                {
                    circleStrokePaint.Color = circleFillPaint.Color;
                    // Drawing a filled circle of radius 30 and then a white one of radius 25 over
                    // it leaves a 5-pixel ring marking the current step.
                    canvas.DrawCircle(i * timeLineItemSpace + timeLineItemSpace / 2, info.Height / 2, 30, circleStrokePaint);//空心圓線
                    canvas.DrawCircle(i * timeLineItemSpace + timeLineItemSpace / 2, info.Height / 2, 25, circleFillPaint2);//空心圓
                }
                else
                {
                    // Other steps get a solid circle of radius 20; circles are drawn after their
                    // own segment so they cover it.
                    canvas.DrawCircle(i * timeLineItemSpace + timeLineItemSpace / 2, info.Height / 2, 20, circleFillPaint);//實心圓
                }
                i++;
            }
        }
    }

    /// <summary>
    /// Holds one step; Color tints the head pill, the title, the bottom text, the line segment and
    /// the circle, and an empty Head, Title or BottomInfo skips that element.
    /// </summary>
    public class CartProgressData
    {
        public string Head { get; set; }
        public string Title { get; set; }
        public string BottomInfo { get; set; }
        public Color Color { get; set; }
        /// <summary>
        /// Selects the ring marker instead of the solid dot when the step is drawn.
        /// </summary>
        public bool IsCurrent { get; set; }
    }
}
