using PRISALIN.Support;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;
using Toolbox.Interface;
#if false // namespaces this app does not have
using Toolbox.Static;
#endif
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Map screen for picking a start point and a destination. MapPointType decides which of the
    /// two a pick fills, and both are returned to the previous page on back.
    /// </summary>
    public class Page_2_0_1_ViewModel : Page_Base_ViewModel
    {
        /// <summary> 所有可選站點 </summary>
        public List<StationOptionData> FullStationList { get; set; } = new List<StationOptionData>();
        /// <summary> 地圖標點類型列舉 </summary>
        MapPointTypeEnum _MapPointType;
        /// <summary> 說明文字視圖顯示屬性 </summary>
        bool _TipVisible;
        /// <summary> 班次類型編碼 </summary>
        public string TypeID { get; set; } = "";
        /// <summary> 起點位置說明數據 </summary>
        PotitionData _StartingPointData = new PotitionData();
        /// <summary> 終點位置說明數據 </summary>
        PotitionData _DestinationData = new PotitionData();
        /// <summary> 定位設定Tab群視圖顯示 </summary>
        bool _PositionTabVisible = true;
        /// <summary> 出發點輸入框視圖顯示屬性 </summary>
        bool _StartPointEntryVisible;
        /// <summary> 目的地輸入框視圖顯示屬性 </summary>
        bool _DestinatioEntryVisible;
        /// <summary> 確認選點按鈕視圖顯示屬性 </summary>
        bool _ConfirmButtonVisible;
        /// <summary> 地圖選點小紅點視圖顯示屬性 </summary>
        bool _MapSelectPinVisible;
        /// <summary> 地圖選點顯示圖示來源 </summary>
        string _MapSelectPinSource = "icon_location_start_select";
        /// <summary> 預估所在路段候選站牌表 </summary>
        ObservableCollection<StationOptionData> _StationList = new ObservableCollection<StationOptionData>();
        /// <summary> 路段候選站牌表更多顯示按鈕是否顯示 </summary>
        bool _StationListMoreVisible;


        /// <summary> 注視起始Tab命令 </summary>
        public System.Windows.Input.ICommand TabStartingPointCommand { get; set; }
        /// <summary> 注視終點Tab命令 </summary>
        public System.Windows.Input.ICommand TabDestinationCommand { get; set; }
        /// <summary> 取消地圖選站命令 </summary>
        public System.Windows.Input.ICommand CancelPickStationCommand { get; set; }


        #region 屬性

        /// <summary> 地圖標點類型列舉 </summary>
        public MapPointTypeEnum MapPointType
        {
            get
            {
                return _MapPointType;
            }
            set
            {
                SetProperty(ref _MapPointType, value);
            }
        }
        /// <summary> 起點位置說明數據 </summary>
        public PotitionData StartingPointData
        {
            get
            {
                return _StartingPointData;
            }
            set
            {
                SetProperty(ref _StartingPointData, value);
            }
        }
        /// <summary> 終點位置說明數據 </summary>
        public PotitionData DestinationData
        {
            get
            {
                return _DestinationData;
            }
            set
            {
                SetProperty(ref _DestinationData, value);
            }
        }
        /// <summary> 說明文字視圖顯示屬性 </summary>
        public bool TipVisible
        {
            get
            {
                return _TipVisible;
            }
            set
            {
                SetProperty(ref _TipVisible, value);
            }
        }
        /// <summary> 定位設定Tab群視圖顯示 </summary>
        public bool PositionTabVisible
        {
            get
            {
                return _PositionTabVisible;
            }
            set
            {
                SetProperty(ref _PositionTabVisible, value);
            }
        }
        /// <summary> 出發點輸入框視圖顯示屬性 </summary>
        public bool StartPointEntryVisible
        {
            get
            {
                return _StartPointEntryVisible;
            }
            set
            {
                SetProperty(ref _StartPointEntryVisible, value);
            }
        }
        /// <summary> 目的地輸入框視圖顯示屬性 </summary>
        public bool DestinatioEntryVisible
        {
            get
            {
                return _DestinatioEntryVisible;
            }
            set
            {
                SetProperty(ref _DestinatioEntryVisible, value);
            }
        }
        /// <summary> 確認選點按鈕視圖顯示屬性 </summary>
        public bool ConfirmButtonVisible
        {
            get
            {
                return _ConfirmButtonVisible;
            }
            set
            {
                SetProperty(ref _ConfirmButtonVisible, value);
            }
        }
        /// <summary> 地圖選點小紅點視圖顯示屬性 </summary>
        public bool MapSelectPinVisible
        {
            get
            {
                return _MapSelectPinVisible;
            }
            set
            {
                SetProperty(ref _MapSelectPinVisible, value);
            }
        }
        /// <summary> 地圖選點顯示圖示來源 </summary>
        public string MapSelectPinSource
        {
            get
            {
                return _MapSelectPinSource;
            }
            set
            {
                SetProperty(ref _MapSelectPinSource, value);
            }
        }
        /// <summary> 預估所在路段候選站牌表 </summary>
        public ObservableCollection<StationOptionData> StationList
        {
            get
            {
                return _StationList;
            }
            set
            {
                SetProperty(ref _StationList, value);
            }
        }
        /// <summary> 路段候選站牌表更多顯示按鈕是否顯示 </summary>
        public bool StationListMoreVisible
        {
            get
            {
                return _StationListMoreVisible;
            }
            set
            {
                SetProperty(ref _StationListMoreVisible, value);
            }
        }

        #endregion

        /// <summary> 建構式，完成初始化 </summary>
        public Page_2_0_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            // 初始化
            Title = "地圖導覽";
            NavigationService = navigationService;
            PageDialogService = pageDialogService;

            // 綁定命令
            AppearingCommand = new DelegateCommand(async () =>
            {
                // 設定說明文字視圖顯示
                PositionTabVisible = false;
                // The position tabs stay hidden while the tip shows. The tip stays up for five
                // seconds, then the tabs return.
                TipVisible = true;

                // 清除等待圖
                DependencyService.Get<ILodingPageService>().ClearLoading();

                // 依照說明文字視圖顯示時間數秒
                await Task.Delay(5000);

                // 隱藏說明文字視圖 開放
                TipVisible = false;
                PositionTabVisible = true;
                StartPointEntryVisible = false;
                DestinatioEntryVisible = false;
                // Setting the mode also updates MapSelectPinSource through OnPropertyChanged.
                MapPointType = MapPointTypeEnum.StartingPoint;
            });

            BackCommand = new DelegateCommand(() =>
            {
                try
                {
                    NavigationParameters navigationParameters = new NavigationParameters();

                    // Both points start as empty PotitionData and are only replaced with new
                    // instances, so in this class both keys are normally sent. An unpicked point
                    // goes back with an empty name.
                    if (StartingPointData != null)
                        navigationParameters.Add("StartingPointData", StartingPointData);

                    if (DestinationData != null)
                        navigationParameters.Add("DestinationData", DestinationData);

                    NavigationService.GoBackAsync(navigationParameters);
                }
                catch (Exception ex)
                {

                }
            });

            // tabVisible must parse as a bool ("True" or "False", case-insensitive). Anything else
            // throws after MapPointType has already switched, so the other view flags keep their
            // old values.
            TabStartingPointCommand = new DelegateCommand<string>((tabVisible) =>
            {
                try
                {
                    // 設定選擇出發點標點記
                    MapPointType = MapPointTypeEnum.StartingPoint;
                    PositionTabVisible = bool.Parse(tabVisible);
                    MapSelectPinVisible = true;
                    StartPointEntryVisible = true;
                    DestinatioEntryVisible = false;
                }
                catch (Exception ex)
                {

                }
            });

            // Same parsing rule as the start tab: a bad tabVisible leaves MapPointType set to
            // Destination and the other flags unchanged.
            TabDestinationCommand = new DelegateCommand<string>((tabVisible) =>
            {
                try
                {
                    // 設定選擇目的地標點記
                    MapPointType = MapPointTypeEnum.Destination;
                    PositionTabVisible = bool.Parse(tabVisible);
                    MapSelectPinVisible = true;
                    StartPointEntryVisible = false;
                    DestinatioEntryVisible = true;
                }
                catch (Exception ex)
                {

                }
            });

            // The parameter is ignored. Both the full and the shown candidate lists are replaced,
            // so a later search starts empty.
            CancelPickStationCommand = new DelegateCommand<string>((tabVisible) =>
            {
                try
                {
                    // 設定地圖選站結束
                    PositionTabVisible = true;
                    MapSelectPinVisible = false;
                    StartPointEntryVisible = false;
                    DestinatioEntryVisible = false;
                    // 清空候選站
                    FullStationList = new List<StationOptionData>();
                    StationList = new ObservableCollection<StationOptionData>();
                }
                catch (Exception ex)
                {

                }
            });
        }
        /// <summary>  標記紅點指定位置後搜尋站牌 </summary>
        public async void SearchPinStation(Position position)
        {
            // The name of the point being picked is sent empty, and the other point's name is
            // passed as it stands. Results are sorted by distance and only the first three are
            // shown. StationListMoreVisible is true only when more than three stations came back;
            // for example, with 5 results it shows 3 and the more button.
            try
            {
                // 顯示等待
                ShowLoading("", "", true);
                // 隱藏
                MapSelectPinVisible = false;
                // 搜尋站牌
                ITB_O_0402R iTB_O_0402R = await ApiCentre.Instance.Request0402(TypeID, position.Latitude.ToString(), position.Longitude.ToString(),
                    StartPointEntryVisible ? "" : StartingPointData?.PositionName, DestinatioEntryVisible ? "" : DestinationData?.PositionName);

                // 存選單站點
                FullStationList = iTB_O_0402R.list.OrderBy(o => o.distance.GetDouble()).Select(s => new StationOptionData
                {
                    StationObject = s,
                    Latitude = s.latitude.GetDouble(),
                    Longitude = s.longitude.GetDouble(),
                    StationName = s.areaName + s.stnName,
                    Distance = s.distance,
                    StationInfo = new FormattedString
                    {
                        Spans = {
                                new Span
                                {
                                    // The span shows only stnName, while StationName also puts
                                    // areaName in front. Sizes scale with BasicFont, so a
                                    // BasicFont of 1 gives 20 for the name and 14 for the
                                    // distance.
                                    Text = s.stnName,
                                    FontSize = DataCentre.Instance.BasicFont * 20,
                                },
                                new Span
                                {
                                    Text = "("+ s.distance + "km)",
                                    FontSize = DataCentre.Instance.BasicFont * 14,
                                }
                            }
                    }
                }).ToList();

                // 僅顯示部分
                StationList = FullStationList.Take(3).ToList().ToObservableCollection();

                // 判斷是否隱藏更多按鈕
                StationListMoreVisible = !(FullStationList.Count == StationList.Count);
                // Reached only when the request and the mapping both succeed.
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                MapSelectPinVisible = true;
            }
        }

        /// <summary> 當前模式選取完點 </summary>
        public bool SetPointData(Position position, MapPointTypeEnum type, string positionName)
        {
            try
            {
                // None or any unknown value stores nothing and returns false.
                switch (type)
                {
                    case MapPointTypeEnum.StartingPoint:
                        // A new PotitionData is assigned rather than editing the old one, because
                        // PotitionData's own properties raise no change events. Only replacing the
                        // object fires StartingPointData and updates the confirm button.
                        StartingPointData = new PotitionData
                        {
                            Position = position,
                            Type = type,
                            PositionName = positionName
                        };
                        // 清除上次查詢結果
                        StationList = new ObservableCollection<StationOptionData>();
                        return true;
                    // Same as the start point: a new instance is stored so the change event fires
                    // and the shown candidates are cleared.
                    case MapPointTypeEnum.Destination:
                        DestinationData = new PotitionData
                        {
                            Position = position,
                            Type = type,
                            PositionName = positionName
                        };
                        // 清除上次查詢結果
                        StationList = new ObservableCollection<StationOptionData>();
                        return true;
                    case MapPointTypeEnum.None:
                    default:
                        return false;

                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }


        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // Base runs first, so listeners see the changed property before the derived values are
            // updated.
            base.OnPropertyChanged(args);

            try
            {
                // Each SetProperty in this class comes back through here, so the confirm button is
                // re-evaluated whenever either point or the pin changes. && binds tighter than ||,
                // so the button shows if the pin is visible, or if either point has a non-empty
                // name. Setting ConfirmButtonVisible or MapSelectPinSource re-enters this method
                // under another name, so it does not loop.
                if (args.PropertyName == nameof(StartingPointData) || args.PropertyName == nameof(DestinationData) || args.PropertyName == nameof(MapSelectPinVisible))
                // 顯示確認按鈕
                ConfirmButtonVisible = MapSelectPinVisible || StartingPointData != null && !string.IsNullOrEmpty(StartingPointData.PositionName) || DestinationData != null && !string.IsNullOrEmpty(DestinationData.PositionName);
                else if (args.PropertyName == nameof(MapPointType))
                MapSelectPinSource = MapPointType.GetDescription();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary> OnNavigatedTo的動作 </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // TypeID changes only when the parameter is a string. Otherwise it keeps its value,
            // which starts as empty and is sent with every station search.
            base.OnNavigatedTo(parameters);

            try
            {

                // 有收到前頁班次類型編碼
                if (parameters.ContainsKey("TypeID"))
                    if (parameters["TypeID"] is string typeID)
                        TypeID = typeID;
            }
            catch (Exception ex)
            {

            }
        }
    }


    // 位置數據
    public class PotitionData : BindableBase
    {
        // 點位
        public Position Position { get; set; }
        // 說明
        public string PositionName { get; set; } = string.Empty;
        // 標點類型
        public MapPointTypeEnum Type { get; set; }
    }

    /// <summary>
    /// One candidate station. Only StationInfo raises change notification.
    /// </summary>
    public class StationOptionData : BaseBindableClass
    {
        /// <summary>
        /// Holds the raw API list item behind this option.
        /// </summary>
        public object StationObject { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string StationName { get; set; }
        public string Distance { get; set; }
        /// <summary>
        /// An empty string converts implicitly to an empty FormattedString.
        /// </summary>
        FormattedString _StationInfo = "";
        public FormattedString StationInfo
        {
            get
            {
                return _StationInfo;
            }
            set
            {
                SetProperty(ref _StationInfo, value);
            }
        }
    }
}
