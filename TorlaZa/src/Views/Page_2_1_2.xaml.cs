/*
 * Code-behind that turns taps and template events on the page into calls on commands of the view
 * model held in BindingContext, and pads the bottom of the stkDataList stack. Each handler reads
 * the view model anew through the viewModel property, returns when BindingContext is not that
 * type, and runs a command only when its CanExecute allows. Once stkDataList reports
 * TemplateCreated, a transparent spacer label is appended after a short wait.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaZa.ViewModels;
using System.Threading.Tasks;

namespace TorlaZa.Views
{
    /// <summary>
    /// 公車列表
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_2_1_2 : PageBase
    {
        /// <summary>
        /// ViewModel 屬性
        /// </summary>
        private Page_2_1_2_ViewModel viewModel { get { return this.BindingContext as Page_2_1_2_ViewModel; } }

        #region -----===== 建構子 =====-----

        /// <summary>
        /// 建構子
        /// </summary>
        public Page_2_1_2()
        {
            // InitializeComponent builds stkDataList from the XAML, so it must run before the
            // handler is attached or the field would still be null.
            InitializeComponent();
            //監聽 TemplateCreated
            stkDataList.TemplateCreated += StkDataList_TemplateCreated;
        }

        /// <summary>
        /// stkDataList TemplateCreated
        /// </summary>
        private async void StkDataList_TemplateCreated(object sender, EventArgs e)
        {
            // The method is async void, so any exception escaping it could not be caught by a
            // caller; the catch keeps such errors from propagating.
            try
            {
                //先暫停一下
                await Task.Delay(500);
                // Children is the stack's live collection, so anything added here goes after the
                // items the template already produced.
                var baseChildren = this.stkDataList.Children;
                //補一個Lebal來當作空白區域，來遮住底部
                var label = new Label();
                // The spacer's height comes from the "spaceSizeSmallX6" static resource, read
                // through the base class helper.
                label.HeightRequest = GetStaticResourceSize("spaceSizeSmallX6");
                label.BackgroundColor = Color.Transparent;
                // Appended last, the transparent label adds empty space below every list item;
                // each TemplateCreated raise appends one more label.
                baseChildren.Add(label);
            }
            catch (Exception) { }
        }
        #endregion

        #region -----===== 輸入區塊 =====-----

        #region 點擊「地圖」圖示事件
        /// <summary>
        /// 點擊「地圖」圖示事件
        /// </summary>
        private void MapNavigation_Tapped(object sender, EventArgs e)
        {
            // viewModel is a cast of BindingContext, so it is null both when no context is set and
            // when the context is of another type.
            try
            {
                //沒有 VM
                if (viewModel == null)
                { return; }
                //執行指令
                if (viewModel.MapNavigationCommand.CanExecute(null))
                { viewModel.MapNavigationCommand.Execute(null); }
            }
            catch (Exception) { }
        }
        #endregion

        #region 點擊「篩選」圖示事件
        /// <summary>
        /// 點擊「篩選」圖示事件
        /// </summary>
        private void Filter_Tapped(object sender, EventArgs e)
        {
            // Same guard-then-execute pattern, applied to the filter command.
            try
            {
                //沒有VM
                if (viewModel == null)
                { return; }
                //執行指令
                if (viewModel.FilterCommand.CanExecute(null))
                { viewModel.FilterCommand.Execute(null); }
            }
            catch (Exception) { }
        }
        #endregion

        #region 選取訂單 Template
        /// <summary>
        /// 選取訂單 Template
        /// </summary>
        private void Template_2_1_2_TicketOrder_Selected(object sender, EventArgs e)
        {
            // CanExecute is queried with null, while Execute below receives the tapped order.
            try
            {
                //沒有 VM
                if (viewModel == null)
                { return; }
                //執行指令
                if (viewModel.SelectCommand.CanExecute(null))
                {
                    //取得 Template
                    var viewTemplate = sender as Template_2_1_2_TicketOrder;
                    // Only a Template_2_1_2_TicketOrder sender is handled; any other sender leaves
                    // the command unexecuted.
                    if (viewTemplate != null)
                    {
                        //取得訂單票證
                        var orderData = viewTemplate.BindingContext as Page_2_1_2_ViewModel.OrderDataModel;
                        // The order passed is the BindingContext of the tapped template, i.e. the
                        // item that row displays.
                        if (orderData != null)
                        { viewModel.SelectCommand.Execute(orderData); }
                    }
                }
            }
            catch (Exception) { }
        }
        #endregion

        #region 點擊「篩選」Filter Checked
        /// <summary>
        /// 點擊「篩選」Filter Checked
        /// </summary>
        private void View_2_1_2_Filter_Checked(object sender, EventArgs e)
        {
            // Runs the command for a checked filter entry, guarded the same way.
            try
            {
                //沒有VM
                if (viewModel == null)
                { return; }
                //執行指令
                if (viewModel.FilterBusCheckedCommand.CanExecute(null))
                { viewModel.FilterBusCheckedCommand.Execute(null); }
            }
            catch (Exception) { }

        }
        #endregion

        #region 點擊「篩選」Filter SelectAll
        /// <summary>
        /// 點擊「篩選」Filter SelectAll
        /// </summary>
        private void View_2_1_2_Filter_SelectAll(object sender, EventArgs e)
        {
            //沒有VM
            if (viewModel == null)
            { return; }
            //執行指令
            if (viewModel.FilterSelectAllCommand.CanExecute(null))
            { viewModel.FilterSelectAllCommand.Execute(null); }
        }
        #endregion
        #endregion
    }
}
