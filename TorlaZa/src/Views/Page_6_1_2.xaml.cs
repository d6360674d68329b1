using Prism;
using System;
using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AiForms.Layouts;
#if false // namespaces this app does not have
using TorlaZa.Behavior;
#endif

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_6_1_2 : PageBase
    {
        public Page_6_1_2()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception)
            {
            }
        }


        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                View View = sender as View;
                if (View != null)
                {
                    Page_6_1_2_ViewModel ViewModel = this.BindingContext as Page_6_1_2_ViewModel;
                    // The parameter is the tapped view's own BindingContext, the ticket item, not
                    // the page's view model.
                    if (ViewModel != null && ViewModel.TicketCommand.CanExecute(View.BindingContext))
                    {
                        ViewModel.TicketCommand.Execute(View.BindingContext);
                        return;
                    }
                }
                // Reached when the sender is not a View, the page's BindingContext is not a
                // Page_6_1_2_ViewModel, or the command refuses the item. A null sender throws here
                // and is logged by the catch.
                IssueLogWriteLine("TapGestureRecognizer_Tapped CheckFail:" + sender.GetType().Name);
            }
            catch (Exception exc)
            {
                ExcLogWriteLine(exc);
            }
        }

        /// <summary>
        /// An application resource read as T; sizes are stored as double by App.SetupSize.
        /// </summary>
        private static T StaticResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            View View = sender as View;
            if (View != null)
            {
                Page_6_1_2_ViewModel ViewModel = this.BindingContext as Page_6_1_2_ViewModel;
                if (ViewModel != null)
                {
                    // Unlike the tap handler, a refused check is not logged and exceptions are not
                    // caught here.
                    if (ViewModel.TicketCheckCommand.CanExecute(View.BindingContext))
                    {
                        ViewModel.TicketCheckCommand.Execute(View.BindingContext);
                    }
                }
            }
        }
    }

    internal static class ApplyExtension
    {
        /// <summary>
        /// Runs the action on the object and returns it, so a view can be set up inside an
        /// object initializer.
        /// </summary>
        public static T Apply<T>(this T obj, Action<T> action)
        {
            action(obj);
            return obj;
        }
    }
}
