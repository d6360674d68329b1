/*
 * Shows one ticket with a QR code drawn from its qrCode text, and passes taps on its action
 * buttons to commands on the page view model. When the binding context becomes a
 * Page_6_1_3_MyTicketData, the QR image is built and placed in contentQrcode. A change listener on
 * that ticket clears the image if qrCode later becomes empty. The tap handlers depend on the host
 * setting ParentControl, because they read the commands from that view's binding context, while
 * the tapped view supplies the command parameter.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaZa.ViewModels;
using ZXing.Net.Mobile.Forms;
using ZXing;
using ZXing.QrCode;
using PRISALIN.Support;


namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_6_1_3 : ContentView
    {
        /// <summary>
        /// Host view whose BindingContext is expected to be a Page_6_1_3_ViewModel; while it is
        /// null or holds another type, every tap handler does nothing.
        /// </summary>
        public View ParentControl { get; set; }
        public View_6_1_3()
        {
            InitializeComponent();
            this.SizeChanged += (s, e) =>
            {
            };
            // Runs each time the binding context is set, so the QR image is rebuilt for the new
            // ticket; any exception raised inside is caught and discarded.
            this.BindingContextChanged += (sb, eb) =>
            {
                try
                {
                    // Any other context type, including null, leaves contentQrcode as it was.
                    var ContextTarget = BindingContext as Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData;
                    if (ContextTarget != null)
                    {
                        if (!String.IsNullOrEmpty(ContextTarget.qrCode))
                        {
                            // The encoded bitmap is square, 170 units scaled by BasicSpace, with
                            // no margin around the code; for example, a BasicSpace of 2 gives a
                            // 340 by 340 code. The UTF-8 character set lets non-ASCII text in
                            // qrCode be encoded.
                            var qrCodeValue = new ZXingBarcodeImageView
                            {
                                BarcodeFormat = BarcodeFormat.QR_CODE,
                                BarcodeOptions = new QrCodeEncodingOptions
                                {
                                    Height = Convert.ToInt32(DataCentre.Instance.BasicSpace * 170),
                                    Width = Convert.ToInt32(DataCentre.Instance.BasicSpace * 170),
                                    Margin = 0,
                                    CharacterSet = "UTF-8"
                                },
                                BarcodeValue = ContextTarget.qrCode,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.CenterAndExpand
                            };

                            // The requested layout size equals the bitmap size, so the view is
                            // laid out at the same dimensions the code was encoded at.
                            qrCodeValue.WidthRequest = Convert.ToInt32(DataCentre.Instance.BasicSpace * 170);
                            qrCodeValue.HeightRequest = Convert.ToInt32(DataCentre.Instance.BasicSpace * 170);

                            contentQrcode.Content = qrCodeValue;
                        }
                        else
                        {
                            // A null or empty qrCode removes any image left over from a previous
                            // binding context.
                            contentQrcode.Content = null;
                        }
                        // A listener is added on every binding context change. It reacts only when
                        // qrCode becomes null or empty, and then clears the image; a new non-empty
                        // value is not drawn here, because drawing happens only when the context
                        // changes.
                        ContextTarget.PropertyChanged += (s, e) =>
                        {
                            var target = s as Page_6_1_3_ViewModel.Page_6_1_3_MyTicketData;
                            if (target != null)
                            {
                                if (e.PropertyName == "qrCode")
                                {
                                    if (String.IsNullOrEmpty(target.qrCode))
                                    {
                                        contentQrcode.Content = null;
                                    }
                                }
                            }
                        };
                    }
                }
                catch (Exception)
                {

                }
            };
        }

        /// <summary>
        /// Takes the command from ParentControl's view model and uses the tapped view's
        /// BindingContext as its parameter; Execute runs only if CanExecute accepts that same
        /// parameter.
        /// </summary>
        private void Refund_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The sender has to be a View, because its BindingContext becomes the command
                // parameter.
                var target = sender as View;
                if (target != null)
                {
                    if (ParentControl != null)
                    {
                        var vm = ParentControl.BindingContext as Page_6_1_3_ViewModel;
                        if (vm != null && vm.RefundCommand.CanExecute(target.BindingContext))
                        {
                            vm.RefundCommand.Execute(target.BindingContext);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Follows the same route as Refund_Tapped, but through ShareCommand.
        /// </summary>
        private void Share_Tapped(object sender, EventArgs e)
        {
            try
            {
                var target = sender as View;
                if (target != null)
                {
                    if(ParentControl!=null)
                    {
                        var vm = ParentControl.BindingContext as Page_6_1_3_ViewModel;
                        if (vm != null && vm.ShareCommand.CanExecute(target.BindingContext))
                        {
                            vm.ShareCommand.Execute(target.BindingContext);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Follows the same route as Refund_Tapped, but through ReturnCommand.
        /// </summary>
        private void Return_Tapped(object sender, EventArgs e)
        {
            try
            {
                var target = sender as View;
                if (target != null)
                {
                    if (ParentControl != null)
                    {
                        var vm = ParentControl.BindingContext as Page_6_1_3_ViewModel;
                        if (vm != null && vm.ReturnCommand.CanExecute(target.BindingContext))
                        {
                            vm.ReturnCommand.Execute(target.BindingContext);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Follows the same route as Refund_Tapped, but through TakeBackCommand.
        /// </summary>
        private void TakeBack_Tapped(object sender, EventArgs e)
        {
            try
            {
                var target = sender as View;
                if (target != null)
                {
                    if (ParentControl != null)
                    {
                        var vm = ParentControl.BindingContext as Page_6_1_3_ViewModel;
                        if (vm != null && vm.TakeBackCommand.CanExecute(target.BindingContext))
                        {
                            vm.TakeBackCommand.Execute(target.BindingContext);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Follows the same route as Refund_Tapped, but through ChangeTicketCommand.
        /// </summary>
        private void Change_Tapped(object sender, EventArgs e)
        {
            try
            {
                var target = sender as View;
                if (target != null)
                {
                    if (ParentControl != null)
                    {
                        var vm = ParentControl.BindingContext as Page_6_1_3_ViewModel;
                        if (vm != null && vm.ChangeTicketCommand.CanExecute(target.BindingContext))
                        {
                            vm.ChangeTicketCommand.Execute(target.BindingContext);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Follows the same route as Refund_Tapped, but through BoardingCommand; as in the other
        /// handlers, any exception from the command is caught and ignored.
        /// </summary>
        private void Boarding_Tapped(object sender, EventArgs e)
        {
            try
            {
                var target = sender as View;
                if (target != null)
                {
                    if (ParentControl != null)
                    {
                        var vm = ParentControl.BindingContext as Page_6_1_3_ViewModel;
                        if (vm != null && vm.BoardingCommand.CanExecute(target.BindingContext))
                        {
                            vm.BoardingCommand.Execute(target.BindingContext);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
