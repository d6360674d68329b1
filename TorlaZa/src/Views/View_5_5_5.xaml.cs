/*
 * Code-behind for a compiled-XAML content view that loads its layout when constructed.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class View_5_5_5 : ContentView
	{
		public View_5_5_5()
		{
			try
			{
				// Loads the XAML-defined elements; it must run before any named element is used.
				InitializeComponent();

				this.BindingContextChanged += (s, e) => {
				};
			}
			catch (Exception)
			{
			}
		}
	}
}
