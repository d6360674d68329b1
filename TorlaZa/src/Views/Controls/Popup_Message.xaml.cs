/*
 * Shows a popup with a message and up to two buttons, and raises Confirmed or Cancled for the
 * button pressed before closing itself. The constructor sets up the buttons and keeps the message,
 * which is copied into the label only when the page appears.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.Views.Controls
{
    /// <summary>
    /// Popup_Message.xaml
    /// </summary>
    public partial class Popup_Message : Rg.Plugins.Popup.Pages.PopupPage
    {
        public event EventHandler Confirmed;

        protected void OnConfirmed(EventArgs e)
        {
            Confirmed?.Invoke(this, e);
        }

        public event EventHandler Cancled;

        protected void OnCancled(EventArgs e)
        {
            Cancled?.Invoke(this, e);
        }

        string _description = "";

        public Popup_Message(string description, string confirm = "", string cancel = "")
        {
            try
            {
                InitializeComponent();

                // Button setup is queued onto the UI thread, so it may run after the constructor
                // has returned rather than inline.
                Device.BeginInvokeOnMainThread(() =>
                {
                    btnConfirm.IsVisible = confirm.IsAny();
                    btnCancel.IsVisible = cancel.IsAny();

                    // An empty or null caption leaves the button's text as defined in the XAML.
                    if (!string.IsNullOrEmpty(confirm))
                    {
                        btnConfirm.Text = confirm;
                    }

                    if (!string.IsNullOrEmpty(cancel))
                    {
                        btnCancel.Text = cancel;
                    }
                });
            }
            catch (Exception)
            { }

            _description = description;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Applied on every appearance from the text kept by the constructor.
            descriptionLabel.Text = _description;
        }

        async void OnConfirmClick(object sender, EventArgs e)
        {
            // Subscribers are told before the popup is popped, while it is still on the navigation
            // stack, and receive null event args.
            OnConfirmed(null);
            await Navigation.PopPopupAsync();
        }

        async void OnCancelClick(object sender, EventArgs e)
        {
            OnCancled(null);
            await Navigation.PopPopupAsync();
        }
    }
}
