/*
 * Frequently asked questions page. Every OnNavigatedTo calls RefreshAQData, which shows a loading
 * indicator and requests the list through Request0407. When the result is "0", it replaces QAList
 * and sets IsDataEmpty. Otherwise it toasts the response.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;
using TorlaZa.Views;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_5_7_3_ViewModel : Page_Base_ViewModel
    {
        private ObservableCollection<ITB_O_0407R_Data> _QAList = new ObservableCollection<ITB_O_0407R_Data>();
        public ObservableCollection<ITB_O_0407R_Data> QAList
        {
            get
            {
                return _QAList;
            }
            set
            {
                SetProperty(ref _QAList, value);
            }
        }

        private bool _IsDataEmpty = false;
        public bool IsDataEmpty
        {
            get
            {
                return _IsDataEmpty;
            }
            set
            {
                SetProperty(ref _IsDataEmpty, value);
            }
        }



        public Page_5_7_3_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "常見問題";

            AppearingCommand = new DelegateCommand(async () =>
            {
               
            });

        }
        /// <summary>
        /// 更新常見問題
        /// </summary>
        public async void RefreshAQData()
        {
            // Because the method is async void, callers cannot await it or catch its errors. This
            // try block is what handles them.
            try
            {
                ShowLoading("", "", true);
                var response = await ApiCentre.Instance.Request0407();
                // The indicator is hidden before the result is examined, so it closes on both the
                // success and the failure path.
                HideLoading();
                if (response.result == "0")
                {
                    QAList = response.list.ToObservableCollection();
                    // This becomes true when the server returns an empty list, letting the view
                    // show an empty state.
                    IsDataEmpty = !QAList.Any();
                }
                else
                {
                    DataCentre.Instance.ToastMessage(response);
                }
            }
            catch (Exception)
            {
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                // Runs on every navigation to this page, including returning to it, so the list is
                // fetched again each time.
                RefreshAQData();
            }
            catch (Exception)
            {
            }
        }
    }
}
