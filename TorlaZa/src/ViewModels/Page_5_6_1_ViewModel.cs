/*
 * Problem-report hub with a single tab. TabCommand sets TabPosition, and the OnPropertyChanged
 * override reacts to that change by restyling every tab. ReportCommand opens the report form page.
 * FacebookFansCommand opens the URL it is given, or a fixed fan page when none is given.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_5_6_1_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// The one tab starts selected with a hard-coded hex color. After any TabPosition change,
        /// its color comes from the "colorMain" resource instead.
        /// </summary>
        private ObservableCollection<TabObject> _TabList = new ObservableCollection<TabObject> {
          new TabObject
                    {
                       Index=0,
                       Title="購票",
                       TitleColor=Color.FromHex("#3F95F0"),
                       IsSelected=true
                   }
        };
        public ObservableCollection<TabObject> TabList
        {
            get
            {
                return _TabList;
            }
            set
            {
                SetProperty(ref _TabList, value);
            }
        }

        /// <summary>
        /// Starts at 0, which matches the index of the preselected tab.
        /// </summary>
        private int _tabPosition;
        public int TabPosition
        {
            get
            {
                return _tabPosition;
            }
            set
            {
                SetProperty(ref _tabPosition, value);
            }
        }

        public ICommand ReportCommand { set; get; }

        public ICommand FacebookFansCommand { set; get; }


        public ICommand TabCommand { set; get; }

        public Page_5_6_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "問題回報";

            AppearingCommand = new DelegateCommand(async () =>
            {
            });

            // SetProperty raises a notification only when the value changes. Tapping the tab that
            // is already current therefore does not trigger the restyle.
            TabCommand = new DelegateCommand<TabObject>((TabObject tabObj) =>
            {
                TabPosition = tabObj.Index;
            });

            ReportCommand = new DelegateCommand(async () =>
            {
                await NavigationService.NavigateAsync("Page_5_7_6");
            });

            // A null or empty parameter falls back to the fixed fan page. A malformed URI string
            // throws, and that exception is swallowed, so nothing opens.
            FacebookFansCommand = new DelegateCommand<string>(async (obj) =>
            {
                try
                {
                    if (string.IsNullOrEmpty(obj))
                    {
                        Device.OpenUri(new Uri("https://www.facebook.com/exampletransitfans"));
                    }
                    else
                    {
                        Device.OpenUri(new Uri(obj));
                    }
                }
                catch (Exception)
                {

                }
            });
        }



        /// <summary>
        /// Runs for every property change on this view model. The base call raises PropertyChanged
        /// first, and only then is the tab styling updated.
        /// </summary>
        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            try
            {
                if (args.PropertyName == "TabPosition")
                {
                    // All is used as a loop. The lambda always returns true, so every tab is
                    // visited and none is skipped. Each tab becomes selected and takes the main
                    // color exactly when its Index equals TabPosition.
                    TabList.All(def =>
                    {
                        def.IsSelected = def.Index == TabPosition;
                        def.TitleColor = def.Index == TabPosition ? GetStaticResourceColor("colorMain") : Color.Black;
                        return true;
                    });
                }
            }
            catch (Exception)
            {

            }
        }



    }
}
