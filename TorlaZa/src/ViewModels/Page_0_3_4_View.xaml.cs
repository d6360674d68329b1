/*
 * Backs a page that shows either one message passed in by navigation or a list of bus companies
 * with contract links. OnNavigatedTo picks the path: a MessageData parameter sets ViewMode, Title
 * and either Info or Url; without it, RefreshData fetches companies once and GetFilterCellViewData
 * packs them into rows of three. ContractCommand moves from the starting mode 0 to web mode 2.
 * BackCommand either leaves the page or returns to mode 0.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Views;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_0_3_4_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// Set from a message link or by ContractCommand, and cleared to empty HTML by Back.
        /// </summary>
        WebViewSource _Url;
        public WebViewSource Url { get => _Url; set => SetProperty(ref _Url, value); }

        public string Info { get => _Info; set => SetProperty(ref _Info, value); }
        private string _Info = "";

        /// <summary>
        /// Values set here: 0 is the starting state that Back returns to, 1 shows the text in Info,
        /// and 2 shows web content from Url.
        /// </summary>
        int _ViewMode;
        public int ViewMode { get => _ViewMode; set => SetProperty(ref _ViewMode, value); }

        /// <summary>
        /// When true, Back leaves the page instead of returning to mode 0.
        /// </summary>
        public bool IsPureMessage { get; set; }

        public ObservableCollection<BusCompany_FilterCellViewData> BusCompanyList { get => _BusCompanyList; set => SetProperty(ref _BusCompanyList, value); }
        ObservableCollection<BusCompany_FilterCellViewData> _BusCompanyList = new ObservableCollection<BusCompany_FilterCellViewData>();

        public ICommand ContractCommand { get; set; }

        public Page_0_3_4_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;

            // Clearing Info and Url on return to mode 0 keeps old content from showing when
            // another view mode is opened later.
            BackCommand = new DelegateCommand(() =>
            {
                if (ViewMode == 0 || IsPureMessage)
                {
                    NavigationService.GoBackAsync();
                    return;
                }

                ViewMode = 0;
                Info = string.Empty;
                Url = new HtmlWebViewSource() { Html = "" };
            });

            ContractCommand = new DelegateCommand<Models.ITB_O_0408R_Data>((obj) =>
            {
                ViewMode = 2;
                Url = obj.link;
            });
        }

        /// <summary>
        /// The method is async void, so callers can't await it, and any failure is swallowed, which
        /// leaves the list unchanged.
        /// </summary>
        public async void RefreshData()
        {
            try
            {
                // A non-empty list means the data was already fetched, so coming back to this page
                // sends no second request.
                if (BusCompanyList.Any())
                {
                    return;
                }

                var result = await PRISALIN.Support.ApiCentre.Instance.Request0408();

                // Tag keeps the whole API record for each company, next to the id, logo and name
                // copied out of it.
                BusCompanyList = GetFilterCellViewData((from s in result.list
                                                        select new BusCompany_FilterCellData
                                                        {
                                                            id = s.compId,
                                                            logo = s.compLogo,
                                                            name = s.compName,
                                                            Tag = s
                                                        }).ToList());
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Fills the three slots of a row in order before starting a new row. For example, 7 items
        /// give the rows [0,1,2], [3,4,5] and [6,null,null]. Empty input gives an empty collection.
        /// </summary>
        ObservableCollection<BusCompany_FilterCellViewData> GetFilterCellViewData(List<BusCompany_FilterCellData> dataList)
        {
            var viewData = new ObservableCollection<BusCompany_FilterCellViewData>();

            try
            {
                foreach (var s in dataList)
                {
                    // A new row starts when there are no rows yet or the last row's third slot is
                    // already filled.
                    if (!viewData.Any() || viewData.LastOrDefault().Data_2 != null)
                    {
                        var temp = new BusCompany_FilterCellViewData
                        {
                            Data_0 = s
                        };
                        viewData.Add(temp);
                        continue;
                    }

                    if (viewData.LastOrDefault().Data_1 == null)
                    {
                        viewData.LastOrDefault().Data_1 = s;
                        continue;
                    }

                    if (viewData.LastOrDefault().Data_2 == null)
                    {
                        viewData.LastOrDefault().Data_2 = s;
                        continue;
                    }
                }
            }
            catch (Exception)
            {
                // On any failure the caller gets an empty collection, not a partly filled one.
                viewData = new ObservableCollection<BusCompany_FilterCellViewData>();
            }

            return viewData;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            try
            {
                if (parameters.ContainsKey("MessageData"))
                {
                    // If the parameter exists but is not this type, the code falls through to the
                    // company-list path.
                    var tempData = parameters["MessageData"] as Models.ITB_O_0208R_Data;
                    if (tempData != null)
                    {
                        if (tempData.category == "1")
                        {
                            ViewMode = 1;
                            Info = tempData.content;
                            Title = tempData.title;
                        }
                        else if (tempData.category == "2")
                        {
                            ViewMode = 2;
                            Url = tempData.link;
                            Title = tempData.title;
                        }
                        // Set even when the category is neither "1" nor "2", in which case
                        // ViewMode stays unchanged.
                        IsPureMessage = true;
                        return;
                    }
                }

                // Without a message, the company list is shown under a fixed title.
                Title = "業者運送契約";
                RefreshData();
            }
            catch (Exception)
            {

            }
        }
    }
}
