/*
 * Page that loads its XAML content, swallowing any error, and sets its own opacity to zero
 * whenever an "ApplinkiOS" message carrying a BaseBindableClass arrives.
 */
using System;
using TorlaZa.Views;
using Utility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    public partial class Page_2_6_1 : PageBase
    {
        public Page_2_6_1()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception)
            {
            }

            MessagingCenter.Subscribe<object, ViewModels.BaseBindableClass>(this, "ApplinkiOS", (s, obj) =>
            {
                try
                {
                    // Opacity zero hides the page from view but does not remove it from the
                    // layout.
                    this.Opacity = 0;
                }
                catch (Exception)
                {
                }
            });
        }
    }
}
