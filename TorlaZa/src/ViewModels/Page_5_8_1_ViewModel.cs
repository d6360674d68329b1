/*
 * Drives an account-deletion screen. On appearing it loads up to ten reason texts through
 * Request0129. The user must tick four confirmation buttons and at least one reason before
 * deletion is allowed. Each button's checked state is kept only as its image name, which toggles
 * between "btn_small_radio_off" and "btn_small_radio_on_2". After every toggle, CheckSelect
 * recomputes readiness, recolors the delete button and, as a side effect, rebuilds the reason list
 * in item130. Deletion asks for confirmation, sends item130 through Request0130, and on a "0"
 * result clears the stored login data and resets navigation to the start page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Windows.Input;
using ZXing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Commands;
using Prism.Navigation;
using Prism.AppModel;
using TorlaZa.Models;
using Prism.Events;
using PRISALIN.Support;
using ZXing.Net.Mobile.Forms;
using Prism.Services;

namespace TorlaZa.ViewModels
{
    public class Page_5_8_1_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// Last response from Request0129. Its list supplies both the displayed question texts and
        /// the reason strings CheckSelect copies into item130. It stays null until loading
        /// succeeds, which is why CheckSelect reads it with null-conditional access.
        /// </summary>
        private ITB_O_0129R item129;

        /// <summary>
        /// Request body for Request0130, created once and reused. Its reason list is replaced with
        /// a new one on every CheckSelect call, so it holds only the ticks current at that call.
        /// </summary>
        private ITB_O_0130 item130 = new ITB_O_0130();

        /// <summary>
        /// The image name is the only record of whether this confirmation is ticked. Both the
        /// toggle command and CheckSelect compare it against the literal "btn_small_radio_off".
        /// </summary>
        private string _RadioBtnImage1 = "btn_small_radio_off";
        public string RadioBtnImage1
        {
            get => _RadioBtnImage1;
            set => SetProperty(ref _RadioBtnImage1, value);
        }

        private string _RadioBtnImage2 = "btn_small_radio_off";
        public string RadioBtnImage2
        {
            get => _RadioBtnImage2;
            set => SetProperty(ref _RadioBtnImage2, value);
        }

        private string _RadioBtnImage3 = "btn_small_radio_off";
        public string RadioBtnImage3
        {
            get => _RadioBtnImage3;
            set => SetProperty(ref _RadioBtnImage3, value);
        }

        private string _RadioBtnImage4 = "btn_small_radio_off";
        public string RadioBtnImage4
        {
            get => _RadioBtnImage4;
            set => SetProperty(ref _RadioBtnImage4, value);
        }

        /// <summary>
        /// Question buttons follow the same image-as-state rule. Button N corresponds to QuestionN
        /// and to entry N-1 of item129.list.
        /// </summary>
        private string _QuestionBtnImage1 = "btn_small_radio_off";
        public string QuestionBtnImage1
        {
            get => _QuestionBtnImage1;
            set => SetProperty(ref _QuestionBtnImage1, value);
        }

        private string _QuestionBtnImage2 = "btn_small_radio_off";
        public string QuestionBtnImage2
        {
            get => _QuestionBtnImage2;
            set => SetProperty(ref _QuestionBtnImage2, value);
        }

        private string _QuestionBtnImage3 = "btn_small_radio_off";
        public string QuestionBtnImage3
        {
            get => _QuestionBtnImage3;
            set => SetProperty(ref _QuestionBtnImage3, value);
        }

        private string _QuestionBtnImage4 = "btn_small_radio_off";
        public string QuestionBtnImage4
        {
            get => _QuestionBtnImage4;
            set => SetProperty(ref _QuestionBtnImage4, value);
        }

        private string _QuestionBtnImage5 = "btn_small_radio_off";
        public string QuestionBtnImage5
        {
            get => _QuestionBtnImage5;
            set => SetProperty(ref _QuestionBtnImage5, value);
        }

        private string _QuestionBtnImage6 = "btn_small_radio_off";
        public string QuestionBtnImage6
        {
            get => _QuestionBtnImage6;
            set => SetProperty(ref _QuestionBtnImage6, value);
        }

        private string _QuestionBtnImage7 = "btn_small_radio_off";
        public string QuestionBtnImage7
        {
            get => _QuestionBtnImage7;
            set => SetProperty(ref _QuestionBtnImage7, value);
        }

        private string _QuestionBtnImage8 = "btn_small_radio_off";
        public string QuestionBtnImage8
        {
            get => _QuestionBtnImage8;
            set => SetProperty(ref _QuestionBtnImage8, value);
        }

        private string _QuestionBtnImage9 = "btn_small_radio_off";
        public string QuestionBtnImage9
        {
            get => _QuestionBtnImage9;
            set => SetProperty(ref _QuestionBtnImage9, value);
        }

        private string _QuestionBtnImage10 = "btn_small_radio_off";
        public string QuestionBtnImage10
        {
            get => _QuestionBtnImage10;
            set => SetProperty(ref _QuestionBtnImage10, value);
        }

        /// <summary>
        /// Stays empty when the server returns fewer entries than this question's position. For
        /// example, a three-entry list leaves Question4 through Question10 as "".
        /// </summary>
        private string _Question1 = "";
        public string Question1
        {
            get => _Question1;
            set => SetProperty(ref _Question1, value);
        }

        private string _Question2 = "";
        public string Question2
        {
            get => _Question2;
            set => SetProperty(ref _Question2, value);
        }

        private string _Question3 = "";
        public string Question3
        {
            get => _Question3;
            set => SetProperty(ref _Question3, value);
        }

        private string _Question4 = "";
        public string Question4
        {
            get => _Question4;
            set => SetProperty(ref _Question4, value);
        }

        private string _Question5 = "";
        public string Question5
        {
            get => _Question5;
            set => SetProperty(ref _Question5, value);
        }

        private string _Question6 = "";
        public string Question6
        {
            get => _Question6;
            set => SetProperty(ref _Question6, value);
        }

        private string _Question7 = "";
        public string Question7
        {
            get => _Question7;
            set => SetProperty(ref _Question7, value);
        }

        private string _Question8 = "";
        public string Question8
        {
            get => _Question8;
            set => SetProperty(ref _Question8, value);
        }

        private string _Question9 = "";
        public string Question9
        {
            get => _Question9;
            set => SetProperty(ref _Question9, value);
        }

        private string _Question10 = "";
        public string Question10
        {
            get => _Question10;
            set => SetProperty(ref _Question10, value);
        }

        /// <summary>
        /// Starts gray because every button starts off, which is the state CheckSelect reports as
        /// not ready.
        /// </summary>
        private Color _DelMemberBtnColor = Color.FromHex("#C1C1C1");
        public Color DelMemberBtnColor
        {
            get => _DelMemberBtnColor;
            set => SetProperty(ref _DelMemberBtnColor, value);
        }

        /// <summary>
        /// Each one toggles a single confirmation image and then refreshes the delete button color.
        /// </summary>
        public ICommand RadioBtn1Command { set; get; }
        public ICommand RadioBtn2Command { set; get; }
        public ICommand RadioBtn3Command { set; get; }
        public ICommand RadioBtn4Command { set; get; }

        /// <summary>
        /// Bound to the ten reason buttons. Their ticks decide which reason strings Request0130
        /// sends.
        /// </summary>
        public ICommand QuestionBtn1Command { set; get; }
        public ICommand QuestionBtn2Command { set; get; }
        public ICommand QuestionBtn3Command { set; get; }
        public ICommand QuestionBtn4Command { set; get; }
        public ICommand QuestionBtn5Command { set; get; }
        public ICommand QuestionBtn6Command { set; get; }
        public ICommand QuestionBtn7Command { set; get; }
        public ICommand QuestionBtn8Command { set; get; }
        public ICommand QuestionBtn9Command { set; get; }
        public ICommand QuestionBtn10Command { set; get; }

        /// <summary>
        /// The command can run even while the button is gray, so readiness is checked again inside
        /// it.
        /// </summary>
        public ICommand DeleteMemberCommand { set; get; }

        public Page_5_8_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            // The same text is used as the page title for every visit.
            Title = "申請刪除會員";
            // Runs on every appearance, so the questions are fetched again each time. Positions
            // beyond a shorter new list keep whatever text they already had.
            AppearingCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // Request0129 returns null on failure. Any exception raised while reading the
                    // result is caught below, and the questions keep their current texts.
                    item129 = await Request0129();
                    // Each check guards one index, so a list of any length fills at most the first
                    // ten questions and ignores further entries.
                    if (item129.list.Length > 0)
                    {
                        Question1 = item129.list[0];
                    }
                    if (item129.list.Length > 1)
                    {
                        Question2 = item129.list[1];
                    }
                    if (item129.list.Length > 2)
                    {
                        Question3 = item129.list[2];
                    }
                    if (item129.list.Length > 3)
                    {
                        Question4 = item129.list[3];
                    }
                    if (item129.list.Length > 4)
                    {
                        Question5 = item129.list[4];
                    }
                    if (item129.list.Length > 5)
                    {
                        Question6 = item129.list[5];
                    }
                    if (item129.list.Length > 6)
                    {
                        Question7 = item129.list[6];
                    }
                    if (item129.list.Length > 7)
                    {
                        Question8 = item129.list[7];
                    }
                    if (item129.list.Length > 8)
                    {
                        Question9 = item129.list[8];
                    }
                    if (item129.list.Length > 9)
                    {
                        Question10 = item129.list[9];
                    }
                }
                catch (Exception)
                {

                }
            });

            // Toggle pattern shared by all fourteen button commands. Any image name other than the
            // off name counts as ticked and is switched off.
            RadioBtn1Command = new DelegateCommand(() =>
            {
                if ("btn_small_radio_off".Equals(RadioBtnImage1))
                {
                    RadioBtnImage1 = "btn_small_radio_on_2";
                }
                else
                {
                    RadioBtnImage1 = "btn_small_radio_off";
                }

                // CheckSelect returns true while something is still missing. So true means gray,
                // and false means the theme's main color.
                if (CheckSelect())
                {
                    DelMemberBtnColor = Color.FromHex("#C1C1C1");
                }
                else
                {
                    // This color comes from the app's "colorMain" resource through DataCentre
                    // rather than from a fixed hex value.
                    DelMemberBtnColor = DataCentre.Instance.GetStaticResourceColor("colorMain");
                }
            });

            // Same toggle-then-recolor steps as RadioBtn1Command, applied to the second
            // confirmation.
            RadioBtn2Command = new DelegateCommand(() =>
            {
                if ("btn_small_radio_off".Equals(RadioBtnImage2))
                {
                    RadioBtnImage2 = "btn_small_radio_on_2";
                }
                else
                {
                    RadioBtnImage2 = "btn_small_radio_off";
                }

                if (CheckSelect())
                {
                    DelMemberBtnColor = Color.FromHex("#C1C1C1");
                }
                else
                {
                    DelMemberBtnColor = DataCentre.Instance.GetStaticResourceColor("colorMain");
                }
            });

            RadioBtn3Command = new DelegateCommand(() =>
            {
                if ("btn_small_radio_off".Equals(RadioBtnImage3))
                {
                    RadioBtnImage3 = "btn_small_radio_on_2";
                }
                else
                {
                    RadioBtnImage3 = "btn_small_radio_off";
                }

                if (CheckSelect())
                {
                    DelMemberBtnColor = Color.FromHex("#C1C1C1");
                }
                else
                {
                    DelMemberBtnColor = DataCentre.Instance.GetStaticResourceColor("colorMain");
                }
            });

            RadioBtn4Command = new DelegateCommand(() =>
            {
                if ("btn_small_radio_off".Equals(RadioBtnImage4))
                {
                    RadioBtnImage4 = "btn_small_radio_on_2";
                }
                else
                {
                    RadioBtnImage4 = "btn_small_radio_off";
                }

                if (CheckSelect())
                {
                    DelMemberBtnColor = Color.FromHex("#C1C1C1");
                }
                else
                {
                    DelMemberBtnColor = DataCentre.Instance.GetStaticResourceColor("colorMain");
                }
            });

            // Ticking a reason also changes which strings CheckSelect puts into item130.reason.
            QuestionBtn1Command = new DelegateCommand(() =>
            {
                if ("btn_small_radio_off".Equals(QuestionBtnImage1))
                {
                    QuestionBtnImage1 = "btn_small_radio_on_2";
                }
                else
                {
                    QuestionBtnImage1 = "btn_small_radio_off";
                }

                if (CheckSelect())
                {
                    DelMemberBtnColor = Color.FromHex("#C1C1C1");
                }
                else
                {
                    DelMemberBtnColor = DataCentre.Instance.GetStaticResourceColor("colorMain");
                }
            });

            // Same steps as QuestionBtn1Command for the second reason; the commands for reasons
            // three to ten repeat this pattern with their own image.
            QuestionBtn2Command = new DelegateCommand(() =>
            {
                if ("btn_small_radio_off".Equals(QuestionBtnImage2))
                {
                    QuestionBtnImage2 = "btn_small_radio_on_2";
                }
                else
                {
                    QuestionBtnImage2 = "btn_small_radio_off";
                }

                if (CheckSelect())
                {
                    DelMemberBtnColor = Color.FromHex("#C1C1C1");
                }
                else
                {
                    DelMemberBtnColor = DataCentre.Instance.GetStaticResourceColor("colorMain");
                }
            });

            QuestionBtn3Command = new DelegateCommand(() =>
            {
                if ("btn_small_radio_off".Equals(QuestionBtnImage3))
                {
                    QuestionBtnImage3 = "btn_small_radio_on_2";
                }
                else
                {
                    QuestionBtnImage3 = "btn_small_radio_off";
                }

                if (CheckSelect())
                {
                    DelMemberBtnColor = Color.FromHex("#C1C1C1");
                }
                else
                {
                    DelMemberBtnColor = DataCentre.Instance.GetStaticResourceColor("colorMain");
                }
            });

            QuestionBtn4Command = new DelegateCommand(() =>
            {
                if ("btn_small_radio_off".Equals(QuestionBtnImage4))
                {
                    QuestionBtnImage4 = "btn_small_radio_on_2";
                }
                else
                {
                    QuestionBtnImage4 = "btn_small_radio_off";
                }

                if (CheckSelect())
                {
                    DelMemberBtnColor = Color.FromHex("#C1C1C1");
                }
                else
                {
                    DelMemberBtnColor = DataCentre.Instance.GetStaticResourceColor("colorMain");
                }
            });

            QuestionBtn5Command = new DelegateCommand(() =>
            {
                if ("btn_small_radio_off".Equals(QuestionBtnImage5))
                {
                    QuestionBtnImage5 = "btn_small_radio_on_2";
                }
                else
                {
                    QuestionBtnImage5 = "btn_small_radio_off";
                }

                if (CheckSelect())
                {
                    DelMemberBtnColor = Color.FromHex("#C1C1C1");
                }
                else
                {
                    DelMemberBtnColor = DataCentre.Instance.GetStaticResourceColor("colorMain");
                }
            });

            QuestionBtn6Command = new DelegateCommand(() =>
            {
                if ("btn_small_radio_off".Equals(QuestionBtnImage6))
                {
                    QuestionBtnImage6 = "btn_small_radio_on_2";
                }
                else
                {
                    QuestionBtnImage6 = "btn_small_radio_off";
                }

                if (CheckSelect())
                {
                    DelMemberBtnColor = Color.FromHex("#C1C1C1");
                }
                else
                {
                    DelMemberBtnColor = DataCentre.Instance.GetStaticResourceColor("colorMain");
                }
            });

            QuestionBtn7Command = new DelegateCommand(() =>
            {
                if ("btn_small_radio_off".Equals(QuestionBtnImage7))
                {
                    QuestionBtnImage7 = "btn_small_radio_on_2";
                }
                else
                {
                    QuestionBtnImage7 = "btn_small_radio_off";
                }

                if (CheckSelect())
                {
                    DelMemberBtnColor = Color.FromHex("#C1C1C1");
                }
                else
                {
                    DelMemberBtnColor = DataCentre.Instance.GetStaticResourceColor("colorMain");
                }
            });

            QuestionBtn8Command = new DelegateCommand(() =>
            {
                if ("btn_small_radio_off".Equals(QuestionBtnImage8))
                {
                    QuestionBtnImage8 = "btn_small_radio_on_2";
                }
                else
                {
                    QuestionBtnImage8 = "btn_small_radio_off";
                }

                if (CheckSelect())
                {
                    DelMemberBtnColor = Color.FromHex("#C1C1C1");
                }
                else
                {
                    DelMemberBtnColor = DataCentre.Instance.GetStaticResourceColor("colorMain");
                }
            });

            QuestionBtn9Command = new DelegateCommand(() =>
            {
                if ("btn_small_radio_off".Equals(QuestionBtnImage9))
                {
                    QuestionBtnImage9 = "btn_small_radio_on_2";
                }
                else
                {
                    QuestionBtnImage9 = "btn_small_radio_off";
                }

                if (CheckSelect())
                {
                    DelMemberBtnColor = Color.FromHex("#C1C1C1");
                }
                else
                {
                    DelMemberBtnColor = DataCentre.Instance.GetStaticResourceColor("colorMain");
                }
            });

            QuestionBtn10Command = new DelegateCommand(() =>
            {
                if ("btn_small_radio_off".Equals(QuestionBtnImage10))
                {
                    QuestionBtnImage10 = "btn_small_radio_on_2";
                }
                else
                {
                    QuestionBtnImage10 = "btn_small_radio_off";
                }

                if (CheckSelect())
                {
                    DelMemberBtnColor = Color.FromHex("#C1C1C1");
                }
                else
                {
                    DelMemberBtnColor = DataCentre.Instance.GetStaticResourceColor("colorMain");
                }
            });

            // CheckSelect is called here instead of relying on the last toggle's outcome, so
            // item130.reason is rebuilt right before Request0130 sends it.
            DeleteMemberCommand = new DelegateCommand(async () =>
            {
                if (CheckSelect())
                {
                    // Missing ticks only produce an alert; nothing is sent to the server.
                    await PageDialogService.DisplayAlertAsync("", "尚有未勾選確認之項目，請完成後再進行刪除帳號之程序。", "確認");
                }
                else
                {
                    // The request goes out only when the user picks the accept button of this
                    // two-button alert.
                    if(await PageDialogService.DisplayAlertAsync("帳號刪除後無法復原", "刪除帳號程序啟動後，您將無法登入、查詢購買紀錄、並損失帳戶內所有的轉運幣。", "確認", "取消") == true)
                    {
                        // Returns null when the call fails or the response is not verified. Any
                        // toast for that case has already been shown inside Request0130.
                        var item130r = await Request0130();
                        // Only a result of "0" counts as success. Any other result leaves the user
                        // on this page with the login data untouched.
                        if (item130r != null && "0".Equals(item130r.result))
                        {
                            // Resets the login mode and empties the stored member token and
                            // invoice template, so the app no longer treats this account as signed
                            // in.
                            DataCentre.Instance.LoginInfo.LoginMode = ELoginMode.NONE;
                            Settings.MemberToken = string.Empty;
                            Settings.InvoiceTemplate = string.Empty;
                            await PageDialogService.DisplayAlertAsync("", "已刪除會員", "確認");


                            // The leading slash makes Prism navigate absolutely and replace the
                            // navigation stack, so the user cannot go back to this page after
                            // deletion.
                            await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                        }
                    }
                }

            });

        }

        /// <summary>
        /// Returns true while the form is incomplete: any of the four confirmations off, or no
        /// reason collected. Example: all four confirmations on and questions 2 and 5 ticked with a
        /// ten-entry list gives reason [list[1], list[4]] and returns false. With the same ticks
        /// but a three-entry list, question 5 is skipped, reason is [list[1]], and the result is
        /// still false.
        /// </summary>
        public bool CheckSelect()
        {
            // Starts as "ready"; any failed condition below sets it to true, and nothing sets it
            // back.
            bool result = false;
            // Replacing the list rather than appending means item130.reason holds only the current
            // ticks after every call.
            item130.reason = new List<string>();

            // The confirmation checks do not return early, so the reason list below is rebuilt
            // even when the form is already known to be incomplete.
            if ("btn_small_radio_off".Equals(RadioBtnImage1))
            {
                result = true;
            }

            if ("btn_small_radio_off".Equals(RadioBtnImage2))
            {
                result = true;
            }

            if ("btn_small_radio_off".Equals(RadioBtnImage3))
            {
                result = true;
            }

            if ("btn_small_radio_off".Equals(RadioBtnImage4))
            {
                result = true;
            }

            // Reasons are added in question order, not in the order they were ticked. A question
            // whose reason was not loaded into item129.list is skipped.
            if ("btn_small_radio_on_2".Equals(QuestionBtnImage1) && item129?.list?.Length > 0)
            {
                item130.reason.Add(item129.list[0]);
            }

            if ("btn_small_radio_on_2".Equals(QuestionBtnImage2) && item129?.list?.Length > 1)
            {
                item130.reason.Add(item129.list[1]);
            }

            if ("btn_small_radio_on_2".Equals(QuestionBtnImage3) && item129?.list?.Length > 2)
            {
                item130.reason.Add(item129.list[2]);
            }

            if ("btn_small_radio_on_2".Equals(QuestionBtnImage4) && item129?.list?.Length > 3)
            {
                item130.reason.Add(item129.list[3]);
            }

            if ("btn_small_radio_on_2".Equals(QuestionBtnImage5) && item129?.list?.Length > 4)
            {
                item130.reason.Add(item129.list[4]);
            }

            if ("btn_small_radio_on_2".Equals(QuestionBtnImage6) && item129?.list?.Length > 5)
            {
                item130.reason.Add(item129.list[5]);
            }

            if ("btn_small_radio_on_2".Equals(QuestionBtnImage7) && item129?.list?.Length > 6)
            {
                item130.reason.Add(item129.list[6]);
            }

            if ("btn_small_radio_on_2".Equals(QuestionBtnImage8) && item129?.list?.Length > 7)
            {
                item130.reason.Add(item129.list[7]);
            }

            if ("btn_small_radio_on_2".Equals(QuestionBtnImage9) && item129?.list?.Length > 8)
            {
                item130.reason.Add(item129.list[8]);
            }

            if ("btn_small_radio_on_2".Equals(QuestionBtnImage10) && item129?.list?.Length > 9)
            {
                item130.reason.Add(item129.list[9]);
            }

            // A ticked question whose text was never loaded adds nothing. So ticking only such
            // questions still counts as having no reason.
            if(0 == item130.reason.Count)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Shows the loading indicator, calls the API, and returns the response only if
        /// VerifyResponse accepts it. Every other outcome, including an exception, returns null.
        /// </summary>
        public async Task<ITB_O_0129R> Request0129(bool refresh = false)
        {
            try
            {
                // The indicator stays visible until one of the HideLoading calls below runs.
                ShowLoading("", "", true);

                ITB_O_0129R item129 = await ApiCentre.Instance.Request0129();
                if (await VerifyResponse(item129, true))
                {
                    HideLoading();
                    return item129;
                }
            }
            catch (Exception)
            {
            }

            // Reached on a verification failure or an exception, so the loading indicator is
            // hidden on every path.
            HideLoading();
            return null;
        }

        /// <summary>
        /// Sends the shared item130, so its reason list must have been filled by CheckSelect
        /// beforehand. Returns the verified response, or null otherwise.
        /// </summary>
        public async Task<ITB_O_0130R> Request0130(bool refresh = false)
        {
            try
            {
                ShowLoading("", "", true);

                // The body is whatever CheckSelect last built. DeleteMemberCommand calls
                // CheckSelect just before this, so the reasons match the ticks on screen.
                ITB_O_0130R item130r = await ApiCentre.Instance.Request0130(item130);
                if (await VerifyResponse(item130r, true))
                {
                    HideLoading();
                    return item130r;
                }
                else if (!item130r.message.Contains("token"))
                {
                    // Failure messages that contain "token" are not toasted here. All other
                    // failure messages are shown as a toast before null is returned.
                    DataCentre.Instance.ToastMessage(item130r);
                }
            }
            catch (Exception)
            {
            }

            // Same cleanup as in Request0129: the loading indicator is hidden after a verification
            // failure or an exception, and null is returned.
            HideLoading();
            return null;
        }
    }
}
