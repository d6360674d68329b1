/*
 * Shows a popup with an optional message and description, and raises Confirmed when its button is
 * clicked, leaving closing and any follow-up to subscribers.
 */
using System;

using TorlaZa.Models;
using TorlaZa.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Popup_6_2_2 : PopupPage
    {
        protected void OnConfirmed(System.EventArgs e)
        {
            // With no subscribers, the click is silently ignored.
            Confirmed?.Invoke(this, e);
        }

        public event EventHandler Confirmed;

        public Popup_6_2_2(string message="", string description="")
        {
            // Must run first so the labels exist before their text is set.
            InitializeComponent();
            BindingContext = new Page_Base_ViewModel();

            //顯示訊息
            if (!string.IsNullOrEmpty(message))
            {
                // Null or empty arguments keep the label's XAML text.
                lblMessage.Text = message;
            }

            //顯示訊息
            if (!string.IsNullOrEmpty(description))
            {
                lblDescription.Text = description;
            }
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            OnConfirmed(e);
        }
    }
}
