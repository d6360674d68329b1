/*
 * Backs a bonus-point popup. The constructor sets a fixed point figure, builds a two-line
 * FormattedString label and sizes a circular gauge, and ConfirmCommand closes the popup. The gauge
 * diameter is the device width less a spacing resource, and the block that holds it is made square
 * by giving it the same height. ConfirmEvent handlers are invoked before the pop is awaited.
 */
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Timers;
using System.Windows.Input;
using Utility.Toolbox;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Popup_3_1_7_ViewModel : Page_Base_ViewModel
    {
        private bool _activeSweep;
        public bool ActiveSweep { get { return _activeSweep; } set { SetProperty(ref _activeSweep, value); } }

        private float _sweepAngle = 180;
        public float SweepAngle { get { return _sweepAngle; } set { SetProperty(ref _sweepAngle, value); } }

        private double _diameter;
        public double Diameter { get { return _diameter; } set { SetProperty(ref _diameter, value); } }

        private double _circleBlockHeight;
        public double CircleBlockHeight { get { return _circleBlockHeight; } set { SetProperty(ref _circleBlockHeight, value); } }

        private double _discountPoint;
        public double DiscountPoint { get { return _discountPoint; } set { SetProperty(ref _discountPoint, value); } }

        private double _discountMoney;
        public double DiscountMoney { get { return _discountMoney; } set { SetProperty(ref _discountMoney, value); } }

        private double _remainPoint;
        public double RemainPoint { get { return _remainPoint; } set { SetProperty(ref _remainPoint, value); } }

        private string _bonusPoint = "";
        public string BonusPoint
        {
            get { return _bonusPoint; }
            set { SetProperty(ref _bonusPoint, value); }
        }

        private FormattedString _bonusLimit = new FormattedString();
        public FormattedString BonusLimit
        {
            get { return _bonusLimit; }
            set { SetProperty(ref _bonusLimit, value); }
        }

        public ICommand ConfirmCommand { get; set; }
        public ICommand RedCommand { get; set; }
        public ICommand GreenCommand { get; set; }

        /// <summary>
        /// Raised with a null sender and null args, so handlers get no data from the event itself.
        /// </summary>
        public event EventHandler ConfirmEvent;

        public Popup_3_1_7_ViewModel() : base()
        {
            BonusPoint = "1510";
            // First line uses the small font size resource in black; the cast needs that resource
            // to be stored as a double.
            BonusLimit.Spans.Add(new Span() { FontSize = (double)Application.Current.Resources["fontSizeSmall"], Text = "累計轉運幣", TextColor = Color.Black });
            // The newline span breaks the label into two lines.
            BonusLimit.Spans.Add(new Span() { Text = Environment.NewLine });
            // The second line uses the micro font size in silver.
            BonusLimit.Spans.Add(new Span() { FontSize = (double)Application.Current.Resources["fontSizeMicro"], Text = "2018/09/01~2019/08/31", TextColor = Color.Silver });

            // For example, a device width of 360 and a spacing of 20 give a diameter of 340, which
            // also becomes the block height.
            Diameter = PRISALIN.Support.DataCentre.Instance.Device.Width - (double)(Application.Current.Resources["spaceSizeMicroX2"]);
            CircleBlockHeight = Diameter;
            // The sweep covers half a circle, and ActiveSweep turns it on.
            SweepAngle = 180;
            ActiveSweep = true;

            ConfirmCommand = new DelegateCommand(async () =>
            {
                if (ConfirmEvent.IsNotNull()) ConfirmEvent.Invoke(null, null);
                await PopPopupAsync();
            });
        }
    }
}
