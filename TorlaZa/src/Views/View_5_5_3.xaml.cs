/*
 * A tap on a child view sends that view's ITB_O_0701R_Data item to DeleteCreditCardCommand on this
 * view's Page_5_5_1_ViewModel. If any cast fails, nothing happens.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaZa.Models;
using TorlaZa.ViewModels;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_5_5_3 : ContentView
    {
        #region Constructor
        #region View_5_5_3
        /// <summary>
        /// View_5_5_3
        /// </summary>
        public View_5_5_3()
        {
            // Any exception from InitializeComponent is caught and dropped, so the constructor
            // still returns.
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        #endregion

        #region Event
        #region TapGestureRecognizer_Tapped
        /// <summary>
        /// TapGestureRecognizer點擊事件
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

            try
            {
                // sender is the view that carries the gesture recognizer. Its BindingContext is
                // the tapped item, not this view's view model.
                var item = sender as View;

                if (item != null)
                {
                    var bindingContext = item.BindingContext as ITB_O_0701R_Data;

                    if (bindingContext != null)
                    {
                        //設定ViewModel
                        var viewmodel = this.BindingContext as Page_5_5_1_ViewModel;
                        if (viewmodel != null)
                        {
                            // CanExecute is checked first, so Execute runs only when the command
                            // accepts this item.
                            if (viewmodel.DeleteCreditCardCommand.CanExecute(bindingContext))
                                viewmodel.DeleteCreditCardCommand.Execute(bindingContext);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        #endregion
    }
}
