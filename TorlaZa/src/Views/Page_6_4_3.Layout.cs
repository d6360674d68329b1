/*
 * Builds the page's view tree in code: a navigation bar above a scroll view that holds the bound
 * ticket list and an empty-state image and label, shown through IsDataEmpty.
 */
using System.Web;
using TorlaZa.Behaviors;
using TorlaZa.Controllers;
using TorlaZa.Enums;
using TorlaZa.Models;
using TorlaZa.Services;
using TorlaZa.Utilities;
using TorlaZa.ViewModels;
using ToolboxPortable;
using Toolbox.Controls;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Navigation;
using Prism;
using Prism.Commands;
using DLToolkit.Forms.Controls;

namespace TorlaZa.Views
{
    public partial class Page_6_4_3 : PageBase
    {
        #region Singleton

        #endregion

        #region Field

        #endregion

        #region XAML

        private void InitializeComponent()
        {
            var gridBase = new Grid { RowSpacing = 0d };
            gridBase.RowDefinitions.Add(new RowDefinition { Height = GetResource<GridLength>("titleBarHeight") });
            gridBase.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var navigationBar = new NavigationBar();
            Grid.SetRow(navigationBar, 0);
            gridBase.Children.Add(navigationBar);

            scrBase = new ScrollView
            {
                StyleId = "scrBase",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(scrBase, 1);

            var stackBase = new StackLayout { Spacing = GetResource<double>("spaceSizeMicroX0Point3") };

            var ticketList = new ExtStackLayout();
            Grid.SetRow(ticketList, 0);
            ticketList.SetBinding(ExtStackLayout.ItemsSourceProperty, "TicketData");
            var ticketTemplate = new TicketItemTemplate { root = this };
            ticketList.SetValue(ExtStackLayout.ItemTemplateProperty, new DataTemplate(ticketTemplate.LoadDataTemplate));
            stackBase.Children.Add(ticketList);

            var gridEmpty = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                RowSpacing = GetResource<double>("spaceSizeMicro"),
                Padding = GetResource<Thickness>("spaceSizeMediumX1Point5")
            };
            Grid.SetRow(gridEmpty, 1);
            gridEmpty.SetBinding(IsVisibleProperty, "IsDataEmpty");

            var convertSize = GetResource<IValueConverter>("ConvertSize");
            var imageRow = new RowDefinition();
            imageRow.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "195"));
            gridEmpty.RowDefinitions.Add(imageRow);
            var textRow = new RowDefinition();
            textRow.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "25"));
            gridEmpty.RowDefinitions.Add(textRow);

            var imgEmpty = new CachedImage
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.AspectFit,
                Source = ImageSource.FromFile("icon_cart_nostuff")
            };
            Grid.SetRow(imgEmpty, 0);
            gridEmpty.Children.Add(imgEmpty);

            var lblEmpty = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
                Text = "目前您沒有票券",
                TextColor = GetResource<Color>("colorMain"),
                FontSize = GetResource<double>("fontSizeMedium")
            };
            Grid.SetRow(lblEmpty, 1);
            gridEmpty.Children.Add(lblEmpty);

            stackBase.Children.Add(gridEmpty);
            scrBase.Content = stackBase;
            gridBase.Children.Add(scrBase);

            Content = gridBase;
        }

        private T GetResource<T>(string key)
        {
            // Page-level resources win over application-wide ones with the same key; a stored
            // value of another type makes the cast throw.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }

        #endregion
    }
}
