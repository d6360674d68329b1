/*
 * Shows one bus company's profile, reached with a MenuObject under the BusCompany key. On arrival
 * it fetches the profile by that object's ID and copies the title, picture, logo and first content
 * entry into bindable properties. Two tab commands flip IsTabLeft for the view. The website and
 * phone commands act only after the profile has loaded and the user confirms a dialog.
 */
using PRISALIN.Support;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Linq;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_4_1_2_ViewModel : Page_Base_ViewModel
    {
        private TorlaZa.Models.ITB_O_0204R _BusCompanyData;
        public TorlaZa.Models.ITB_O_0204R BusCompanyData
        {
            get { return _BusCompanyData; }
            set { SetProperty(ref _BusCompanyData, value); }
        }

        public System.Windows.Input.ICommand WebSiteCommand { get; set; }
        public System.Windows.Input.ICommand PhoneCallCommand { get; set; }
        public System.Windows.Input.ICommand TabLeftCommand { get; set; }
        public System.Windows.Input.ICommand TabRightCommand { get; set; }

        /// <summary>
        /// True selects the left tab. The page starts on the left, and only the two tab commands
        /// change this value.
        /// </summary>
        private bool _TabLeft = true;
        public bool IsTabLeft
        {
            get { return _TabLeft; }
            set { SetProperty(ref _TabLeft, value); }
        }

        private string _Logo = "";
        public string Logo
        {
            get { return _Logo; }
            set { SetProperty(ref _Logo, value); }
        }

        private string _Content = "";
        public string Content
        {
            get { return _Content; }
            set { SetProperty(ref _Content, value); }
        }

        private string _Picture = "";
        public string Picture
        {
            get { return _Picture; }
            set { SetProperty(ref _Picture, value); }
        }

        public Page_4_1_2_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base()
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "業者簡介";
            AppearingCommand = new Prism.Commands.DelegateCommand<object>(obj =>
            {
            });
            TabLeftCommand = new Prism.Commands.DelegateCommand<object>(obj =>
            {
                try
                {
                    IsTabLeft = true;
                }
                catch (Exception) { }
            });
            TabRightCommand = new Prism.Commands.DelegateCommand<object>(obj =>
            {
                try
                {
                    IsTabLeft = false;
                }
                catch (Exception) { }
            });
            WebSiteCommand = new Prism.Commands.DelegateCommand<object>(async obj =>
            {
                try
                {
                    if (BusCompanyData != null)
                    {
                        // Proceeds only on the confirm button; cancel closes the dialog and
                        // nothing opens. A null or malformed website makes the Uri constructor
                        // throw, and the catch absorbs it.
                        if (await PageDialogService.DisplayAlertAsync("開啟網頁", "您即將前往瀏覽" + BusCompanyData.name + "的網頁", "確認", "取消"))
                        {
                            Device.OpenUri(new Uri(BusCompanyData.website));
                        }
                    }
                }
                catch (Exception) { }
            });
            PhoneCallCommand = new Prism.Commands.DelegateCommand<object>(async obj =>
            {
                try
                {
                    if (BusCompanyData != null)
                    {
                        if (await PageDialogService.DisplayAlertAsync("撥打電話", "透過電話" + BusCompanyData.tel + " 聯絡" + BusCompanyData.name, "確認", "取消"))
                        {
                            // The tel: scheme passes the number to the device's dialer. For
                            // example, a tel value of 123 gives the URI tel:123.
                            Device.OpenUri(new Uri("tel:" + BusCompanyData.tel));
                        }
                    }
                }
                catch (Exception) { }
            });
        }

        /// <summary>
        /// Declared async void, so the fetch runs on after Prism's call returns, and the catch
        /// absorbs any exception.
        /// </summary>
        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                if (parameters.ContainsKey("BusCompany"))
                {
                    var text = parameters["BusCompany"] as TorlaZa.Models.MenuObject;
                    if (text != null)
                    {
                        ShowLoading();
                        // The profile is fetched again on every navigation using the passed ID;
                        // nothing is cached.
                        var response = await ApiCentre.Instance.Request0204(text.ID);
                        HideLoading();
                        BusCompanyData = response;
                        Title = response.name;
                        Picture = response.picture;
                        Logo = response.logo;
                        // Only the first content entry is shown. An empty contentList makes
                        // FirstOrDefault return null, and this line then throws into the catch
                        // after the other fields are already set.
                        Content = response.contentList.FirstOrDefault().content;
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
