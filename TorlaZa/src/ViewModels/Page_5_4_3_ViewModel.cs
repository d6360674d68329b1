/*
 * Drives a page for editing a favourite bus route: it collects a start and destination station, an
 * optional bus operator, a travel time, a repeat day and a reminder, then submits them with
 * ApiCentre.Request0115 and goes back when the result is "0". Each end of the route is picked with
 * two chained action sheets. SetFromCommand or SetToCommand run with "0" to fetch stations through
 * Request0302 and group them by area with ParseStationAreaList. Picking an area re-executes the
 * same command with "1" to list that area's stations. The choice lives in
 * BeginStationData/EndStationData as area and station names and is mirrored as "area/station" text
 * in StartPoint/Destnation, which OnNavigatedTo can also fill from navigation parameters by
 * splitting names with ParseStationArea.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using TorlaZa.Models;
using TorlaZa.Views;
using Acr.UserDialogs;
using Utility.Toolbox.Extensions;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using static TorlaZa.ViewModels.Page_2_1_1_ViewModel;
using static TorlaZa.ViewModels.Page_6_1_2_ViewModel;

namespace TorlaZa.ViewModels
{
    public class Page_5_4_3_ViewModel : Page_Base_ViewModel
    {
        #region Property
        #region 私用欄位
        /// <summary>
        /// Raw values sent with the route request; each setter below also rebuilds the matching
        /// Choose* label, so these and their labels stay in step only when changed through the
        /// properties.
        /// </summary>
        private string _time = "";
        private string _repeat = "";
        private string _remind = "";
        /// <summary>
        /// Start selection shown before anything is picked: a bold black prefix span plus silver
        /// area and station spans, sized from BasicFont. AreaName and StationName are written only
        /// by the station commands, SwapCommand and OnNavigatedTo.
        /// </summary>
        StationSelection _BeginStationData = new StationSelection()
        {
            AreaPrefix = "從",
            ViewArea = new FormattedString()
            {
                Spans =
                    {
                        new Span { Text = "　從：", TextColor = Color.Black,FontAttributes = FontAttributes.Bold,FontSize = DataCentre.Instance.BasicFont * 16 },
                        new Span { Text = "臺北市", TextColor = Color.Silver,FontSize = DataCentre.Instance.BasicFont * 20 },
                    }
            },
            ViewStation = new FormattedString()
            {
                Spans =
                    {
                        new Span { Text = "臺北轉運站", TextColor = Color.Silver,FontSize = DataCentre.Instance.BasicFont * 20 },
                    }
            },
        };
        /// <summary>
        /// Destination counterpart of _BeginStationData, with the same span layout and the "到"
        /// prefix.
        /// </summary>
        StationSelection _EndStationData = new StationSelection()
        {
            AreaPrefix = "到",
            ViewArea = new FormattedString()
            {
                Spans =
                    {
                        new Span { Text = "　到：", TextColor = Color.Black,FontAttributes = FontAttributes.Bold,FontSize = DataCentre.Instance.BasicFont * 16},
                        new Span { Text = "高雄市", TextColor = Color.Silver,FontSize = DataCentre.Instance.BasicFont * 20},
                    }
            },
            ViewStation = new FormattedString()
            {
                Spans =
                    {
                        new Span { Text = "高雄站", TextColor = Color.Silver,FontSize = DataCentre.Instance.BasicFont * 20},
                    }
            },
        };

        /// <summary>
        /// "area/station" texts for the two ends. An empty value makes ConfirmCommand refuse to
        /// submit, and a non-empty one is passed to Request0302 to query the other end.
        /// </summary>
        private string _StartPoint = "";
        private string _Destnation = "";

        /// <summary>
        /// Display labels, each built as a black title span followed by a value span. The
        /// constructor seeds them with the title only, and the objects are then edited in place
        /// rather than replaced.
        /// </summary>
        private FormattedString _chooseTime = new FormattedString();
        /// <summary>
        /// Operator name used as the key into BusProviderList. After AppearingCommand succeeds,
        /// "所有業者" maps to an empty id, so the request carries no operator.
        /// </summary>
        private string _chooseBus = "所有業者";
        private FormattedString _chooseRepeat = new FormattedString();
        private FormattedString _chooseRemind = new FormattedString();

        /// <summary>
        /// Operator name to operator id, filled when the page appears. Keys are offered in
        /// BusCommand's sheet and the value is what ConfirmCommand sends.
        /// </summary>
        private Dictionary<string, string> _BusProviderList = new Dictionary<string, string>();
        #endregion

        public string Time
        {
            get { return _time; }
            set
            {
                SetProperty(ref _time, value);
                // Rewrites the spans of the existing ChooseTime object instead of assigning a new
                // FormattedString, so ChooseTime itself keeps the same reference; for example Time
                // "08:30" leaves ChooseTime as "時間：" plus "08:30".
                SetFormattedstring(ChooseTime, "時間：", value);
            }
        }
        public string Repeat
        {
            get { return _repeat; }
            set
            {
                SetProperty(ref _repeat, value);
                // Same in-place rebuild for the repeat label, e.g. "重複：" followed by "週一".
                SetFormattedstring(ChooseRepeat, "重複：", value);
            }
        }
        public string Remind
        {
            get { return _remind; }
            set
            {
                SetProperty(ref _remind, value);
                // Same in-place rebuild for the reminder label, e.g. "提醒：" followed by "一天之前".
                SetFormattedstring(ChooseRemind, "提醒：", value);
            }
        }

        /// <summary>
        /// Always an empty string; it is sent to the map page under the key "TypeID".
        /// </summary>
        public string TypeID { get { return ""; } }
        public StationSelection BeginStationData
        {
            get => _BeginStationData;
            set
            {
                SetProperty(ref _BeginStationData, value);
            }
        }
        public StationSelection EndStationData
        {
            get => _EndStationData;
            set
            {
                SetProperty(ref _EndStationData, value);
            }
        }
        public string StartPoint
        {
            get { return _StartPoint; }
            set
            {
                SetProperty(ref _StartPoint, value);
            }
        }

        public string Destnation
        {
            get { return _Destnation; }
            set
            {
                SetProperty(ref _Destnation, value);
            }
        }
        public FormattedString ChooseTime
        {
            get { return _chooseTime; }
            set
            {
                SetProperty(ref _chooseTime, value);
            }
        }
        public string ChooseBus
        {
            get { return _chooseBus; }
            set
            {
                SetProperty(ref _chooseBus, value);
            }
        }
        public FormattedString ChooseRepeat
        {
            get { return _chooseRepeat; }
            set
            {
                SetProperty(ref _chooseRepeat, value);
            }
        }
        public FormattedString ChooseRemind
        {
            get { return _chooseRemind; }
            set
            {
                SetProperty(ref _chooseRemind, value);
            }
        }
        /// <summary>
        /// Replaced wholesale by AppearingCommand each time the page appears, so a failed reload
        /// leaves the previous dictionary in place.
        /// </summary>
        private Dictionary<string, string> BusProviderList
        {
            get => _BusProviderList;
            set
            {
                SetProperty(ref _BusProviderList, value);
            }
        }

        #endregion

        #region Command

        public ICommand MapNavigationCommand { get; set; }
        public ICommand ConfirmCommand { get; set; }
        public ICommand SetFromCommand { get; set; }
        public ICommand SetToCommand { get; set; }
        public ICommand SwapCommand { get; set; }

        public ICommand TimeCommand { get; set; }
        public ICommand BusCommand { get; set; }
        public ICommand RepeatCommand { get; set; }
        public ICommand RemindCommand { get; set; }

        #endregion

        #region 建構子 / 初始化

        /// <summary>
        /// The base constructor takes no services, so the navigation and dialog services are stored
        /// here before any command that uses them is created.
        /// </summary>
        public Page_5_4_3_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base()
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;

            Title = "編輯我的最愛";

            // Seeding only the title span makes the label read "時間：" before a time is chosen;
            // SetFormattedstring later clears and replaces it.
            ChooseTime.Spans.Add(new Span() { FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), Text = "時間：", TextColor = Color.Black });

            ChooseBus = "所有業者";

            ChooseRepeat.Spans.Add(new Span() { FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), Text = "重複：", TextColor = Color.Black });

            ChooseRemind.Spans.Add(new Span() { FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"), Text = "提醒：", TextColor = Color.Black });
            // Runs each time the page appears. ToDictionary throws on a duplicate operator name,
            // and the catch then leaves BusProviderList unchanged. For example, a list holding one
            // entry named "A" with id "7" yields {"A":"7", "所有業者":""}.
            AppearingCommand = new DelegateCommand(async () =>
            {
                try
                {
                    var DataObject = await DataCentre.Instance.BusCompanyList();

                    BusProviderList = DataObject.list.ToDictionary(d => d.name, d => d.id);
                    // Added after the server list is converted; if the server already returned
                    // this name, Add throws and the catch leaves the new dictionary without the
                    // extra entry.
                    BusProviderList.Add("所有業者", ""); //增加一個空值表示沒有就好)
                }
                catch (Exception) { }
            });

            // IsNavigationBusy is set before navigating and cleared only when OnNavigatedTo sees a
            // back navigation, so repeated taps cannot push the map page twice while one
            // navigation is pending.
            MapNavigationCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                    if (!IsNavigationBusy)
                    {
                        IsNavigationBusy = true;

                        NavigationService.NavigateAsync(nameof(Page_2_0_1), new NavigationParameters
                        {
                            { nameof(TypeID), TypeID },
                        });
                    }
                }
                catch (Exception) { }
            });
            // Submits the route. The order is: resolve the operator id, validate both ends, call
            // the API with a loading overlay, show the server's message, then leave only on
            // success.
            ConfirmCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // Names missing from the dictionary, including any choice made before it
                    // loaded, fall back to an empty id, the same value "所有業者" maps to.
                    var busProvider = BusProviderList.ContainsKey(ChooseBus) ? BusProviderList[ChooseBus] : String.Empty;

                    // Validation checks only the StartPoint and Destnation texts, not the area and
                    // station names that are actually sent.
                    if (new [] { StartPoint, Destnation }.Any(a => String.IsNullOrEmpty(a)))
                    {
                        await PageDialogService.DisplayAlertAsync("", "請完整設定收藏路線內容", "確認");
                        return;
                    }

                    ShowLoading();
                    // Each end is sent as "area&station". For example, AreaName "臺北市" and
                    // StationName "臺北轉運站" give "臺北市&臺北轉運站". Null Time, Repeat and Remind are
                    // replaced by empty strings.
                    var DataObject = await ApiCentre.Instance.Request0115(busProvider, Time ?? "", $"{BeginStationData.AreaName}&{BeginStationData.StationName}", $"{EndStationData.AreaName}&{EndStationData.StationName}", Repeat ?? "", Remind ?? "");
                    // The catch below also calls HideLoading, so a failing request does not leave
                    // the overlay showing.
                    HideLoading();
                    
                    // The server message is shown whatever the result; only result "0" pops the
                    // page, otherwise the user stays to correct the input.
                    DataCentre.Instance.ToastMessage(DataObject);
                    if (DataObject.result == "0")
                    {
                        await NavigationService.GoBackAsync();
                    }
                }
                catch (Exception) { HideLoading(); }
            });

            // Two-stage start picker: "0" loads areas and shows them, "1" shows the stations of
            // BeginStationData.AreaName. The area sheet's actions call this command again with
            // "1", which is what links the two sheets.
            SetFromCommand = new DelegateCommand<string>(async (type) =>
            {
                try
                {
                    if (type == "0")
                    {
                        // With no destination chosen, all three query arguments are empty;
                        // otherwise Destnation goes in the third argument, and the begList of the
                        // response is used either way.
                        if (String.IsNullOrEmpty(Destnation))
                        {
                            ShowLoading();
                            var DataObject = await ApiCentre.Instance.Request0302("", "", "");
                            HideLoading();

                            // The fetched list is cached on BeginStationData so the "1" stage can
                            // read the stations of the picked area without another request.
                            BeginStationData.StationDataList = ParseStationAreaList(DataObject.begList);
                        }
                        else
                        {
                            ShowLoading();
                            var DataObject = await ApiCentre.Instance.Request0302("", "", Destnation);
                            HideLoading();

                            BeginStationData.StationDataList = ParseStationAreaList(DataObject.begList);
                        }

                        // An empty dictionary, which includes a failed parse, ends with a toast
                        // instead of an empty sheet.
                        if (BeginStationData.StationDataList.Any())
                        {
                            ActionSheetConfig actions = new ActionSheetConfig()
                            {
                                Options = BeginStationData.StationDataList.Keys.Select(s => new ActionSheetOption(s, () =>
                                {
                                    // Picking an area clears the old station so that area and
                                    // station cannot disagree. StartPoint is left unchanged until
                                    // a station is chosen in the second sheet.
                                    BeginStationData.AreaName = s;
                                    BeginStationData.StationName = string.Empty;
                                    SetFromCommand.Execute("1");
                                })).ToList(),
                                Cancel = new ActionSheetOption("取消", null, null),
                            };
                            UserDialogs.Instance.ActionSheet(actions);
                        }
                        else
                        {
                            DataCentre.Instance.ToastMessage("查無出發點車站");

                        }
                    }
                    else
                    {
                        // The "1" stage reads only the cached list; if the area is empty or not
                        // among the fetched keys, no sheet is shown and nothing changes.
                        if (!string.IsNullOrEmpty(BeginStationData.AreaName) && BeginStationData.StationDataList.ContainsKey(BeginStationData.AreaName))
                        {
                            ActionSheetConfig actions = new ActionSheetConfig()
                            {
                                Options = BeginStationData.StationDataList[BeginStationData.AreaName].Select(s => new ActionSheetOption(s, () =>
                                {
                                    BeginStationData.StationName = s;

                                    // Builds the "area/station" text, e.g. "臺北市/臺北轉運站", which
                                    // SetToCommand then passes to Request0302.
                                    StartPoint = $"{BeginStationData.AreaName}/{BeginStationData.StationName}";
                                })).ToList(),
                                Cancel = new ActionSheetOption("取消", null, null),
                            };
                            UserDialogs.Instance.ActionSheet(actions);
                        }
                    }
                }
                catch (Exception) { }
            });
            // Mirror of SetFromCommand for the destination. It checks StartPoint, passes it as the
            // second query argument and uses endList from the response.
            SetToCommand = new DelegateCommand<string>(async (type) =>
            {
                try
                {
                    if (type == "0")
                    {
                        if (String.IsNullOrEmpty(StartPoint))
                        {
                            ShowLoading();
                            var DataObject = await ApiCentre.Instance.Request0302("", "", "");
                            HideLoading();

                            EndStationData.StationDataList = ParseStationAreaList(DataObject.endList);
                        }
                        else
                        {
                            ShowLoading();
                            var DataObject = await ApiCentre.Instance.Request0302("", StartPoint, "");
                            HideLoading();

                            EndStationData.StationDataList = ParseStationAreaList(DataObject.endList);
                        }

                        if (EndStationData.StationDataList.Any())
                        {
                            ActionSheetConfig actions = new ActionSheetConfig()
                            {
                                Options = EndStationData.StationDataList.Keys.Select(s => new ActionSheetOption(s, () =>
                                {
                                    // Clearing the station before reopening the sheet keeps
                                    // EndStationData from pairing the new area with an old
                                    // station.
                                    EndStationData.AreaName = s;
                                    EndStationData.StationName = string.Empty;
                                    SetToCommand.Execute("1");
                                })).ToList(),
                                Cancel = new ActionSheetOption("取消", null, null),
                            };

                            UserDialogs.Instance.ActionSheet(actions);
                        }
                        else
                        {
                            DataCentre.Instance.ToastMessage("查無目的地車站");
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(EndStationData.AreaName) && EndStationData.StationDataList.ContainsKey(EndStationData.AreaName))
                        {
                            ActionSheetConfig actions = new ActionSheetConfig()
                            {
                                Options = EndStationData.StationDataList[EndStationData.AreaName].Select(s => new ActionSheetOption(s, () => {

                                    EndStationData.StationName = s;

                                    // Destnation gets the same "area/station" form; SetFromCommand
                                    // passes it as the third query argument.
                                    Destnation = $"{EndStationData.AreaName}/{EndStationData.StationName}";
                                })).ToList(),
                                Cancel = new ActionSheetOption("取消", null, null),
                            };
                            UserDialogs.Instance.ActionSheet(actions);
                        }
                    }
                }
                catch (Exception) { }
            });
            // Exchanges the area and station names through two temporaries, then rebuilds both
            // texts. For example, start 臺北市/臺北轉運站 and end 高雄市/高雄站 become start 高雄市/高雄站 and end
            // 臺北市/臺北轉運站.
            SwapCommand = new DelegateCommand(() =>
            {
                try
                {
                    var startArea = BeginStationData.AreaName;
                    var startStation = BeginStationData.StationName;
                    BeginStationData.AreaName = EndStationData.AreaName;
                    BeginStationData.StationName = EndStationData.StationName;
                    EndStationData.AreaName = startArea;
                    EndStationData.StationName = startStation;

                    StartPoint = $"{BeginStationData.AreaName}/{BeginStationData.StationName}";
                    Destnation = $"{EndStationData.AreaName}/{EndStationData.StationName}";
                }
                catch (Exception) { }
            });
            // Time picker with 30-minute steps on a 24-hour clock; cancelling leaves Time
            // unchanged because OnAction sets it only from the result.
            TimeCommand = new DelegateCommand(() =>
            {
                try
                {
                    TimePromptConfig timePromptConfig = new TimePromptConfig();
                    timePromptConfig.OkText = "確認";
                    timePromptConfig.CancelText = "取消";
                    timePromptConfig.IsCancellable = true;
                    timePromptConfig.MinuteInterval = 30;
                    timePromptConfig.Use24HourClock = true;
                    timePromptConfig.AndroidStyleId = 0;
                    timePromptConfig.Title = $"乘車時間";
                    timePromptConfig.OnAction = (result) =>
                    {
                        // SelectedTime is a TimeSpan, and "hh\:mm" gives two-digit hours and
                        // minutes with an escaped colon, so 14 h 30 min becomes "14:30".
                        Time = result.SelectedTime.ToString("hh\\:mm");
                    };
                    UserDialogs.Instance.TimePrompt(timePromptConfig);
                }
                catch (Exception) { }
            });
            // Offers the operator names currently loaded; before AppearingCommand succeeds, the
            // sheet has no options apart from cancel.
            BusCommand = new DelegateCommand(async () =>
            {
                try
                {
                    var names = BusProviderList.Select((s) => { return s.Key; });
                    var busNames = names.ToList();

                    var type = await PageDialogService.DisplayActionSheetAsync("", "取消", null, busNames.ToArray());

                    // The action sheet returns the cancel text for its cancel button and null when
                    // it is dismissed; both keep the current choice.
                    if (type != null && type != "取消")
                    {
                        ChooseBus = type;
                    }
                }
                catch (Exception) { }
            });
            // Offers the seven weekday labels; only one can be picked, and it replaces any earlier
            // Repeat value.
            RepeatCommand = new DelegateCommand(async () =>
            {
                List<string> cities = new List<string>
                {
                    "週一",
                    "週二",
                    "週三",
                    "週四",
                    "週五",
                    "週六",
                    "週日"
                };
                var type = await PageDialogService.DisplayActionSheetAsync("", "取消", null, cities.ToArray());

                if (type != null && type != "取消")
                {
                    Repeat = type;
                }
            });
            // Offers six reminder lead times; the chosen label text is stored and sent unchanged
            // as Remind.
            RemindCommand = new DelegateCommand(async () =>
            {
                List<string> cities = new List<string>
                {
                    "一週之前",
                    "三天之前",
                    "一天之前",
                    "12小時之前",
                    "8小時之前",
                    "3小時之前"
                };

                var type = await PageDialogService.DisplayActionSheetAsync("", "取消", null, cities.ToArray());

                if (type != null && type != "取消")
                {
                    Remind = type;
                }
            });
        }
        #endregion

        /// <summary>
        /// Clears the label and adds a small black title span followed by a medium black value
        /// span, so calling it again replaces the text instead of appending to it.
        /// </summary>
        private void SetFormattedstring(FormattedString formatted, string title, string content)
        {
            formatted.Spans.Clear();
            formatted.Spans.Add(new Span()
            {
                FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeSmall"),
                Text = title,
                TextColor = Color.Black
            });
            formatted.Spans.Add(new Span()
            {
                FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeMedium"),
                Text = content,
                TextColor = Color.Black
            });
        }

        /// <summary>
        /// 將源送進來的車站名稱排列整齊
        /// </summary>
        /// <param name="datas">源</param>
        /// <returns>Key代表區域，Value代表該區域所有車站</returns>
        public Dictionary<string, List<string>> ParseStationAreaList(List<string> datas)
        {
            // The result stays empty when the input is null, because the exception is caught, or
            // when nothing can be parsed. The format is chosen once for the whole list: if any
            // entry has "&", only "&" entries are used; otherwise, if any has "/", only "/"
            // entries are used; otherwise every entry is split at 市 or 縣.
            var res = new Dictionary<string, List<string>>();

            try
            {
                if (datas.Any((a) => a.Contains("&")))
                {
                    // For example, ["臺北市&臺北轉運站", "臺北市&市府", "高雄市&高雄站"] gives {"臺北市": ["臺北轉運站",
                    // "市府"], "高雄市": ["高雄站"]}. Only the text between the first and second separator
                    // is kept as the station, and duplicate stations stay in the list.
                    res = datas
                        .Where(a => a.Contains("&"))
                        .Select(s => new
                        {
                            Area = s.Split('&')[0],
                            Station = s.Split('&')[1]
                        })
                        .GroupBy(g => g.Area)
                        .ToDictionary(k => k.Key, v => v.Select(s => s.Station).ToList());
                }
                else if (datas.Any((a) => a.Contains("/")))
                {
                    res = datas
                        .Where(a => a.Contains("/"))
                        .Select(s => new
                        {
                            Area = s.Split('/')[0],
                            Station = s.Split('/')[1]
                        })
                        .GroupBy(g => g.Area)
                        .ToDictionary(k => k.Key, v => v.Select(s => s.Station).ToList());
                }
                else
                {
                    // Fallback for plain names: the split point is the earliest of 市 or 縣. GetLeft
                    // gets the count up to and including the marker, and GetRight gets the rest,
                    // so the two counts add up to the full length.
                    foreach (var source in datas)
                    {
                        //判斷省市
                        var stationArea = "";
                        var stationName = "";
                        var left = source.IndexOf("市");
                        var right = source.IndexOf("縣");
                        // Markers must sit after index 0 and before the last character. For "臺北市",
                        // 市 is at index 2 but the length is only 3, so no branch splits it; the
                        // final else keeps the whole string as the area with an empty station.
                        if (left > 0 && right < 0 && source.Length > (left + 1)) //有市沒縣
                        {
                            stationArea = source.GetLeft(left + 1);
                            stationName = source.GetRight(source.Length - (left + 1));
                        }
                        else if (right > 0 && left < 0 && source.Length > (right + 1)) //有縣沒市
                        {
                            stationArea = source.GetLeft(right + 1);
                            stationName = source.GetRight(source.Length - (right + 1));
                        }
                        else if (left > 0 && right > 0) //一起存在，判斷誰先
                        {
                            if (left < right && source.Length > (left + 1))
                            {
                                stationArea = source.GetLeft(left + 1);
                                stationName = source.GetRight(source.Length - (left + 1));
                            }
                            else if (left > right && source.Length > (right + 1))
                            {
                                stationArea = source.GetLeft(right + 1);
                                stationName = source.GetRight(source.Length - (right + 1));
                            }
                        }
                        else //都沒有
                        {
                            stationArea = source;
                            stationName = "";
                        }

                        // Stations are grouped under their area in input order, and repeated names
                        // are kept.
                        if (res.ContainsKey(stationArea))
                        {
                            res[stationArea].Add(stationName);
                        }
                        else
                        {
                            res.Add(stationArea, new List<string>() { stationName });
                        }
                    }
                }
            }
            catch (Exception) { }

            return res;
        }

        /// <summary>
        /// Applies the same 市/縣 split as ParseStationAreaList to one name and always returns
        /// exactly one entry. Because of that, callers' Any checks are always true and
        /// FirstOrDefault picks that single pair.
        /// </summary>
        public Dictionary<string, string> ParseStationArea(string source)
        {
            //判斷省市
            var stationArea = "";
            var stationName = "";
            var left = source.IndexOf("市");
            var right = source.IndexOf("縣");
            if (left > 0 && right < 0 && source.Length > (left + 1)) //有市沒縣
            {
                stationArea = source.GetLeft(left + 1);
                stationName = source.GetRight(source.Length - (left + 1));
            }
            else if (right > 0 && left < 0 && source.Length > (right + 1)) //有縣沒市
            {
                stationArea = source.GetLeft(right + 1);
                stationName = source.GetRight(source.Length - (right + 1));
            }
            else if (left > 0 && right > 0) //一起存在，判斷誰先
            {
                if (left < right && source.Length > (left + 1))
                {
                    stationArea = source.GetLeft(left + 1);
                    stationName = source.GetRight(source.Length - (left + 1));
                }
                else if (left > right && source.Length > (right + 1))
                {
                    stationArea = source.GetLeft(right + 1);
                    stationName = source.GetRight(source.Length - (right + 1));
                }
            }
            else //都沒有
            {
                stationArea = source;
                stationName = "";
            }

            return new Dictionary<string, string>() { { stationArea, stationName } };
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Start and destination are read on a fresh navigation and on the way back from the
            // map picker (Page_2_0_1), which also returns a point left unpicked with no name.
            // TicketData is read only for other navigation modes.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
                IsNavigationBusy = false;
            // Only the keys present are applied, so a back navigation carrying just one point
            // leaves the other end as it was.
            if (parameters.GetNavigationMode() == NavigationMode.New || parameters.GetNavigationMode() == NavigationMode.Back) //新的路線
            {
                if (parameters.ContainsKey("StartingPointData"))
                {
                    // The "as" cast gives null for a value of another type, and the
                    // null-conditional check then skips it.
                    var StartingPoint = parameters["StartingPointData"] as PotitionData;
                    if (!string.IsNullOrEmpty(StartingPoint?.PositionName))
                    {
                        StartPoint = StartingPoint.PositionName;

                        // ParseStationArea is called again for each field; every call returns the
                        // same single area/station pair for the same text.
                        if (ParseStationArea(StartPoint).Any())
                        {
                            BeginStationData.AreaName = ParseStationArea(StartPoint).FirstOrDefault().Key;
                            BeginStationData.StationName = ParseStationArea(StartPoint).FirstOrDefault().Value;
                        }
                    }
                }
                if (parameters.ContainsKey("DestinationData"))
                {
                    var Destinarion = parameters["DestinationData"] as PotitionData;
                    if (!string.IsNullOrEmpty(Destinarion?.PositionName))
                    {
                        Destnation = Destinarion.PositionName;

                        if (ParseStationArea(Destnation).Any())
                        {
                            EndStationData.AreaName = ParseStationArea(Destnation).FirstOrDefault().Key;
                            EndStationData.StationName = ParseStationArea(Destnation).FirstOrDefault().Value;
                        }
                    }
                }
            }
            else if (parameters.ContainsKey("TicketData"))
            {
                // Prefills the whole route from a ticket: both ends are split into area and
                // station, and setting Time also rebuilds the ChooseTime label.
                var Destinarion = parameters["TicketData"] as Page_6_1_2_MyTicketData;
                if (Destinarion != null)
                {
                    StartPoint = Destinarion.BegStation;

                    if (ParseStationArea(StartPoint).Any())
                    {
                        BeginStationData.AreaName = ParseStationArea(StartPoint).FirstOrDefault().Key;
                        BeginStationData.StationName = ParseStationArea(StartPoint).FirstOrDefault().Value;
                    }

                    Destnation = Destinarion.EndStation;

                    if (ParseStationArea(Destnation).Any())
                    {
                        EndStationData.AreaName = ParseStationArea(Destnation).FirstOrDefault().Key;
                        EndStationData.StationName = ParseStationArea(Destnation).FirstOrDefault().Value;
                    }

                    Time = Destinarion.StartTime;
                }
            }
        }
    }
}
