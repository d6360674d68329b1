/*
 * Lets the user edit contact details that are kept in DataCentre.Instance.LoginInfo, and saves
 * them through ApiCentre. AppearingCommand copies LoginInfo into the bindable properties. The
 * picker commands set birthday, gender, ID type, city and zone through dialogs, and picking a city
 * opens the zone picker right away. NextCommand checks every field and gathers all problems into a
 * single alert. Only when nothing is wrong does it call Request0111; a "0" result copies the
 * values back into LoginInfo and runs BackCommand, and any other result is shown as a toast. The
 * Gender setter also rebuilds GenderString, so the gender label always follows the value.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_2_0_2_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// Builds the same gray label that the Gender setter builds for null, so the label looks
        /// right before any gender is set. The command lambdas capture the injected dialog service.
        /// </summary>
        public Page_2_0_2_ViewModel (INavigationService navigationService, IPageDialogService pageDialogService)
        {
            Title = " 聯絡人資料";
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            this.GenderString = new FormattedString()
            {
                Spans =
                {
                    new Span()
                    {
                        Text = "  性別",
                        TextColor = Color.Gray,
                        FontSize = BasicFont * 20
                    }
                }
            };

            // Reverses the mapping NextCommand uses when it saves. Birthday is parsed as
            // "yyyy/MM/dd", the format written on success. Gender "1" becomes true, any other
            // non-empty value becomes false, and empty becomes null. Empty City or Zone gets the
            // placeholder text that validation later treats as not chosen.
            this.AppearingCommand = new DelegateCommand<object>(async (obj) =>
            {
                // 改為把LoginInfoObject呈現在畫面上
                Name = DataCentre.Instance.LoginInfo.Name;
                Email = DataCentre.Instance.LoginInfo.Email;
                IDNum = DataCentre.Instance.LoginInfo.IDNum;
                // When LoginInfo has no ID type, the first IDNumOptions entry is used. That is the
                // same entry that turns on ID-number checking in NextCommand.
                IDNumType = DataCentre.Instance.LoginInfo.IDNumType.IsAny() ? DataCentre.Instance.LoginInfo.IDNumType : DataCentre.Instance.IDNumOptions[0];
                BirthDay = string.IsNullOrEmpty(DataCentre.Instance.LoginInfo.Birthday) ? (DateTime?)null : DataCentre.Instance.LoginInfo.Birthday.GetDateTime("yyyy/MM/dd");
                Gender = string.IsNullOrEmpty(DataCentre.Instance.LoginInfo.Gender) ? (bool?)null : DataCentre.Instance.LoginInfo.Gender == "1";
                City = string.IsNullOrEmpty(DataCentre.Instance.LoginInfo.City) ? "縣市" : DataCentre.Instance.LoginInfo.City;
                Zone = string.IsNullOrEmpty(DataCentre.Instance.LoginInfo.Zone) ? "區域" : DataCentre.Instance.LoginInfo.Zone;
                Address = DataCentre.Instance.LoginInfo.Address;
            });

            // Each failed check adds its own line to error, so the user sees every problem at
            // once. For example, an empty name with no gender chosen gives two lines in one alert.
            this.NextCommand = new DelegateCommand<object>(async (obj) =>
            {
                string error = string.Empty;
                if (string.IsNullOrEmpty(Name))
                {
                    error += $"尚未輸入姓名{Environment.NewLine}";
                }
                if (string.IsNullOrEmpty(Email))
                {
                    error += $"尚未輸入Email{Environment.NewLine}";
                }
                if (Gender == null)
                {
                    error += $"尚未選擇性別{Environment.NewLine}";
                }
                if (BirthDay == null)
                {
                    error += $"尚未輸入生日{Environment.NewLine}";
                }
                // The prompt names the current ID type, so the message follows whichever type is
                // selected.
                if (IDNum.IsEmpty())
                {
                    error += $"請輸入{IDNumType}{Environment.NewLine}";
                }
                // errorMsg is passed by ref so CheckID can fill in the reason. It runs only for
                // the first ID option, and it sees the upper-cased value the IDNum getter returns.
                string errorMsg = "身分證輸入需調整:";
                if (IDNumType == DataCentre.Instance.IDNumOptions[0] && !IDNum.CheckID(ref errorMsg))
                {
                    error += $"{errorMsg}{Environment.NewLine}";
                }
                // "縣市" is the placeholder AppearingCommand puts in for an empty city, so it counts
                // as not chosen.
                if (string.IsNullOrEmpty(City) || City == "縣市")
                {
                    error += $"尚未選擇縣市{Environment.NewLine}";
                }
                // "區域" is the matching placeholder for the zone.
                if (string.IsNullOrEmpty(Zone) || Zone == "區域")
                {
                    error += $"尚未選擇地區{Environment.NewLine}";
                }
                if (string.IsNullOrEmpty(Address))
                {
                    error += $"尚未輸入地址{Environment.NewLine}";
                }
                else if(Address.Contains("<") || Address.Contains("|")|| Address.Contains("/")|| Address.Contains("@")|| Address.Contains("%")|| Address.Contains("putDouble"))
                {
                    error += "地址內容不可以包含特定的特殊字" + Environment.NewLine;
                }
                // Any message stops here, before the loading indicator and the network call.
                if (!string.IsNullOrEmpty(error))
                {
                    await PageDialogService.DisplayAlertAsync("", error, "確認");
                    return;
                }

                ShowLoading("", "", true);
                 // BirthDay.Value and the sex mapping rely on the null checks above. The birthday
                 // is zero-padded, so 7 March 1985 is sent as "1985/03/07". Gender true is sent as
                 // "1" and false as "2". The view's ID type is converted to the API's form through
                 // LoginInfo.
                 ITB_O_0111R result = await ApiCentre.Instance.Request0111(new ITB_O_0111()
                {
                    email =Email,
                    name = Name,
                    sex = Gender == true ? "1" : "2",
                    birthday = $"{BirthDay.Value.Year}/{BirthDay.Value.Month.ToString().PadLeft(2, '0')}/{BirthDay.Value.Day.ToString().PadLeft(2, '0')}",
                    city = City,
                    district = Zone,
                    address = Address,
                    idKind = DataCentre.Instance.LoginInfo.ConvertIDNumFromViewtoAPI(IDNumType),
                    idNum = IDNum
                });
                HideLoading();
                // "0" is the success code. The values are written back only on success, so the
                // next AppearingCommand shows what the server accepted. The birthday is stored as
                // "yyyy/MM/dd", the same format AppearingCommand parses.
                if (result.result == "0")
                {
                    DataCentre.Instance.LoginInfo.Email = Email;
                    DataCentre.Instance.LoginInfo.Name = Name;
                    DataCentre.Instance.LoginInfo.Gender = Gender == true ? "1" : "2";
                    DataCentre.Instance.LoginInfo.Birthday =  BirthDay.Value.ToString("yyyy/MM/dd");
                    DataCentre.Instance.LoginInfo.City = City;
                    DataCentre.Instance.LoginInfo.Zone = Zone;
                    DataCentre.Instance.LoginInfo.Address = Address;
                    DataCentre.Instance.LoginInfo.IDNumType = IDNumType;
                    DataCentre.Instance.LoginInfo.IDNum = IDNum;
                    BackCommand.Execute(null);
                }
                else
                {
                    DataCentre.Instance.ToastMessage(result);
                }
            });

            // The date prompt allows 1 January 1900 through today. Cancelling leaves BirthDay
            // unchanged. Any exception thrown while setting up or showing the prompt is caught and
            // ignored.
            this.BirthdayCommand = new DelegateCommand(() =>
            {
                try
                {
                    DatePromptConfig config = new DatePromptConfig();
                    config.OkText = "確認";
                    config.CancelText = "取消";
                    config.IsCancellable = true;
                    config.MinimumDate = new DateTime(1900, 1, 1);
                    config.MaximumDate = DateTime.Today;
                    config.Title = "出生年月日";
                    config.OnAction = (result) =>
                    {
                        if (result.Ok)
                        {
                            this.BirthDay = result.SelectedDate;
                        }
                    };
                    UserDialogs.Instance.DatePrompt(config);
                }
                catch (Exception)
                {

                }
            });

            // "確認" is the cancel button of the action sheet, so getting it back means no option
            // was chosen and IDNumType stays as it was.
            this.IDNumTypeCommand = new DelegateCommand(async () =>
            {
                string action = await pageDialogService.DisplayActionSheetAsync("", "確認", null, DataCentre.Instance.IDNumOptions);
                if (action != "確認")
                {
                    this.IDNumType = action;
                }
            });

            // "男" maps to true and "女" to false, the same meaning the Gender setter uses when it
            // builds the label.
            this.GenderCommand = new DelegateCommand(async () =>
            {
                try
                {
                    string action = await pageDialogService.DisplayActionSheetAsync("請選擇性別", "確認", null, new string[] { "男", "女" });
                    if (action != "確認")
                    {
                        this.Gender = action == "男";
                    }
                }
                catch (Exception)
                {

                }
            });

            // City is set before ZoneCommand runs, because the zone list is looked up by the new
            // City. If the zone sheet is cancelled, Zone keeps its value from before.
            this.CityCommand = new DelegateCommand(async () =>
            {
                try
                {
                    string action = await pageDialogService.DisplayActionSheetAsync("請選居住城市", "確認", null, AddressProvider.Instance.GetCityList().ToArray());
                    if (action != "確認")
                    {
                        this.City = action;
                        ZoneCommand.Execute(null);
                    }
                }
                catch (Exception)
                {
                }
            });

            // The choices come from AddressProvider for the current City. Choosing a zone does not
            // change City.
            this.ZoneCommand = new DelegateCommand(async () =>
            {
                try
                {
                    string action = await pageDialogService.DisplayActionSheetAsync("請選鄉鎮縣市", "確認", null, AddressProvider.Instance.GetAreaListByCityName(City).ToArray());
                    if (action != "確認")
                    {
                        this.Zone = action;
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        #region Command
        public System.Windows.Input.ICommand NextCommand { get; set; }

        public System.Windows.Input.ICommand IDNumTypeCommand { get; set; }

        public System.Windows.Input.ICommand BirthdayCommand { get; set; }

        public System.Windows.Input.ICommand GenderCommand { get; set; }

        public System.Windows.Input.ICommand CityCommand { get; set; }

        public System.Windows.Input.ICommand ZoneCommand { get; set; }
        #endregion

        #region Property
        private string _Name = "";
        public string Name
        {
            get { return _Name; }
            set
            {
                SetProperty(ref _Name, value);
            }
        }

        private string _Email = "";
        public string Email
        {
            get { return _Email; }
            set
            {
                SetProperty(ref _Email, value);
            }
        }

        private FormattedString _BirthDayString = "";
        public FormattedString BirthDayString
        {
            get { return _BirthDayString; }
            set
            {
                SetProperty(ref _BirthDayString, value);
            }
        }

        private DateTime? _BirthDay = null;
        public DateTime? BirthDay
        {
            get { return _BirthDay; }
            set
            {
                SetProperty(ref _BirthDay, value);
            }
        }

        private FormattedString _GenderString = "";
        public FormattedString GenderString
        {
            get { return _GenderString; }
            set
            {
                SetProperty(ref _GenderString, value);
            }
        }

        /// <summary>
        /// Setting Gender also replaces GenderString. For null the label shows only the gray "性別"
        /// text. Otherwise a black "男" or "女" span follows it. Fonts scale with BasicFont, as in
        /// the constructor.
        /// </summary>
        private bool? _Gender = null;
        public bool? Gender
        {
            get { return _Gender; }
            set
            {
                SetProperty(ref _Gender, value);
                if (value==null)
                {
                    var formattedString = new FormattedString();
                    formattedString.Spans.Add(new Span
                    {
                        Text = "  性別",
                        TextColor = Color.Gray,
                        FontSize = BasicFont * 20
                    });
                    GenderString = formattedString;
                }
                else
                { 
                    var formattedString = new FormattedString();
                    formattedString.Spans.Add(new Span
                    {
                        Text = "  性別  ",
                        TextColor = Color.Gray,
                        FontSize = BasicFont * 20
                    });
                    formattedString.Spans.Add(new Span
                    {
                        Text = value.Value ? "男" : "女",
                        TextColor = Color.Black,
                        FontSize = BasicFont * 20
                    });
                    GenderString = formattedString;
                }
            }
        }

        private string _city = "";
        public string City
        {
            get { return _city; }
            set
            {
                SetProperty(ref _city, value);
            }
        }

        private string _zone = "";
        public string Zone
        {
            get { return _zone; }
            set
            {
                SetProperty(ref _zone, value);
            }
        }

        private string _address = "";
        public string Address
        {
            get { return _address; }
            set
            {
                SetProperty(ref _address, value);
            }
        }

        /// <summary>
        /// "無" is the default only until AppearingCommand replaces it with the stored type or the
        /// first option.
        /// </summary>
        private string _IDNumType = "無";
        public string IDNumType
        {
            get { return _IDNumType; }
            set
            {
                SetProperty(ref _IDNumType, value);
            }
        }

        /// <summary>
        /// The getter upper-cases the value, while the field keeps the raw input. Validation, the
        /// request and LoginInfo therefore all get upper case; for example, "a123" is read as
        /// "A123".
        /// </summary>
        private string _IDNum = "";
        public string IDNum
        {
            get { return _IDNum.ToUpper(); }
            set
            {
                SetProperty(ref _IDNum, value);
            }
        }
        #endregion
    }
}
