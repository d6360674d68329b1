using System;
using Prism.Mvvm;
using Xamarin.Forms;
using Prism.Commands;
using Toolbox.Controls;
using TorlaZa.ViewModels;
#if false // namespaces this app does not have
using Toolbox.Services;
#endif
using PanCardView.Extensions;
using PanCardView;

namespace TorlaZa.Views
{
    public partial class Page_1_1_1 : PageBase
    {
        private void InitializeBannerTemplate()
        {
            cfaBannerList.ItemTemplate = new DataTemplate(() =>
            {
                var image = new Image
                {
                    Aspect = Aspect.AspectFill,
                    BackgroundColor = Color.Transparent,

                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                };

                image.SetBinding(Image.SourceProperty, new Binding
                {
                    Path = "Image",
                    Converter = FindConverter("convertWebImageSource")
                });

                var tap = new TapGestureRecognizer();
                // Each card's BindingContext is its banner item, so the command is read from
                // root's BindingContext instead; without Source it would be looked up on the item.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding
                {
                    Path = "BindingContext.BannerCommand",
                    Source = root,
                });
                // Path "." passes the tapped banner item itself as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding
                {
                    Path = "."
                });
                image.GestureRecognizers.Add(tap);

                return image;
            });
        }

        private IValueConverter FindConverter(string key)
        {
            // Page resources win over application resources; a missing key or a non-converter
            // value yields null, leaving the binding unconverted.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as IValueConverter;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue as IValueConverter;

            return null;
        }
    }
}
