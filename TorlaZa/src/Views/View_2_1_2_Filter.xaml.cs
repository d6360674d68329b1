/*
 * Relays two control events to outside subscribers: BusOption_Checked raises Checked and
 * SelectAll_Clicked raises SelectAll, each passing the incoming event args with this view as
 * sender.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_2_1_2_Filter : ContentView
    {
        public event EventHandler Checked;
        protected void OnChecked(EventArgs e)
        {
            // With no subscribers, the null check makes this a no-op.
            if (Checked != null) Checked(this, e);
        }
        public event EventHandler SelectAll;
        protected void OnSelectAll(EventArgs e)
        {
            if (SelectAll != null) SelectAll(this, e);
        }

        public View_2_1_2_Filter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nothing is awaited, so this runs synchronously despite being async.
        /// </summary>
        async void BusOption_Checked(object sender, EventArgs e)
        {
            OnChecked(e); 
        }

        void SelectAll_Clicked(object sender, EventArgs e)
        {
            OnSelectAll(e);
        }

    }
}
