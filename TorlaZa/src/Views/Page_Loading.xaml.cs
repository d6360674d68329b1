using System;
#if false // namespaces this app does not have
using TorlaZa.Common;
#endif
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_Loading : TorlaZa.Views.PageBase
    {
        #region -----  Define Parameters -----
        private bool mLoadingInvisible;
        public bool LoadingInvisible
        {
            set { mLoadingInvisible = value; }
            get { return mLoadingInvisible; }
        }
        #endregion
        #region -----  Define Init -----
        public Page_Loading()
		{
            try
            {
                InitializeComponent();
                BindingContext = new ViewModels.Page_Base_ViewModel();

                // 設定事件
                PRISALIN.Support.DataCentre.Instance.LoadingMessageChanged += Instance_LoadingMessageChanged;
                PRISALIN.Support.DataCentre.Instance.LoadingInvisibleSetted += Instance_LoadingInvisibleSetted;
                this.Appearing += Page_Loading_Appearing;
                this.Disappearing += Page_Loading_Disappearing;
                Device.StartTimer(TimeSpan.FromSeconds(0.5), () =>
                {
                    // 更新畫面
                    if (PRISALIN.Support.DataCentre.Instance.IsLoading)
                    {
                        // The retry prompt shows once loading has run over 15 seconds. When
                        // nothing is loading, the tick leaves every control as it is.
                        stkTimeout.IsVisible = (DateTime.Now - PRISALIN.Support.DataCentre.Instance.LoadingAppearingTime).TotalSeconds > 15;
                        // The invisible state lasts one tick only: this tick clears the flag and
                        // skips the redraw, and the next tick restores the dimmed overlay if
                        // loading continues.
                        if (LoadingInvisible)
                            LoadingInvisible = false;
                        else
                        {
                            BackgroundColor = Color.FromHex("#66000000");
                            imgAnime.IsVisible =
                            lblLoadingMessage.IsVisible = true;
                        }
                    }
                    // Returning true keeps the timer running every 0.5 seconds for as long as the
                    // app runs.
                    return true;
                });
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region -----  Define Windows Events -----
        /// <summary>
        /// 離開頁面
        /// </summary>
        private void Page_Loading_Disappearing(object sender, EventArgs e)
        {
            try
            {
               
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 顯示頁面
        /// </summary>
        private void Page_Loading_Appearing(object sender, EventArgs e)
        {
            try
            {
                // Each appearance starts with the retry prompt hidden until the timer finds the 15
                // seconds passed.
                stkTimeout.IsVisible = false;
            }
            catch (Exception )
            {

            }
        }
        #endregion
        #region -----  Define Events -----
        private void Timeout_Clicked(object sender, EventArgs e)
        {
            try
            {
                PRISALIN.Support.DataCentre.Instance.HideLoading();
            }
            catch (Exception )
            {

            }
        }
        #endregion
        #region -----  Define Events of DataCentre -----
        void Instance_LoadingMessageChanged(object sender, EventArgs e)
        {
            try
            {
                var eargs = e as TextChangedEventArgs;

                if (eargs != null)
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        // The event carries the message in OldTextValue and a hex background
                        // colour in NewTextValue; an empty message falls back to "載入中" and an
                        // empty colour gives a transparent panel.
                        lblLoadingMessage.Text = String.IsNullOrEmpty(eargs.OldTextValue) ? "載入中" : eargs.OldTextValue;
                        btnBackground.BackgroundColor = String.IsNullOrEmpty(eargs.NewTextValue) ? Color.Transparent : Color.FromHex(eargs.NewTextValue);
                    });
                }
            }
            catch (Exception )
            {

            }
        }
        void Instance_LoadingInvisibleSetted(object sender, EventArgs e)
        {
            try
            {
                // Only ToggledEventArgs hide the overlay; other argument types are ignored.
                if (e is ToggledEventArgs)
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        BackgroundColor = Color.Transparent;
                        imgAnime.IsVisible =
                        lblLoadingMessage.IsVisible = false;
                        LoadingInvisible = true;
                    });
            }
            catch (Exception )
            {

            }
        }
        #endregion
    }
}
