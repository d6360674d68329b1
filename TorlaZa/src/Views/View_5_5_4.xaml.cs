/*
 * A content view whose switch handler sends the new state of one toggled setting to a server
 * request. On a result of "0", it stores that state in the shared login info; otherwise it shows
 * the response as a toast.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaZa.ViewModels;
using System.Security.Cryptography;
using Toolbox.Controls;
using TorlaZa.Models;
using PRISALIN.Support;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_5_5_4 : ContentView
    {
        public View_5_5_4 ()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception)
            {
            }
        }

        async void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            View view = sender as View;
            if (view != null)
            {
                ConfigFunctionObject config = view.BindingContext as ConfigFunctionObject;
                // Only the configuration row whose title matches this literal triggers the
                // request; switches on other rows do nothing here.
                if (config != null && config.Title == "訊息通知")
                {
                    // The boolean is sent as the string "1" for on and "0" for off.
                    var response = await ApiCentre.Instance.Request0118(new ITB_O_0118 { notice_status = config.Switch ? "1" : "0" });
                    if (response.result == "0")
                    {
                        DataCentre.Instance.LoginInfo.NotificationStatus = config.Switch;
                    }
                    else
                    {
                        // On failure the stored notification status is left unchanged.
                        DataCentre.Instance.ToastMessage(response);
                    }
                }
            }
        }
    }

}
