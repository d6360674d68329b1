/*
 * Draws a circular progress ring with SkiaSharp around a round inner view and a label, all driven
 * by bindable properties. OnPropertyChanged copies each property change onto the child views or
 * the cached paints, and redraws the canvas when the sweep angle changes. The paint handler draws
 * a full background ring, then either a fixed arc of SweepAngle degrees starting at the top, or,
 * while an animation runs, a growing arc that ends in a dot. SweepAnimation starts a timer that
 * advances the shared _count until it reaches _totalCount and invalidates the canvas on each tick;
 * the paint handler reads that counter through CaculateSweepAngle.
 */
using System;
using System.Windows.Input;
using Toolbox.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp.Views.Forms;
using SkiaSharp;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BonusPointCircle : ContentView
    {
        /// <summary>
        /// Rich text shown in the centre label; OnPropertyChanged assigns it to
        /// bonusLabel.FormattedText.
        /// </summary>
        public static readonly BindableProperty BonusTextProperty = BindableProperty.Create(nameof(BonusText), typeof(FormattedString), typeof(BonusPointCircle));
        public FormattedString BonusText
        {
            get => (FormattedString)GetValue(BonusTextProperty);
            set => SetValue(BonusTextProperty, value);
        }

        /// <summary>
        /// Fraction of the control width used for the inner circle's diameter; the same value also
        /// scales the ring stroke width and the radius of the animation dot.
        /// </summary>
        public static readonly BindableProperty InnerRingScaleProperty = BindableProperty.Create(nameof(InnerRingScale), typeof(double), typeof(BonusPointCircle), 0.8);
        public double InnerRingScale
        {
            get => (double)GetValue(InnerRingScaleProperty);
            set => SetValue(InnerRingScaleProperty, value);
        }

        /// <summary>
        /// Arc length in degrees, drawn clockwise from the top of the ring; changing it repaints
        /// the canvas.
        /// </summary>
        public static readonly BindableProperty SweepAngleProperty = BindableProperty.Create(nameof(SweepAngle), typeof(float), typeof(BonusPointCircle), (float)0);
        public float SweepAngle
        {
            get => (float)GetValue(SweepAngleProperty);
            set => SetValue(SweepAngleProperty, value);
        }

        /// <summary>
        /// Vertical offset applied to bonusLabel.TranslationY.
        /// </summary>
        public static readonly BindableProperty ContentTranslateYProperty = BindableProperty.Create(nameof(ContentTranslateY), typeof(double), typeof(BonusPointCircle), 0.0);
        public double ContentTranslateY
        {
            get => (double)GetValue(ContentTranslateYProperty);
            set => SetValue(ContentTranslateYProperty, value);
        }

        /// <summary>
        /// Ring background color; it is converted into _outlinePaint when it changes.
        /// </summary>
        public static readonly BindableProperty BackStrokeColorProperty = BindableProperty.Create(nameof(BackStrokeColor), typeof(Color), typeof(BonusPointCircle), Color.Silver);
        public Color BackStrokeColor
        {
            get => (Color)GetValue(BackStrokeColorProperty);
            set => SetValue(BackStrokeColorProperty, value);
        }

        /// <summary>
        /// Arc and dot color; one conversion is shared by _arcPaint and _pointPaint.
        /// </summary>
        public static readonly BindableProperty ForeStrokeColorProperty = BindableProperty.Create(nameof(ForeStrokeColor), typeof(Color), typeof(BonusPointCircle), Color.Orange);
        public Color ForeStrokeColor
        {
            get => (Color)GetValue(ForeStrokeColorProperty);
            set => SetValue(ForeStrokeColorProperty, value);
        }

        /// <summary>
        /// Setting this to true starts SweepAnimation unless one is already running; the timer sets
        /// it back to false when it finishes.
        /// </summary>
        public static readonly BindableProperty ActiveSweepAnimationProperty = BindableProperty.Create(nameof(ActiveSweepAnimation), typeof(bool), typeof(BonusPointCircle), false);
        public bool ActiveSweepAnimation
        {
            get => (bool)GetValue(ActiveSweepAnimationProperty);
            set => SetValue(ActiveSweepAnimationProperty, value);
        }

        /// <summary>
        /// Command forwarded to tappedBtn.Command.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(BonusPointCircle));
        public ICommand TappedCommand
        {
            get => (ICommand)GetValue(TappedCommandProperty);
            set => SetValue(TappedCommandProperty, value);
        }

        /// <summary>
        /// canvasView 間隔
        /// </summary>
        private int _space = 30;

        /// <summary>
        /// 點數總數
        /// </summary>
        private int _totalCount = 100;

        /// <summary>
        /// 圓環畫筆 (背景)
        /// </summary>
        private SKPaint _outlinePaint = new SKPaint()
        {
            Style = SKPaintStyle.Stroke,
            StrokeWidth = 15,
            Color = SKColors.Silver
        };

        /// <summary>
        /// 圓弧畫筆 (前景)
        /// </summary>
        private SKPaint _arcPaint = new SKPaint()
        {
            Style = SKPaintStyle.Stroke,
            StrokeWidth = 15,
            Color = SKColors.Orange
        };

        /// <summary>
        /// 前景點畫筆
        /// </summary>
        private SKPaint _pointPaint = new SKPaint()
        {
            Style = SKPaintStyle.Fill,
            Color = SKColors.Orange
        };

        /// <summary>
        /// 旋轉動畫中
        /// </summary>
        private bool _activeSweepAnimation = false;

        /// <summary>
        /// 旋轉角度
        /// </summary>
        private float _sweepAngle;

        /// <summary>
        /// 計數
        /// </summary>
        private int _count;

        public BonusPointCircle()
        {
            try
            {
                // If InitializeComponent throws, the exception is discarded and construction
                // continues with the counter reset.
                InitializeComponent();
            }
            catch (Exception)
            {

            }
            InitSweepAnimation();
        }

        private void OnTapped(object sender, EventArgs e)
        {
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // The canvas is given the control's width, and the inner circle is sized as that width
            // times InnerRingScale, e.g. 300 × 0.8 = 240.
            if (propertyName.Equals(nameof(Width)))
            {
                InitSmallCircle(Width * InnerRingScale);
                canvasView.WidthRequest = Width;
            }
            if (propertyName.Equals(BonusTextProperty.PropertyName))
            {
                bonusLabel.FormattedText = BonusText;
            }
            // Uses the canvas's current width, so the inner circle is resized when the scale
            // changes after layout.
            if (propertyName.Equals(InnerRingScaleProperty.PropertyName))
            {
                InitSmallCircle(canvasView.Width * InnerRingScale);
            }
            if (propertyName.Equals(SweepAngleProperty.PropertyName) && canvasView != null)
            {
                canvasView.InvalidateSurface();
            }
            if (propertyName.Equals(ContentTranslateYProperty.PropertyName))
            {
                bonusLabel.TranslationY = ContentTranslateY;
            }
            if (propertyName.Equals(BackStrokeColorProperty.PropertyName))
            {
                // Forms colors hold channels from 0 to 1, so each channel is scaled to a byte; the
                // alpha channel is not passed, so the Skia color is opaque.
                _outlinePaint.Color = new SKColor((byte)(BackStrokeColor.R * 255), (byte)(BackStrokeColor.G * 255), (byte)(BackStrokeColor.B * 255));
            }
            if (propertyName.Equals(ForeStrokeColorProperty.PropertyName))
            {
                _pointPaint.Color = _arcPaint.Color = new SKColor((byte)(ForeStrokeColor.R * 255), (byte)(ForeStrokeColor.G * 255), (byte)(ForeStrokeColor.B * 255));
            }
            // The check on _activeSweepAnimation keeps a second timer from starting, and setting
            // the property back to false never matches this branch.
            if (propertyName.Equals(ActiveSweepAnimationProperty.PropertyName) && !_activeSweepAnimation && ActiveSweepAnimation)
            {
                SweepAnimation();
            }
            if (propertyName.Equals(TappedCommandProperty.PropertyName))
            {
                tappedBtn.Command = TappedCommand;
            }
        }

        private void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            var i = e.Info;
            var c = e.Surface.Canvas;

            c.Clear();

            // Both sides of the rectangle use the surface width, so the ring is a circle inset by
            // _space; with width 300 the rectangle runs from 30 to 270 and radio is 120 around the
            // centre (150,150).
            var rect = new SKRect(_space, _space, i.Width - _space, i.Width - _space);
            var radio = (i.Width - _space * 2) / 2;
            var point = new Point(radio + _space, radio + _space);
            var rad2Degree = 0.01744444444F;

            // The integer _space / 2 gives 15, so with the default scale of 0.8 the ring is 12
            // pixels thick.
            _outlinePaint.StrokeWidth =(_space / 2) * (float)InnerRingScale;
            c.DrawOval(rect, _outlinePaint);

            using (var path = new SKPath())
            {
                if (_activeSweepAnimation)
                {
                    // The angle is measured clockwise from the positive x axis, so the -90 offset
                    // from CaculateSweepAngle puts a progress of 0 at the top; rad2Degree scales
                    // degrees into the radians that Math.Cos and Math.Sin expect.
                    var currentSweepAngle = CaculateSweepAngle();
                    var radianX = point.X + radio * Math.Cos(currentSweepAngle * rad2Degree);
                    var radianY = point.Y + radio * Math.Sin(currentSweepAngle * rad2Degree);

                    // The arc always starts at the top of the circle, the same point where the
                    // background ring's progress begins.
                    path.MoveTo((float)point.X, (float)(point.Y - radio));

                    // The angle is folded into the range [-90, 270) so that it can be compared
                    // against the top starting point when choosing the arc size.
                    currentSweepAngle = currentSweepAngle % 360;
                    if (currentSweepAngle < -90)
                    {
                        currentSweepAngle += 360;
                    }
                    else if(currentSweepAngle >= 270)
                    {
                        currentSweepAngle -= 360;
                    }
                    _arcPaint.StrokeWidth = (_space / 2) * (float)InnerRingScale;
                    // Past 90 degrees the end point lies more than half a turn from the top, so
                    // the large arc is needed; e.g. SweepAngle 270 at count 50 gives 135 − 90 =
                    // 45, which gives a small arc.
                    path.ArcTo(radio, radio, 0, currentSweepAngle > 90 ? SKPathArcSize.Large : SKPathArcSize.Small, SKPathDirection.Clockwise, (float)radianX, (float)radianY);
                    c.DrawPath(path, _arcPaint);
                    // The dot marks the moving end of the arc, with a radius of 30 ×
                    // InnerRingScale.
                    c.DrawCircle((float)radianX, (float)radianY, _space * (float)InnerRingScale, _pointPaint);
                }
                else
                {
                    // When no animation is running, the arc is drawn directly from the top by
                    // SweepAngle degrees.
                    path.AddArc(rect, -90, SweepAngle);
                    c.DrawPath(path, _arcPaint);
                }
            }
        }

        private void InitSmallCircle(double diameter)
        {
            smallCircle.HeightRequest = smallCircle.WidthRequest = diameter;
            // Half the diameter, rounded to the nearest integer, makes the frame round; a diameter
            // of 241 gives 121.
            smallCircle.BorderRadius = (int)(diameter * 0.5 + 0.5);
        }

        private void InitSweepAnimation()
        {
            _count = 0;
            _sweepAngle = 0;
        }

        private float CaculateSweepAngle()
        {
            // Progress is spread linearly over _totalCount steps; e.g. SweepAngle 180 at count 40
            // gives 72, and the method returns −18.
            _sweepAngle = ((SweepAngle / _totalCount) * _count);
            // Clamps the angle to the full SweepAngle once the counter reaches or passes the step
            // total.
            if (_count >= _totalCount)
            {
                _sweepAngle = SweepAngle;
            }

            return _sweepAngle - 90;
        }

        public void SweepAnimation()
        {
            if (_activeSweepAnimation)
            {
                return;
            }
            InitSweepAnimation();
            _activeSweepAnimation = true;
            // The timer ticks every 1/_totalCount seconds (10 ms) and keeps running while the
            // callback returns true.
            Device.StartTimer(TimeSpan.FromSeconds(1.0 / _totalCount), () =>
            {
                if (_count >= _totalCount)
                {
                    // Clearing the field first ends the timer through the return value, and also
                    // leaves the OnPropertyChanged guard unmatched when the property is reset.
                    _activeSweepAnimation = false;
                    ActiveSweepAnimation = false;
                }
                else
                {
                    // Android advances 5 steps per tick, so it finishes in 20 ticks instead of
                    // 100.
                    _count += Device.RuntimePlatform == Device.Android ? 5 : 1;
                    if (canvasView != null)
                    {
                        canvasView.InvalidateSurface();
                    }
                }
                return _activeSweepAnimation;
            });
        }
    }
}
