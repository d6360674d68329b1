/*
 * Relays events from this filter view's inner controls to outside subscribers: two private
 * handlers forward their event args to the public Checked and SelectAll events.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_2_1_1_BusCompanyFilter : ContentView
    {
        public event EventHandler Checked;
        protected void OnChecked(EventArgs e)
        {
            // With no subscribers the event is skipped.
            if (Checked != null)
            {
                Checked(this, e);
            }
        }

        public event EventHandler SelectAll;
        protected void OnSelectAll(EventArgs e)
        {
            if (SelectAll != null)
            {
                SelectAll(this, e);
            }
        }

        public View_2_1_1_BusCompanyFilter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the original args through unchanged, but subscribers get this view as the sender,
        /// not the inner control.
        /// </summary>
        void BusOption_Checked(System.Object sender, System.EventArgs e)
        {
            OnChecked(e);
        }

        void SelectAll_Clicked(System.Object sender, System.EventArgs e)
        {
            OnSelectAll(e);
        }
    }
}
