using System;
using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#if __IOS__
using Xamarin.Forms.Platform.iOS;
#endif

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_5_3_2 : ContentView
    {


        public bool IsCollectionControlBusy { set; get; }

        private View_5_3_2 root;


        public View_5_3_2()
        {
            try
            {
                InitializeComponent();


            }
            catch (Exception ex)
            {

            }
        }

        void Tabs_Tapped(object sender, EventArgs e)
        {
            if (this.IsCollectionControlBusy)
                return;

            var view = sender as View;
            if (null != view)
            {
                var viewmodel = this.BindingContext as Page_5_3_1_ViewModel;
                if (null != viewmodel)
                {
                    if (viewmodel.ProductTabsCommand.CanExecute(view.BindingContext))
                        viewmodel.ProductTabsCommand.Execute(view.BindingContext);
                }
            }
        }

        void Detail_Clicked(object sender, EventArgs e)
        {
            try
            {
                var view = sender as View;
                if (null != view)
                {
                    var item = view.BindingContext as OrderStatusData;
                    if (null != item)
                    {
                        var viewmodel = this.BindingContext as Page_5_3_1_ViewModel;
                        if (null != viewmodel)
                        {
                            if (viewmodel.ProductCommand.CanExecute(item))
                                viewmodel.ProductCommand.Execute(item);
                        }
                    }

                }
            }
            catch (Exception ex)
            {

            }
        }



        void StackLayout_TemplateCreated(object sender, EventArgs e)
        {
            try
            {
                IsCollectionControlBusy = false;

            }
            catch (Exception ex)
            {

            }
        }

        void StackLayout_TemplateGenerate(object sender, EventArgs e)
        {
            try
            {
                IsCollectionControlBusy = true;
            }
            catch (Exception ex)
            {

            }
        }

        private sealed partial class OrderCellTemplate
        {
            internal object[] parentValues;
            internal View_5_3_2 root;
        }

        /// <summary>
        /// Loads one order-status tab (see CreateTabItemTemplate).
        /// </summary>
        private sealed class ProductTabItemTemplate
        {
            internal object[] parentValues;
            internal View_5_3_2 root;

            internal object LoadDataTemplate()
            {
                return root.CreateTabItemTemplate().CreateContent();
            }
        }
    }
}
