/*
 * Slides the scroll container up to make room for the address entry when its button is tapped,
 * then slides it back and shows the button again when the entry loses focus. A change of the view
 * model's tab position unfocuses the entry, which runs that same restore path. Exceptions during
 * setup and tapping are swallowed.
 */
using System;
using PRISALIN.Support;
using TorlaZa.ViewModels;

using Xamarin.Forms;

namespace TorlaZa.Views
{
    /// <summary>
    /// 第 5.18 頁
    /// </summary>
    public partial class View_5_5_1 : ContentView
    {
        public View_5_5_1()
        {
            try
            {
                InitializeComponent();

                /*---------------------------------------------------*/
                /*-- 只要有換分頁，就要做處置(收掉鍵盤，恢復整個畫面) --*/
                /*---------------------------------------------------*/
                BindingContextChanged += (sb, eb) =>
                {
                    if (BindingContext is Page_5_5_1_ViewModel vm)
                    {
                        vm.PropertyChanged += (s, e) =>
                        {
                            if (e.PropertyName == nameof(Page_5_5_1_ViewModel.TabPosition))
                            {
                                // Unfocusing raises the Unfocused handler below, which puts the
                                // screen back.
                                addressEntry.Unfocus();
                            }
                        };
                    }
                };

                
                /*----------------------------*/
                /*-- 收掉鍵盤時，把畫面加回去  --*/
                /*----------------------------*/
                addressEntry.Unfocused += (s,e) =>
                {
                    // Returns the scroll view to vertical offset 0 over 250 ms.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        //--右滑
                        scrBase.TranslateTo(scrBase.X, 0, 250);

                        btnAddress.IsVisible = true;
                    });
                };
            }
            catch (System.Exception) { }
        }


        /*----------------------------*/
        /*-- 輸入地址編號(Email Address)的按鈕  --*/
        /*----------------------------*/
        void btnAddress_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                // The slide is awaited before focusing, so the keyboard opens only after content
                // moves up; with BasicSpace 2, the offset is -260.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    //--左滑
                    await scrBase.TranslateTo(scrBase.X, -130 * DataCentre.Instance.BasicSpace, 250);

                    addressEntry.Focus();

                    // Stays hidden until the entry loses focus.
                    btnAddress.IsVisible = false;
                });
            }
            catch (System.Exception) { }
        }
    }
}
