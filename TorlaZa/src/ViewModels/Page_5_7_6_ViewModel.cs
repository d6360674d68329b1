/*
 * App problem-report form. On appearing, Name, Phone and Email are prefilled from the login info.
 * IssueTypeCommand loads the issue categories through Request0404 on first use, caches them in
 * IssueOptions and offers their names in an action sheet. SubmitCommand requires all five fields
 * and maps the chosen name back to a category id. It then sends the report with device model,
 * version and OS through Request0405, and on success alerts and navigates back.
 */
using System;
using System.Linq;
using System.Windows.Input;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;
using Utility.Toolbox;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_5_7_6_ViewModel : Page_Base_ViewModel
    {

        private string _Name = "";
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                SetProperty(ref _Name, value);
            }
        }

        private string _Phone = "";
        public string Phone
        {
            get
            {
                return _Phone;
            }
            set
            {
                SetProperty(ref _Phone, value);
            }
        }

        private string _Email = "";
        public string Email
        {
            get
            {
                return _Email;
            }
            set
            {
                SetProperty(ref _Email, value);
            }
        }

        private string _IssueType = "";
        public string IssueType
        {
            get
            {
                return _IssueType;
            }
            set
            {
                SetProperty(ref _IssueType, value);
            }
        }

        private string _IssueDescription = "";
        public string IssueDescription
        {
            get
            {
                return _IssueDescription;
            }
            set
            {
                SetProperty(ref _IssueDescription, value);
            }
        }


        /// <summary>
        /// Holds the cached category response. It stays null until Request0404 succeeds.
        /// </summary>
        public ITB_O_0404R IssueOptions { set; get; }


        public ICommand IssueTypeCommand { set; get; }

        public ICommand SubmitCommand { set; get; }


        public Page_5_7_6_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "APP問題回報";

            AppearingCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // Phone is taken from the login Account. If any of this throws, the remaining
                    // fields stay as they were, and an empty field later fails submit validation.
                    Name = DataCentre.Instance.LoginInfo.Name;
                    Phone = DataCentre.Instance.LoginInfo.Account;
                    Email = DataCentre.Instance.LoginInfo.Email;
                }
                catch (Exception)
                {

                }
            });

            IssueTypeCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // Categories are fetched at most once per view model instance after a success.
                    // A failed request leaves IssueOptions null, so the next tap retries.
                    if (IssueOptions == null)
                    {
                        var response1 = await ApiCentre.Instance.Request0404();
                        if (response1.result == "0")
                        {
                            IssueOptions = response1;

                            // The cancel button text is "取消", and the returned string is compared
                            // against it. Any other returned value becomes the chosen issue type.
                            var type = await PageDialogService.DisplayActionSheetAsync("", "取消", null, IssueOptions.list.Select(s => s.name).ToArray());
                            if (type != "取消")
                            {
                                IssueType = type;
                            }
                        }
                        else
                        {
                            DataCentre.Instance.ToastMessage(response1);
                        }
                    }
                    else
                    {
                        var type = await PageDialogService.DisplayActionSheetAsync("", "取消", null, IssueOptions.list.Select(s => s.name).ToArray());
                        if (type != "取消")
                        {
                            IssueType = type;
                        }
                    }
                }
                catch (Exception)
                {

                }
            });


            SubmitCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // All five fields must be non-empty before anything is sent. Otherwise a toast
                    // is shown and no loading indicator appears.
                    if (string.IsNullOrEmpty(Name)
                        || string.IsNullOrEmpty(Phone)
                        || string.IsNullOrEmpty(Email)
                        || string.IsNullOrEmpty(IssueType)
                        || string.IsNullOrEmpty(IssueDescription))
                    {
                        DataCentre.Instance.ToastMessage("請完整輸入問題資訊", false);
                        return;
                    }

                    ShowLoading("", "", true);
                    // categoryId is the id of the first category whose name equals IssueType. With
                    // duplicate names the first one wins, and with no match it is the default
                    // value. deviceOs is "1" on iOS and "2" on every other platform.
                    var response = await ApiCentre.Instance.Request0405(new ITB_O_0405
                    {
                        name = Name,
                        mobile = Phone,
                        email = Email,
                        categoryId = IssueOptions.list.Where(f => f.name == IssueType).Select(s => s.id).FirstOrDefault(),
                        description = IssueDescription,
                        deviceModel = DependencyService.Get<Toolbox.Interface.IDevice>().Model,
                        deviceVersion = DependencyService.Get<Toolbox.Interface.IDevice>().Version,
                        deviceOs = Device.RuntimePlatform == "iOS" ? "1" : "2",
                    });
                    // Hidden before the result check, so it closes on both the success and the
                    // failure path.
                    HideLoading();
                    if (response.result == "0")
                    {
                        await PageDialogService.DisplayAlertAsync("", "您寶貴的建議已經發出", "確認");
                        // Navigation back waits until the success alert is dismissed.
                        await NavigationService.GoBackAsync();
                    }
                    else
                    {
                        DataCentre.Instance.ToastMessage(response);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception closes the loading indicator and shows the exception's message
                    // as a toast.
                    HideLoading();
                    DataCentre.Instance.ToastMessage(ex.Message, false);
                }
            });

        }


    }
}
