using System;
using Utility.Toolbox.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#if false // namespaces this app does not have
using TorlaZa.Utilities;
#endif
using TorlaZa.ViewModels;
#if false // namespaces this app does not have
using TorlaZa.ViewModels.Base;
#endif

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_3_3_2 : PageBase
    {
        /// <summary>
        /// Only the two template handlers below set this. While it is true, Tab_Clicked does
        /// nothing.
        /// </summary>
        public bool IsCollectionControlBusy { get; set; }

        public Page_3_3_2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 頁面切換
        /// </summary>
        private void Tab_Clicked(object sender, EventArgs e)
        {
            // Tab taps are dropped while the list is being rebuilt. StackLayout_TemplateGenerate
            // raises the flag and StackLayout_TemplateCreated clears it.
            if (IsCollectionControlBusy)
                return;

            if (sender is View view)
            {
                if (view.BindingContext is string item)
                {
                    // The tab's binding context holds its position as a string, parsed with
                    // GetInt.
                    if (BindingContext is Page_3_3_2_ViewModel vModel)
                        vModel.TabPosition = item.GetInt();
                }
            }
        }

        /// <summary>
        /// 箭頭鍵
        /// </summary>
        private void Expand_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is View view)
                    if (view.BindingContext is OrderStatusData item)
                        item.IsExpand = !item.IsExpand;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 查看路線
        /// </summary>
        private void Detail_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is View view)
                {
                    if (view.BindingContext is OrderStatusData item)
                    {
                        if (BindingContext is Page_3_3_2_ViewModel vModel)
                        {
                            // CanExecute is checked first so the command's own rules decide
                            // whether details open.
                            if (vModel.OrderDetailCommand.CanExecute(item))
                                vModel.OrderDetailCommand.Execute(item);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 控制項可交互
        /// </summary>
        private void StackLayout_TemplateCreated(object sender, EventArgs e)
        {
            try
            {
                // This must follow every generate, or tab taps stay ignored for the life of the
                // page.
                IsCollectionControlBusy = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 控制項不可交互
        /// </summary>
        private void StackLayout_TemplateGenerate(object sender, EventArgs e)
        {
            try
            {
                IsCollectionControlBusy = true;
            }
            catch (Exception)
            {
            }
        }
    }
}
