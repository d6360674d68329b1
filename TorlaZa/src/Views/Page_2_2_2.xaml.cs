/*
 * Code-behind for a page that forwards taps, selections and filter events from its XAML views to
 * commands on a Page_2_2_2_ViewModel taken from BindingContext. Each handler runs its command only
 * when the view model exists and CanExecute(null) returns true. All handlers except the select-all
 * one swallow any exception. After the list's template is created, a spacer is added below its
 * children.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TorlaZa.ViewModels;
using Toolbox.Controls;
using static TorlaZa.ViewModels.Page_2_1_2_ViewModel;

namespace TorlaZa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Page_2_2_2 : PageBase
	{

        /// <summary>
        /// This re-reads BindingContext on every access and yields null when the context is not a
        /// Page_2_2_2_ViewModel, which is why each handler checks it.
        /// </summary>
        private Page_2_2_2_ViewModel viewModel { get { return BindingContext as Page_2_2_2_ViewModel; } }

        public Page_2_2_2()
		{
			InitializeComponent();

            stkDataList.TemplateCreated += StkDataList_TemplateCreated;
        }

        private async void StkDataList_TemplateCreated(object sender, EventArgs e)
        {
            try
            {
                // After a 500 ms wait, a transparent Label is appended as the last child of
                // stkDataList, with its height taken from the spaceSizeSmallX6 resource, so blank
                // space follows whatever children exist at that moment.
                await Task.Delay(500);
                var oldChild = stkDataList.Children;
                var newChild = new Label()
                {
                    HeightRequest = GetStaticResourceSize("spaceSizeSmallX6"),
                    BackgroundColor = Color.Transparent,
                };
                oldChild.Add(newChild);
            }
            catch (Exception)
            {
            }
        }

        private void MapNavigation_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (viewModel != null)
                {
                    // The map navigation command gets null both for CanExecute and for Execute.
                    if (viewModel.MapNavigationCommand.CanExecute(null))
                    {
                        viewModel.MapNavigationCommand.Execute(null);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void Template_2_1_2_TicketOrder_Selected(object sender, EventArgs e)
        {
            try
            {
                if (viewModel != null)
                {
                    // CanExecute is asked with null, not with the order that is later passed to
                    // Execute.
                    if (viewModel.SelectCommand.CanExecute(null))
                    {
                        var view = sender as Template_2_1_2_TicketOrder;
                        if (view != null)
                        {
                            // The command's parameter is the tapped template's OrderDataModel, and
                            // nothing runs if the sender or its BindingContext has another type.
                            var context = view.BindingContext as OrderDataModel;
                            if (context != null)
                            {
                                viewModel.SelectCommand.Execute(context);
                            }
                        }
                        
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void View_2_1_2_Filter_Checked(object sender, EventArgs e)
        {
            try
            {
                if (viewModel != null)
                {
                    if (viewModel.FilterBusCheckedCommand.CanExecute(null))
                    {
                        viewModel.FilterBusCheckedCommand.Execute(null);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void View_2_1_2_Filter_SelectAll(object sender, EventArgs e)
        {
            // This handler has no try/catch, so an exception thrown by the command propagates to
            // the caller.
            if (viewModel != null)
            {
                if (viewModel.FilterSelectAllCommand.CanExecute(null))
                {
                    viewModel.FilterSelectAllCommand.Execute(null);
                }
            }
        }
    }
}
