/*
 * Backs a page that shows one activity and the buses serving it. On navigation it takes a title
 * and a category id, requests that category's data, and fills a formatted description, an image,
 * the bus list and the routes of the first bus. Tapping a bus shows its routes and moves the
 * Picked mark, tracked in _curPicked. Tapping a route opens a route-planning page with the route's
 * two end names. Leaving the page empties both lists. The small classes below hold display data
 * for favorites, offers, products and fan posts.
 */
using System;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Display model for a saved trip, whose station labels shrink to fit long names.
    /// </summary>
    public class FavoriteObject : BaseBindableClass
    {
        public string id { get; set; } = "";
        public string Logo { get; set; } = "icon_company_all";

        public string TransportName { get; set; } = "";
        public string RawStartStation { get; set; } = "";
        public string RawEndStation { get; set; } = "";

        public string StartStation { get; set; } = "臺北轉運站";
        public string EndStation { get; set; } = "高雄轉運站";
        public string Time { get; set; } = "12:10";
        public string Date { get; set; } = "2W";
        public bool IsVisible { get; set; } = true;
        public string CompID { get; set; }
        public int StationNameWidth { get; set; } = 8;
        /// <summary>
        /// Keeps fontSizeMicro until the name is longer than StationNameWidth characters, then
        /// scales it down in proportion to the length; with width 8, a 10-character name and a base
        /// of 12 the size is 12 * 8 / 10 = 9.6, and the double cast keeps the fraction.
        /// </summary>
        public double StartStationSize
        {
            get
            {
                if (StartStation.Length > StationNameWidth)
                {
                    return (double)Application.Current.Resources["fontSizeMicro"] * StationNameWidth / StartStation.Length;
                }
                return (double)Application.Current.Resources["fontSizeMicro"];
            }
        }
        /// <summary>
        /// Same scaling as StartStationSize, applied to the end station name.
        /// </summary>
        public double EndStationSize
        {
            get
            {
                if (EndStation.Length > StationNameWidth)
                {
                    return (double)Application.Current.Resources["fontSizeMicro"] * StationNameWidth / EndStation.Length;
                }
                return (double)Application.Current.Resources["fontSizeMicro"];
            }
        }
    }
}
namespace TorlaZa.ViewModels
{  
    /// <summary>
    /// Plain display holders with string defaults, so bindings never receive null for these texts.
    /// </summary>
    public class OfferObject
    {
        public string Image { get; set; } = "";
        public string Name { get; set; } = "";
    }
    public class ProductObject
    {
        public string ID { get; set; }
        public string Image { get; set; } = "";
        public string Name { get; set; } = "";
        public string ViewPrice { get; set; } = "";
        public string ViewPoint { get; set; } = "";
        public string ViewTitle { get; set; } = "";
    }

    public class FansObject
    {
        public string Image { get; set; } = "";
        public string Content { get; set; } = "測試";
    }

    public class Page_1_3_1_ViewModel : Page_Base_ViewModel
    {
        #region ★View顯示屬性繫結
        /// <summary>
        /// Spans are appended to this instance by Request0202 rather than replaced, so the bound
        /// label changes in place.
        /// </summary>
        private FormattedString _activityContent = new FormattedString();
        public FormattedString ActivityContent
        {
            get => _activityContent;
            set => SetProperty(ref _activityContent, value);
        }
        private string _activityImage = "";
        public string ActivityImage
        {
            get => _activityImage;
            set => SetProperty(ref _activityImage, value);
        }

        private ObservableCollection<ITB_O_0202R_Bus> _busList = new ObservableCollection<ITB_O_0202R_Bus>();
        public ObservableCollection<ITB_O_0202R_Bus> BusList
        {
            get => _busList;
            set => SetProperty(ref _busList, value);
        }

        /// <summary>
        /// Routes of whichever bus is selected; it is replaced as a whole each time, never edited
        /// item by item.
        /// </summary>
        private ObservableCollection<ITB_O_0202R_Route> _BusLineList = new ObservableCollection<ITB_O_0202R_Route>();
        public ObservableCollection<ITB_O_0202R_Route> BusLineList
        {
            get => _BusLineList;
            set => SetProperty(ref _BusLineList, value);
        }

        public ICommand BusCommand { get; set; }
        public ICommand LineCommand { get; set; }

        #endregion

        #region ★private property
        /// <summary>
        /// The bus whose Picked flag is set, kept so the next tap can clear it without scanning
        /// BusList.
        /// </summary>
        private ITB_O_0202R_Bus _curPicked;
        #endregion

        #region 建構子
        public Page_1_3_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {            
            NavigationService = navigationService;
            PageDialogService = pageDialogService;

            // New empty collections drop the loaded data when the page disappears; _curPicked
            // still refers to a bus from the old list until the next pick.
            DisappearingCommand = new DelegateCommand(() =>
            {
                try
                {
                    BusList = new ObservableCollection<ITB_O_0202R_Bus>();
                    BusLineList = new ObservableCollection<ITB_O_0202R_Route>();
                }
                catch (Exception) { }
            });
            // Routes are swapped in first, then the previous bus is unmarked before the tapped one
            // is marked, leaving only one highlighted; taps on other object types are ignored.
            BusCommand = new DelegateCommand<object>(obj =>
            {
                if (obj is ITB_O_0202R_Bus bus)
                {
                    BusLineList = bus.routeList.ToObservableCollection();
                    if (_curPicked != null)
                    {
                        _curPicked.Picked = false;
                    }
                    bus.Picked = true;
                    _curPicked = bus;
                }
            });
            // The route's begin and end names are wrapped as position data for the next page; the
            // leading slash makes Prism rebuild the navigation stack from the root, and the call
            // is not awaited.
            LineCommand = new DelegateCommand<object>(obj =>
            {
                if (obj is ITB_O_0202R_Route route)
                {
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("StartingPointData", new PotitionData { PositionName = route._begName });
                    parameters.Add("DestinationData", new PotitionData { PositionName = route._endName });
                    NavigationService.NavigateAsync($"/NavigationPage/Page_1_1_1/Page_2_1_1", parameters);
                }
            });
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            // The title is taken only when the parameter is a string; any other type leaves it
            // unchanged.
            if (parameters.ContainsKey("activity_name"))
            {
                if (parameters["activity_name"] is string param)
                {
                    Title = param;
                }
            }
            // Without a string category_id no request is made and the page keeps its empty
            // content.
            if (parameters.ContainsKey("category_id"))
            {
                if (parameters["category_id"] is string param)
                {
                    Request0202(param);
                }
            }

        }
        #endregion

        #region ★request
        /// <summary>
        /// Shows a loading overlay, awaits the 0202 request and fills the page only when
        /// VerifyResponse accepts the reply; the overlay is hidden on both the accepted and the
        /// rejected path.
        /// </summary>
        private async void Request0202(string id)
        {
            DataCentre.Instance.ShowLoading("","");

            var response = await ApiCentre.Instance.Request0202(id);
            if (await VerifyResponse(response, true))
            {
                // Title in medium black, two line breaks for a blank line, then the content in
                // micro gray.
                ActivityContent.Spans.Add(new Span() { FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeMedium"), Text = response.title, TextColor = Color.Black });
                ActivityContent.Spans.Add(new Span() { Text = Environment.NewLine });
                ActivityContent.Spans.Add(new Span() { Text = Environment.NewLine });
                ActivityContent.Spans.Add(new Span() { FontSize = DataCentre.Instance.GetStaticResourceSize("fontSizeMicro"), Text = response.content, TextColor = Color.Gray });
                ActivityImage = response.image;
                BusList = response.busList.ToObservableCollection();
                // The first bus starts selected so its routes appear without a tap and BusCommand
                // has a previous pick to clear.
                if (BusList.Count > 0)
                {
                    BusList[0].Picked = true;
                    _curPicked = BusList[0];
                }              
                if (response.busList.Count > 0)
                {
                    BusLineList = response.busList[0].routeList.ToObservableCollection();
                }
             
            }

            DataCentre.Instance.HideLoading();
        }
        #endregion
    }
}
