/*
 * A reusable XAML-compiled content view exposing a bindable ICommand, so a parent can bind a
 * command into it.
 */
namespace TorlaZa.Views {
	using System.Windows.Input;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[global::Xamarin.Forms.Xaml.XamlCompilation (global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class View_7_1_1 : global::Xamarin.Forms.ContentView {
		/// <summary>
		/// Registered one-way with a null default, so FunctionCommand stays null until a binding or
		/// setter supplies a command.
		/// </summary>
		public static readonly BindableProperty FunctionCommandProperty = BindableProperty.Create ("FunctionCommand", typeof(ICommand), typeof(global::TorlaZa.Views.View_7_1_1), default(object), BindingMode.OneWay);
		
		public ICommand FunctionCommand {
			get { return (ICommand)GetValue (FunctionCommandProperty); }
			set { SetValue (FunctionCommandProperty, value); }
		}
		
		public View_7_1_1 ()
		{
			// Builds the elements declared in this view's compiled XAML.
			this.InitializeComponent ();
		}
	}
}
