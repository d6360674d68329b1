using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaZa.ViewModels;
#if false // namespaces this app does not have
using static TorlaZa.Define;
#endif

namespace TorlaZa.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class View_5_6_1 : ContentView {
		public View_5_6_1 () {
			InitializeComponent();
		}
		private void Phone_Tapped(object sender, EventArgs e) {
			// Must match the number shown in the XAML.
			Device.OpenUri(new Uri("tel:(02)5550-0100"));
		}

		private void Mail_Tapped(object sender , EventArgs e ) {
			try {
				Page_5_6_1_ViewModel viewModel = BindingContext as Page_5_6_1_ViewModel;

				// Does nothing unless the binding context is a Page_5_6_1_ViewModel whose report
				// command can run.
				if ( viewModel != null && viewModel.ReportCommand.CanExecute(null) ) {
					viewModel.ReportCommand.Execute(null);
				}
			}
			catch ( Exception ) {
			}
		}
	}
}
