/*
 * Shows the details for one station floor. It receives a floor record under FloorIndex and shows
 * that record's title at once. It then fetches the floor details by the record's id and replaces
 * the title with the fetched one.
 */
using PRISALIN.Support;
using Prism.Navigation;
using Prism.Services;
using System;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_4_2_2_ViewModel : Page_Base_ViewModel
    {
        private Models.ITB_O_0205R_Data _FloorIndex;
        public Models.ITB_O_0205R_Data FloorIndex
        {
            get { return _FloorIndex; }
            set { SetProperty(ref _FloorIndex, value); }
        }

        private Models.ITB_O_0206R _FloorInfo;
        public Models.ITB_O_0206R FloorInfo
        {
            get { return _FloorInfo; }
            set { SetProperty(ref _FloorInfo, value); }
        }

        public System.Windows.Input.ICommand WebSiteCommand { get; set; }

        public Page_4_2_2_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base()
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "業者簡介";
            AppearingCommand = new Prism.Commands.DelegateCommand<object>(async obj =>
            {
            });
        }

        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                if (parameters.ContainsKey("FloorIndex"))
                {
                    var _data = parameters["FloorIndex"] as Models.ITB_O_0205R_Data;
                    if (_data != null)
                    {
                        FloorIndex = _data;
                        // The passed title shows while the request runs, so the page has a title
                        // at once; the fetched title replaces it after the request.
                        Title = _data.title;
                        ShowLoading();
                        FloorInfo = await ApiCentre.Instance.Request0206(_data.id);
                        HideLoading();
                        Title = FloorInfo.title;
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
