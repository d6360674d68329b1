using Xamarin.Forms.Xaml;
using TorlaZa.Models;
using System;
using System.Diagnostics;
#if false // namespaces this app does not have
using TorlaZa.Helpers;
using TorlaZa.Extentions;
#endif
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.ObjectModel;

namespace TorlaZa.Views
{
#if false // set once, in Page_3_1_2.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_3_1_2 : PageBase
    {
#if false // another app's banner list: this app has no Tool or BannerItem
        public Tool.ObservableCollection<BannerItem> BannerList { get; set; } = new Tool.ObservableCollection<BannerItem>();
#endif
        public Command OpenCommand { get; set; }
#if false // the constructor is Page_3_1_2.xaml.cs's; OnAppearing loads another app's banners (APIMainHelper, Token, Tool, DialogServices, PopAsync)
        public Page_3_1_2()
        {
            InitializeComponent();
            BannerList.CollectionChanged += (s,e) => {
                cfaBannerList.NotifyDataSetChanged();
            };
            OpenCommand = new Command(async (arg) => {
                string url = arg.ToString();
                await Browser.OpenAsync(url);
            });
            BindingContext = this;
#if DEBUG
            Prism.Logging.Logger.Log(GetType().FullName, Prism.Logging.Category.Debug, GetType().Name);
#endif
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                if (BannerList == null || BannerList.Count == 0)
                {
                    var data = await APIMainHelper.GetByEventAsync(Token, "m", cancellationToken: CustomCancellation());
                    ObservableCollection<BannerItem> items = Tool.OdataServices.Models.Transforms.FromCollectionToCollection<OdataServices.ApiService.OpenData.BannerModel, BannerItem>(data);
                    foreach (var item in items)
                    {
                        BannerList.Add(item);
                    }
                    Debug.WriteLine($"data:{BannerList.Count}");
                }
            }
            catch
            {
                _ = DialogServices.OutLossConnectAsync();
                await PopAsync();
            }
            cfaBannerList.NotifyDataSetChanged();
        }
#endif

        private DataTemplate CreateIndicatorTemplate()
        {
            return new DataTemplate(() =>
            {
                var dot = new Toolbox.Controls.IndicatorTintDot();
                dot.SetBinding(Toolbox.Controls.IndicatorTintDot.PositionProperty, new Binding("SelectedIndex", source: cfaBannerList));
                dot.SetBinding(VisualElement.HeightRequestProperty, new Binding("BindingContext.BasicSpace", converter: GetConvertSize(), converterParameter: "10", source: this));
                dot.SetBinding(VisualElement.WidthRequestProperty, new Binding("BindingContext.BasicSpace", converter: GetConvertSize(), converterParameter: "10", source: this));
                dot.SetBinding(Button.BorderWidthProperty, new Binding("BindingContext.BasicSpace", converter: GetConvertSize(), converterParameter: "0.5", source: this));
                dot.SetValue(Button.BorderColorProperty, Color.White);
                dot.SetValue(Toolbox.Controls.IndicatorTintDot.TintCurrentColorProperty, Color.White);
                dot.SetValue(Toolbox.Controls.IndicatorTintDot.TintDefaultColorProperty, Color.Transparent);
                return new ViewCell { View = dot };
            });
        }

        private IValueConverter GetConvertSize()
        {
            object converter = null;
            if (!Resources.TryGetValue("ConvertSize", out converter) && Application.Current != null)
                Application.Current.Resources.TryGetValue("ConvertSize", out converter);
            return converter as IValueConverter;
        }
    }
}
