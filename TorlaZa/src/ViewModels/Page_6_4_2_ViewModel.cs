/*
 * Lists past ticket orders for a six-month window ending at FilterTime and lets the user open one
 * of them. Each appearance, and each change of FilterTime seen in OnPropertyChanged, rewrites
 * DataRangeText and calls RefreshViewData. RefreshViewData asks ApiCentre for 0502 records and
 * turns each record into one display card in TicketData. Disappearing swaps TicketData for an
 * empty collection. Tapping a card passes its raw ITB_O_0502R_Data to Page_6_4_3 under the key
 * "TicketData", and Page_6_4_3 reads it back from that key in its own OnNavigatedTo.
 */
using PRISALIN.Support;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using TorlaZa.Models;
using TorlaZa.ViewModels;
using TorlaZa.Views;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_6_4_2_ViewModel : Page_Base_ViewModel
    {
        public System.Windows.Input.ICommand TicketCommand { get; set; }


        /// <summary>
        /// Holds one display card per order. RefreshViewData replaces the whole list rather than
        /// editing it, so bindings are updated through SetProperty.
        /// </summary>
        private IList<Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData> _TicketData = new List<Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData>();
        public IList<Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData> TicketData
        {
            get => _TicketData;
            set => SetProperty(ref _TicketData, value);
        }

        /// <summary>
        /// Set only after a successful fetch, from whether TicketData ended up holding any cards.
        /// </summary>
        private bool _IsDataEmpty;

        public bool IsDataEmpty
        {
            get => _IsDataEmpty;
            set => SetProperty(ref _IsDataEmpty, value);
        }

        private string _DataRangeText = "";
        public string DataRangeText
        {
            get => _DataRangeText;
            set => SetProperty(ref _DataRangeText, value);
        }

        /// <summary>
        /// Upper end of the query window. It defaults to today, and each change triggers a refetch
        /// through OnPropertyChanged.
        /// </summary>
        private DateTime _FilterTime = DateTime.Today;

        public DateTime FilterTime
        {
            get => _FilterTime;
            set => SetProperty(ref _FilterTime, value);
        }

        public Page_6_4_2_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            // 頁面標題
            Title = "歷史紀錄";

            // 初始化 service
            NavigationService = navigationService;
            PageDialogService = pageDialogService;

            AppearingCommand = new DelegateCommand<object>(async obj =>
            {
                try
                {
                    // The window starts six months before FilterTime. AddMonths clamps the day, so
                    // a FilterTime on the 31st whose month six months earlier has 30 days starts
                    // the window on the 30th. OnPropertyChanged builds the same text.
                    DataRangeText = $"查詢 {this.FilterTime.AddMonths(-6).ToString("yyyy/MM/dd")} 到 {this.FilterTime.ToString("yyyy/MM/dd")} 結果如下";
                    RefreshViewData();
                }
                catch (Exception ex)
                {
                    this.HideLoading();
                }
            });
            DisappearingCommand = new DelegateCommand(() =>
            {

                // Emptying the list here means the next visit shows no old cards until
                // AppearingCommand's refresh returns.
                this.TicketData = new ObservableCollection<Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData>();
            });
            TicketCommand = new DelegateCommand<Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData>(async obj =>
             {
                 try
                 {
                     // Only cards built by RefreshViewData carry an ITB_O_0502R_Data. A card with
                     // any other DataObject makes the tap do nothing.
                     if (obj.DataObject is ITB_O_0502R_Data data)
                     {
                         var tmpPara = new NavigationParameters { { "TicketData", data } };
                         await NavigationService.NavigateAsync(nameof(Page_6_4_3), tmpPara);
                     }
                 }
                 catch (Exception ex)
                 {
                 }
             });
        }

        /// <summary>
        /// Because this is async void, callers cannot await it. The TicketData and IsDataEmpty
        /// setters are the signal that a fetch has finished.
        /// </summary>
        public async void RefreshViewData()
        {
            try
            {
                // The spinner is hidden straight after the await and before the result is checked,
                // so it clears on both the success branch and the toast branch.
                this.ShowLoading();
                // Uses the same six-month window that DataRangeText shows.
                var response = await ApiCentre.Instance.Request0502(this.FilterTime.AddMonths(-6), this.FilterTime, "");
                this.HideLoading();
                // A result of "0" takes the success path. Any other result is shown as a toast,
                // and TicketData keeps its previous cards.
                if (response.result == "0")
                {
                    // Each record becomes one card for the whole order. The card keeps the record
                    // itself in DataObject, which TicketCommand relies on.
                    this.TicketData = response.list.Select(s => new Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData
                    {
                        DataObject = s,
                        StartEndPoint = $"{s.begAreaName}/{s.begStnName} → {s.endAreaName}/{s.endStnName}",
                        BusName = s.compName,
                        BusIcon = s.compLogo,
                        TicketSN = s.saleRecNo,
                        StartPointInfo = new FormattedString()
                        {
                            Spans =
                            {
                                new Span()
                                {
                                    // schTime is parsed three times: for this span, for StartDate
                                    // and for StartTime. Each time its dashes are replaced with
                                    // slashes first, so the "yyyy/MM/dd HH:mm" pattern matches.
                                    // The route label's font stays at 車票起訖文字大小 up to 13
                                    // characters. Above that it scales by 13 / length, so a
                                    // 26-character label gets half that size.
                                    Text = s.schTime.Replace('-','/').GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm") ,
                                    FontSize = 27 * BasicFont,
                                    TextColor = Color.Black,
                                    FontAttributes = FontAttributes.Bold
                                },
                                new Span()
                                {
                                    Text = "出發　　" ,
                                    FontSize = 14 * BasicFont,
                                    TextColor = Color.Black,
                                    FontAttributes = FontAttributes.Bold
                                }
                            }
                        },
                        StartDate = s.schTime.Replace('-', '/').GetDateTime("yyyy/MM/dd HH:mm").ToString("yyyy/MM/dd"),
                        StartTime = s.schTime.Replace('-', '/').GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"),
                        BegStnNote = s.begStnNote,
                        SeatsInfo = s.seatNo,
                        FilterUSB = s.usb,
                        FilterWC = s.wc,
                        FilterWIFI = s.wifi,
                        StartEndPointFontSize = ($"{s.begAreaName}/{s.begStnName} → {s.endAreaName}/{s.endStnName}").Length > 13 ? 車票起訖文字大小 * 13 / ($"{s.begAreaName}/{s.begStnName} → {s.endAreaName}/{s.endStnName}").Length : 車票起訖文字大小,
                        Subtotal = new FormattedString()
                        {
                            Spans =
                            {
                                new Span()
                                {
                                    // The total sums every detail line's TktPrice through GetInt.
                                    // The next span groups ticket kinds by name, so details of
                                    // kinds A, A, B read "(Ax2、Bx1)". Once that joined text
                                    // reaches 14 characters, its font shrinks by 14 / length, so
                                    // 28 characters gives half of 14 * BasicFont.
                                    Text = $"{s.tktDtlList.Sum(sl => sl.TktPrice.GetInt())}元 ",
                                    FontSize = 18 * BasicFont,
                                    TextColor = Color.Black
                                },
                                new Span()
                                {
                                    Text = $"({ string.Join("、", s.tktDtlList.Select(sl => sl.TktKindName).GroupBy(g => g).Select(ss => $"{ss.Key}x{ss.Count()}")) })" ,
                                    FontSize = string.Join("、", s.tktDtlList.Select(sl => sl.TktKindName).GroupBy(g => g).Select(ss => $"{ss.Key}x{ss.Count()}")).Length < 14 ? 14 * BasicFont : 14 * BasicFont * 14 / string.Join("、", s.tktDtlList.Select(sl => sl.TktKindName).GroupBy(g => g).Select(ss => $"{ss.Key}x{ss.Count()}")).Length,
                                    TextColor = Color.Black
                                }
                            }
                        },
                        TicketCount = s.tktDtlList.Count,
                    }).ToList();
                    // Computed from the new list, so a successful response with no records shows
                    // the empty state.
                    this.IsDataEmpty = !this.TicketData.Any();
                }
                else
                {
                    DataCentre.Instance.ToastMessage(response);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Refetches whenever FilterTime changes. The name check keeps the DataRangeText and
        /// TicketData assignments made here from re-entering this branch.
        /// </summary>
        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            try
            {
                if (args.PropertyName == nameof(this.FilterTime))
                {
                    DataRangeText = $"查詢 {this.FilterTime.AddMonths(-6).ToString("yyyy/MM/dd")} 到 {this.FilterTime.ToString("yyyy/MM/dd")} 結果如下";
                    RefreshViewData();
                }
            }
            catch (Exception ex)
            {
            }
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            try
            {
                if (parameters.ContainsKey("PickTicketData"))
                {
                    var data = parameters["PickTicketData"] as ObservableCollection<Page_2_1_3_ViewModel.Page_2_1_3_ViewData>;
                }
            }
            catch (Exception ex)
            {
            }
        }
    }


}
