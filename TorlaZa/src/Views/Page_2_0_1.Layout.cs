using System.CodeDom.Compiler;
using FFImageLoading.Forms;
using Toolbox.Controls;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Internals;

namespace TorlaZa.Views
{
  public partial class Page_2_0_1 : PageBase
  {
    private Map map;
    private ExtEntry entryStartPoint;
    private ExtEntry entryDestination;
    private Button btmMoreStation;
    private Button btnConfirm;

    [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private void InitializeComponent()
    {
      var spaceSizeMicro = (double)FindResource("spaceSizeMicro");
      var tabColor = Color.FromHex("#EDEDED");

      var rootGrid = new Grid { RowSpacing = 0d };
      rootGrid.RowDefinitions.Add(new RowDefinition { Height = (double)FindResource("titleBarHeight") });
      rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

      map = new Map
      {
        InitialCameraUpdate = (CameraUpdate)new Xamarin.Forms.GoogleMaps.Helpers.CameraUpdateConverter().ConvertFromInvariantString("25.0489575, 121.5184589"),
        MyLocationEnabled = false,
        IsShowingUser = false,
        VerticalOptions = LayoutOptions.FillAndExpand
      };
      Grid.SetRow(map, 0);
      Grid.SetRowSpan(map, 2);
      rootGrid.Children.Add(map);

      var navigationBar = new NavigationBar();
      Grid.SetRow(navigationBar, 0);
      rootGrid.Children.Add(navigationBar);

      var selectPinImage = new CachedImage
      {
        HorizontalOptions = LayoutOptions.Center,
        Aspect = Aspect.AspectFit,
        VerticalOptions = LayoutOptions.Center,
        InputTransparent = true
      };
      Grid.SetRowSpan(selectPinImage, 2);
      selectPinImage.SetBinding(VisualElement.HeightRequestProperty, SizeBinding("BasicSpace", "105"));
      selectPinImage.SetBinding(VisualElement.WidthRequestProperty, SizeBinding("BasicSpace", "60"));
      selectPinImage.SetBinding(CachedImage.SourceProperty, "MapSelectPinSource");
      selectPinImage.SetBinding(VisualElement.IsVisibleProperty, "MapSelectPinVisible");
      rootGrid.Children.Add(selectPinImage);

      var positionPanel = new StackLayout { VerticalOptions = LayoutOptions.Start, Spacing = 0d };
      Grid.SetRow(positionPanel, 1);

      var tabGrid = new Grid { Padding = new Thickness(spaceSizeMicro, spaceSizeMicro, spaceSizeMicro, 0d) };
      tabGrid.SetBinding(Grid.RowSpacingProperty, SizeBinding("BasicSpace", "8"));
      tabGrid.SetBinding(Grid.ColumnSpacingProperty, SizeBinding("BasicSpace", "8"));
      tabGrid.SetBinding(VisualElement.WidthRequestProperty, SizeBinding("BasicSpace", "350"));
      tabGrid.SetBinding(VisualElement.IsVisibleProperty, "PositionTabVisible");
      tabGrid.RowDefinitions.Add(SizedRow("6"));
      tabGrid.RowDefinitions.Add(SizedRow("35"));
      tabGrid.RowDefinitions.Add(SizedRow("35"));
      tabGrid.RowDefinitions.Add(SizedRow("7"));
      tabGrid.ColumnDefinitions.Add(SizedColumn("33"));
      tabGrid.ColumnDefinitions.Add(new ColumnDefinition());
      tabGrid.ColumnDefinitions.Add(SizedColumn("53"));

      var backgroundGrid = new Grid
      {
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        ColumnSpacing = 0d,
        RowSpacing = 0d
      };
      Grid.SetRow(backgroundGrid, 0);
      Grid.SetRowSpan(backgroundGrid, 4);
      Grid.SetColumn(backgroundGrid, 0);
      Grid.SetColumnSpan(backgroundGrid, 3);
      backgroundGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      backgroundGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
      backgroundGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

      var topImage = new CachedImage
      {
        Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("bg_main_top"),
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        Aspect = Aspect.Fill
      };
      Grid.SetRow(topImage, 0);
      backgroundGrid.Children.Add(topImage);

      var middleImage = new Image
      {
        Source = (ImageSource)new Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString("bg_main_middle"),
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        Aspect = Aspect.Fill
      };
      Grid.SetRow(middleImage, 1);
      backgroundGrid.Children.Add(middleImage);

      var bottomImage = new CachedImage
      {
        Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("bg_main_bottom"),
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        Aspect = Aspect.Fill
      };
      Grid.SetRow(bottomImage, 2);
      backgroundGrid.Children.Add(bottomImage);
      tabGrid.Children.Add(backgroundGrid);

      var startTabButton = new Button
      {
        BackgroundColor = tabColor,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        CornerRadius = 0,
        CommandParameter = "true"
      };
      startTabButton.SetBinding(Button.CommandProperty, "TabStartingPointCommand");
      tabGrid.Children.Add(startTabButton, 1, 1);

      var startPointText = new ExtEntry
      {
        Placeholder = "出發的地點",
        PlaceholderColor = Color.Gray,
        TextColor = Color.Black,
        VerticalOptions = LayoutOptions.Center,
        HorizontalTextAlignment = TextAlignment.Start,
        BackgroundColor = Color.Transparent,
        InputTransparent = true
      };
      startPointText.SetBinding(Entry.TextProperty, "StartingPointData.PositionName");
      startPointText.SetBinding(Entry.FontSizeProperty, SizeBinding("BasicSpace", "20"));
      startPointText.SetValue(ExtEntry.PaddingProperty, new Thickness(spaceSizeMicro, 0d, 0d, 0d));
      tabGrid.Children.Add(startPointText, 1, 1);

      entryStartPoint = new ExtEntry
      {
        Placeholder = "出發的地點",
        PlaceholderColor = Color.Gray,
        TextColor = Color.Black,
        VerticalOptions = LayoutOptions.Center,
        HorizontalTextAlignment = TextAlignment.Start,
        BackgroundColor = tabColor,
        InputTransparent = true
      };
      entryStartPoint.SetBinding(Entry.FontSizeProperty, SizeBinding("BasicSpace", "20"));
      entryStartPoint.Completed += SearchEntry_Completed;
      entryStartPoint.SetBinding(VisualElement.IsVisibleProperty, "StartPointEntryVisible");
      entryStartPoint.SetValue(ExtEntry.PaddingProperty, new Thickness(spaceSizeMicro, 0d, 0d, 0d));
      tabGrid.Children.Add(entryStartPoint, 1, 1);

      var startIcon = new Image
      {
        HorizontalOptions = LayoutOptions.Start,
        Source = (ImageSource)new Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString("icon_location_start")
      };
      startIcon.SetBinding(VisualElement.WidthRequestProperty, SizeBinding("BasicSpace", "35"));
      startIcon.SetBinding(VisualElement.HeightRequestProperty, SizeBinding("BasicSpace", "35"));
      tabGrid.Children.Add(startIcon, 2, 1);

      var startIconButton = new Button
      {
        BackgroundColor = Color.Transparent,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        CommandParameter = "false"
      };
      startIconButton.SetBinding(Button.CommandProperty, "TabStartingPointCommand");
      tabGrid.Children.Add(startIconButton, 2, 1);

      var destinationTabButton = new Button
      {
        BackgroundColor = tabColor,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        CornerRadius = 0,
        CommandParameter = "true"
      };
      destinationTabButton.SetBinding(Button.CommandProperty, "TabDestinationCommand");
      tabGrid.Children.Add(destinationTabButton, 1, 2);

      var destinationText = new ExtEntry
      {
        Placeholder = "想去的地點",
        PlaceholderColor = Color.Gray,
        TextColor = Color.Black,
        VerticalOptions = LayoutOptions.Center,
        HorizontalTextAlignment = TextAlignment.Start,
        BackgroundColor = Color.Transparent,
        InputTransparent = true
      };
      destinationText.SetBinding(Entry.TextProperty, "DestinationData.PositionName");
      destinationText.SetBinding(Entry.FontSizeProperty, SizeBinding("BasicSpace", "20"));
      destinationText.SetValue(ExtEntry.PaddingProperty, new Thickness(spaceSizeMicro, 0d, 0d, 0d));
      tabGrid.Children.Add(destinationText, 1, 2);

      entryDestination = new ExtEntry
      {
        Placeholder = "想去的地點",
        PlaceholderColor = Color.Gray,
        TextColor = Color.Black,
        VerticalOptions = LayoutOptions.Center,
        HorizontalTextAlignment = TextAlignment.Start,
        BackgroundColor = tabColor,
        InputTransparent = true
      };
      entryDestination.SetBinding(Entry.FontSizeProperty, SizeBinding("BasicSpace", "20"));
      entryDestination.Completed += SearchEntry_Completed;
      entryDestination.SetBinding(VisualElement.IsVisibleProperty, "DestinatioEntryVisible");
      entryDestination.SetValue(ExtEntry.PaddingProperty, new Thickness(spaceSizeMicro, 0d, 0d, 0d));
      tabGrid.Children.Add(entryDestination, 1, 2);

      var destinationIcon = new Image
      {
        HorizontalOptions = LayoutOptions.Start,
        Source = (ImageSource)new Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString("icon_location_finish")
      };
      destinationIcon.SetBinding(VisualElement.WidthRequestProperty, SizeBinding("BasicSpace", "35"));
      destinationIcon.SetBinding(VisualElement.HeightRequestProperty, SizeBinding("BasicSpace", "35"));
      tabGrid.Children.Add(destinationIcon, 2, 2);

      var destinationIconButton = new Button
      {
        BackgroundColor = Color.Transparent,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        CommandParameter = "false"
      };
      destinationIconButton.SetBinding(Button.CommandProperty, "TabDestinationCommand");
      tabGrid.Children.Add(destinationIconButton, 2, 2);
      positionPanel.Children.Add(tabGrid);

      var tipGrid = new Grid
      {
        HorizontalOptions = LayoutOptions.Center,
        VerticalOptions = LayoutOptions.Start,
        Padding = spaceSizeMicro
      };
      tipGrid.SetBinding(VisualElement.IsVisibleProperty, "TipVisible");
      tipGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

      var tipBackground = new ExtButton
      {
        BackgroundColor = new Color(0d, 0d, 0d, 0.6),
        CornerRadius = 10,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill
      };
      tipBackground.SetValue(Button.BorderRadiusProperty, 10);
      tipGrid.Children.Add(tipBackground);

      var tipLabel = new Label
      {
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        TextColor = Color.White,
        FontSize = (double)FindResource("fontSizeMicro"),
        Text = "為了最佳的使用體驗，提醒您我們已清除搜尋\n條件，改為搜尋您附近的車站。",
        HorizontalTextAlignment = TextAlignment.Center,
        VerticalTextAlignment = TextAlignment.Center
      };
      tipGrid.Children.Add(tipLabel);
      positionPanel.Children.Add(tipGrid);

      var stationList = new ExtStackLayout
      {
        Spacing = (double)FindResource("spaceSizeMicroX0Point3"),
        BackgroundColor = Color.Transparent
      };
      stationList.SetBinding(ExtStackLayout.ItemsSourceProperty, "StationList");
      var stationTemplateLoader = new StationItemTemplate { root = this };
      var stationTemplate = new DataTemplate(stationTemplateLoader.LoadDataTemplate);
      stationTemplateLoader.parentValues = new object[] { stationTemplate, stationList, positionPanel, rootGrid, this };
      stationList.SetValue(ExtStackLayout.ItemTemplateProperty, stationTemplate);
      positionPanel.Children.Add(stationList);

      btmMoreStation = new Button
      {
        HorizontalOptions = LayoutOptions.Center,
        BackgroundColor = (Color)FindResource("colorMain"),
        TextColor = Color.White,
        Text = "查看更多"
      };
      btmMoreStation.SetBinding(Button.FontSizeProperty, SizeBinding("BasicFont", "18"));
      btmMoreStation.SetBinding(VisualElement.HeightRequestProperty, SizeBinding("BasicSpace", "50"));
      btmMoreStation.SetBinding(VisualElement.WidthRequestProperty, SizeBinding("BasicSpace", "180"));
      btmMoreStation.Clicked += BtmMoreStation_Clicked;
      btmMoreStation.SetBinding(VisualElement.IsVisibleProperty, "StationListMoreVisible");
      positionPanel.Children.Add(btmMoreStation);

      var cancelButton = new Button
      {
        HorizontalOptions = LayoutOptions.Center,
        BackgroundColor = (Color)FindResource("colorMain"),
        TextColor = Color.White,
        Text = "取消"
      };
      cancelButton.SetBinding(Button.FontSizeProperty, SizeBinding("BasicFont", "18"));
      cancelButton.SetBinding(VisualElement.HeightRequestProperty, SizeBinding("BasicSpace", "50"));
      cancelButton.SetBinding(VisualElement.WidthRequestProperty, SizeBinding("BasicSpace", "180"));
      cancelButton.SetBinding(Button.CommandProperty, "CancelPickStationCommand");
      cancelButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("StationList", converter: (IValueConverter)FindResource("collectionIsAny")));
      positionPanel.Children.Add(cancelButton);
      rootGrid.Children.Add(positionPanel);

      btnConfirm = new Button
      {
        CornerRadius = 0,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.End,
        BackgroundColor = (Color)FindResource("colorMain"),
        TextColor = Color.White,
        Text = "確認"
      };
      Grid.SetRow(btnConfirm, 1);
      btnConfirm.SetBinding(VisualElement.HeightRequestProperty, SizeBinding("BasicSpace", "50"));
      btnConfirm.SetBinding(Button.FontSizeProperty, SizeBinding("BasicFont", "18"));
      btnConfirm.Clicked += BtnConfirm_Clicked;
      btnConfirm.SetBinding(VisualElement.IsVisibleProperty, "ConfirmButtonVisible");
      rootGrid.Children.Add(btnConfirm);

      var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
      NameScope.SetNameScope(this, nameScope);
      RegisterNamedElement(nameScope, "map", map);
      RegisterNamedElement(nameScope, "entryStartPoint", entryStartPoint);
      RegisterNamedElement(nameScope, "entryDestination", entryDestination);
      RegisterNamedElement(nameScope, "btmMoreStation", btmMoreStation);
      RegisterNamedElement(nameScope, "btnConfirm", btnConfirm);

      Content = rootGrid;
    }

    private object FindResource(string key)
    {
      object value;
      if (Resources != null && Resources.TryGetValue(key, out value))
        return value;
      return Application.Current.Resources[key];
    }

    private Binding SizeBinding(string path, string parameter)
    {
      return new Binding(path, converter: (IValueConverter)FindResource("ConvertSize"), converterParameter: parameter);
    }

    private RowDefinition SizedRow(string parameter)
    {
      var row = new RowDefinition();
      row.SetBinding(RowDefinition.HeightProperty, SizeBinding("BasicSpace", parameter));
      return row;
    }

    private ColumnDefinition SizedColumn(string parameter)
    {
      var column = new ColumnDefinition();
      column.SetBinding(ColumnDefinition.WidthProperty, SizeBinding("BasicSpace", parameter));
      return column;
    }

    private static void RegisterNamedElement(INameScope nameScope, string name, Element element)
    {
      nameScope.RegisterName(name, element);
      if (element.StyleId == null)
        element.StyleId = name;
    }
  }
}
