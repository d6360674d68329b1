/*
 * Renders a bottom navigation bar whose icons show which page is current and whose booking tap
 * forwards to a command supplied by the hosting page. The selected page is held in the bindable
 * PageType property. Each change to it, and each size change of the view, calls SetActivePage.
 * SetActivePage swaps icons between the plain and "_on" image names stored as attributes on the
 * EPageType enum. What navigation happens is decided by the ICommand the host binds, not by this
 * view.
 */
using System;
using System.Windows.Input;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomBar : ContentView
    {
        /// <summary>
        /// Holds the page whose icon is drawn as selected. It defaults to HOME and binds two-way,
        /// and any change to it reaches OnPropertyChanged, which refreshes the icons.
        /// </summary>
        public static readonly BindableProperty PageTypeProperty =
            BindableProperty.Create(propertyName: nameof(PageType),
                                    returnType: typeof(EPageType),
                                    declaringType: typeof(BottomBar),
                                    defaultValue: EPageType.HOME,
                                    defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Each command slot defaults to null and binds two-way, so the host page provides the
        /// navigation logic through binding.
        /// </summary>
        public static readonly BindableProperty MainPageCommandProperty =
            BindableProperty.Create(propertyName: nameof(MainPageCommand),
                                    returnType: typeof(ICommand),
                                    declaringType: typeof(BottomBar),
                                    defaultValue: default(ICommand),
                                    defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty BookingPageCommandProperty =
            BindableProperty.Create(propertyName: nameof(BookingPageCommand),
                                    returnType: typeof(ICommand),
                                    declaringType: typeof(BottomBar),
                                    defaultValue: default(ICommand),
                                    defaultBindingMode: BindingMode.TwoWay);


        public static readonly BindableProperty OfferPageCommandProperty =
            BindableProperty.Create(propertyName: nameof(OfferPageCommand),
                                    returnType: typeof(ICommand),
                                    declaringType: typeof(BottomBar),
                                    defaultValue: default(ICommand),
                                    defaultBindingMode: BindingMode.TwoWay);


        public static readonly BindableProperty TransportPageCommandProperty =
            BindableProperty.Create(propertyName: nameof(TransportPageCommand),
                                    returnType: typeof(ICommand),
                                    declaringType: typeof(BottomBar),
                                    defaultValue: default(ICommand),
                                    defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty MemberPageCommandProperty =
            BindableProperty.Create(propertyName: nameof(MemberPageCommand),
                                    returnType: typeof(ICommand),
                                    declaringType: typeof(BottomBar),
                                    defaultValue: default(ICommand),
                                    defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Each page carries two image names. Description gives the idle icon and
        /// DescriptionSelected the highlighted one, and SetActivePage reads them through the
        /// GetDescription and GetDescriptionSelected extension calls.
        /// </summary>
        public enum EPageType
        {
            [Description("icon_bottomnavi_index")]
            [DescriptionSelected("icon_bottomnavi_index_on")]
            HOME,

            [Description("icon_bottomnavi_ticketR_Off")]
            [DescriptionSelected("icon_bottomnavi_buy_ticket_on")]
            BOOKING,

            [Description("icon_bottomnavi_member")]
            [DescriptionSelected("icon_bottomnavi_member_on")]
            MEMBER,

            [Description("icon_bottomnavi_sales")]
            [DescriptionSelected("icon_bottomnavi_sales_on")]
            OFFER,

            [Description("icon_bottomnavi_companies")]
            [DescriptionSelected("icon_bottomnavi_companies_on")]
            TRANSPORT,

            [Description("icon_bottomnavi_funbuy")]
            [DescriptionSelected("icon_bottomnavi_funbuy_on")]
            FUNBUY,
        }

        public EPageType PageType
        {
            get => (EPageType)GetValue(PageTypeProperty);
            set => SetValue(PageTypeProperty, value);
        }

        public ICommand MainPageCommand
        {
            get => (ICommand)GetValue(MainPageCommandProperty);
            set => SetValue(MainPageCommandProperty, value);
        }

        public ICommand BookingPageCommand
        {
            get => (ICommand)GetValue(BookingPageCommandProperty);
            set => SetValue(BookingPageCommandProperty, value);
        }

        public ICommand OfferPageCommand
        {
            get => (ICommand)GetValue(OfferPageCommandProperty);
            set => SetValue(OfferPageCommandProperty, value);
        }

        public ICommand TransportPageCommand
        {
            get => (ICommand)GetValue(TransportPageCommandProperty);
            set => SetValue(TransportPageCommandProperty, value);
        }

        public ICommand MemberPageCommand
        {
            get => (ICommand)GetValue(MemberPageCommandProperty);
            set => SetValue(MemberPageCommandProperty, value);
        }

        public BottomBar()
        {
            // This has to run before anything calls SetActivePage, because the named images it
            // writes to are created when the XAML loads.
            InitializeComponent();

            // 在 XAML 動態布局 Binding 刷新樣式
            this.SizeChanged += (s, e) =>
            {
                // Any exception from the icon refresh is caught and dropped, so a layout size
                // change never surfaces an error from it.
                try
                {
                    SetActivePage(this.PageType);
                }
                catch (Exception)
                {
                }
            };
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Only a change whose name equals PageTypeProperty.PropertyName refreshes the icons.
            // For example, setting PageType to MEMBER raises "PageType" here and calls
            // SetActivePage(MEMBER).
            if (propertyName.Equals(BottomBar.PageTypeProperty.PropertyName))
            {
                SetActivePage(this.PageType);
            }
        }

        /// <summary>
        /// Each image takes its selected name when its page matches and its plain name otherwise.
        /// With BOOKING, bookingImage gets "icon_bottomnavi_buy_ticket_on", while homeImage gets
        /// "icon_bottomnavi_index" and memberImage gets "icon_bottomnavi_member".
        /// </summary>
        private void SetActivePage(EPageType pageType)
        {
            homeImage.Source = (pageType == EPageType.HOME) ? EPageType.HOME.GetDescriptionSelected() : EPageType.HOME.GetDescription();
            bookingImage.Source = (pageType == EPageType.BOOKING) ? EPageType.BOOKING.GetDescriptionSelected() : EPageType.BOOKING.GetDescription();
            memberImage.Source =(pageType == EPageType.MEMBER)? EPageType.MEMBER.GetDescriptionSelected() : EPageType.MEMBER.GetDescription();
        }

        /// <summary>
        /// The home tap performs no action in this handler.
        /// </summary>
        private void OnMainPageClick(object sender, EventArgs e)
        {
        }
        
        private void OnBookingPageClick(object sender, EventArgs e)
        {
            // Runs the host-bound command with a null parameter, so the command receives nothing
            // to act on beyond its own state.
            BookingPageCommand.Execute(null);
        }

        private void OnOfferPageClick(object sender, EventArgs e)
        {
        }

        private void OnTransportPageClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Like the offer and transport handlers, the member tap performs no action here.
        /// </summary>
        private void OnMemberPageClick(object sender, EventArgs e)
        {
        }
    }
}
