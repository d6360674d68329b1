/*
 * Code-behind for a page that limits its date picker to a 60-day window and runs bound view-model
 * commands on a map tap and a search click, ignoring any exception they raise.
 */
using System;
using TorlaZa.ViewModels;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_2_2_1 : PageBase
    {
        /// <summary>
        /// This is null when BindingContext is not this view-model type, so the handlers then throw
        /// inside their try blocks and do nothing.
        /// </summary>
        private Page_2_2_1_ViewModel viewModel { get => BindingContext as Page_2_2_1_ViewModel; }

        public Page_2_2_1()
        {
            InitializeComponent();
            // The earliest selectable date is today and the latest is 60 days after it.
            pikDate.MinimumDate = DateTime.Today;
            pikDate.MaximumDate = DateTime.Today.AddDays(60);
        }

        void MapNavigation_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (viewModel.MapNavigationCommand.CanExecute(null))
                {
                    viewModel.MapNavigationCommand.Execute(null);
                }
            }
            catch (Exception)
            {
            }
        }

        void SearchSend_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (viewModel.SendSearchCommand.CanExecute(null))
                {
                    viewModel.SendSearchCommand.Execute(null);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
