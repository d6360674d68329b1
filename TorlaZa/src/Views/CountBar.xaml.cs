/*
 * Shows a minus button, a count label and a plus button, and exposes them as events and bindable
 * properties. Button clicks are re-raised as MinusEvent and PlusEvent, and MinusCommand and
 * PlusCommand are copied onto the buttons when they change. OnPropertyChanged is where every
 * property value reaches the child views, with the count text and label width applied on the main
 * thread.
 */
using System;
using Xamarin.Forms;
using System.Runtime.CompilerServices;

namespace TorlaZa.Views
{
    public partial class CountBar : ContentView
    {
        public CountBar()
		{
			InitializeComponent();

			// Handlers receive this CountBar as sender rather than the button, and they run
			// alongside any command assigned to the same button.
			btnMinus.Clicked += (object s, EventArgs e) => this.MinusEvent?.Invoke(this, e);
            btnPlus.Clicked += (object s, EventArgs e) => this.PlusEvent?.Invoke(this, e);
        }

        public event EventHandler MinusEvent;
        public event EventHandler PlusEvent;


        #region "Properties"
        public static readonly BindableProperty MinusCommandProperty =
		BindableProperty.Create(nameof(MinusCommand), typeof(System.Windows.Input.ICommand), typeof(CountBar));

		public System.Windows.Input.ICommand MinusCommand
		{
			get { return (System.Windows.Input.ICommand)GetValue(MinusCommandProperty); }
			set { SetValue(MinusCommandProperty, value); }
		}

		public static readonly BindableProperty PlusCommandProperty =
		BindableProperty.Create(nameof(PlusCommand), typeof(System.Windows.Input.ICommand), typeof(CountBar));

		public System.Windows.Input.ICommand PlusCommand
		{
			get { return (System.Windows.Input.ICommand)GetValue(PlusCommandProperty); }
			set { SetValue(PlusCommandProperty, value); }
		}

		public static readonly BindableProperty CountTextProperty =
		BindableProperty.Create(nameof(CountText), typeof(string), typeof(CountBar), string.Empty);

		public string CountText
		{
			get { return (string)GetValue(CountTextProperty); }
			set { SetValue(CountTextProperty, value); }
		}

        #endregion

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == MinusCommandProperty.PropertyName)
            {
                // Commands reach the buttons only through this handler, so a new value is applied
                // when the property changes, and setting it to null clears the button's command.
                this.btnMinus.Command = this.MinusCommand;
            }
            else if (propertyName == PlusCommandProperty.PropertyName)
            {
                this.btnPlus.Command = this.PlusCommand;
            }
            else if (propertyName == CountTextProperty.PropertyName)
            {
                // The label is updated on a later main-thread pass, so CountText may be set from
                // any thread, but countLabel.Text lags briefly behind it.
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.countLabel.Text = this.CountText;
                });
            }
            else if (propertyName == WidthProperty.PropertyName)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Example: with _baseWidth 40 and Width 200 the label gets 120, while Width
                    // 100 gives 20, which is raised to the floor of 40.
                    var labelWidth = this.Width - (_baseWidth * 2);
                    if (labelWidth < _baseWidth)
                    {
                        labelWidth = _baseWidth;
                    }

                    this.countLabel.WidthRequest = labelWidth;
                });
            }
        } 

        /// <summary>
        /// This is read from application resources when the instance is created, so the key must
        /// exist and hold a double or construction fails.
        /// </summary>
        double _baseWidth = (double)Application.Current.Resources["spaceSizeMediumX2"];
    }
}
