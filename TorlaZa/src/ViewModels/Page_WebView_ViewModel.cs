/*
 * Sets up a general in-app web page from navigation parameters: the title, source, bar visibility,
 * loading image and an optional close confirmation. Each parameter is applied only when it is
 * present and of the expected type, so callers pass only what they need and the rest keep their
 * defaults. The back command asks for confirmation first whenever a close message was supplied.
 */
using Prism.Navigation;
using Prism.Services;
using System;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_WebView_ViewModel : Page_Base_ViewModel
    {
        private WebViewSource _Source;
        public WebViewSource Source
        {
            get { return _Source; }
            set { SetProperty(ref _Source, value); }
        }

        /// <summary>
        /// False by default, so the bottom bar stays hidden unless a caller passes true.
        /// </summary>
        private bool _BottomBarVisible;
        public bool BottomBarVisible
        {
            get { return _BottomBarVisible; }
            set { SetProperty(ref _BottomBarVisible, value); }
        }

        /// <summary>
        /// Visible by default; callers hide it by passing false.
        /// </summary>
        private bool _NavigationBarVisible = true;
        public bool NavigationBarVisible
        {
            get { return _NavigationBarVisible; }
            set { SetProperty(ref _NavigationBarVisible, value); }
        }

        private string _LoadingImageSource = "Loading.gif";
        public string LoadingImageSource
        {
            get { return _LoadingImageSource; }
            set { SetProperty(ref _LoadingImageSource, value); }
        }

        /// <summary>
        /// When empty, back closes the page without asking.
        /// </summary>
        private string _CloseConfirmMsg = "";
        public string CloseConfirmMsg
        {
            get { return _CloseConfirmMsg; }
            set { SetProperty(ref _CloseConfirmMsg, value); }
        }

        public Page_WebView_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base()
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "";
            AppearingCommand = new Prism.Commands.DelegateCommand<object>(async obj =>
            {
            });
            // Replaces the base BackCommand. With a message set, cancel keeps the page open;
            // confirm, or having no message, goes back.
            BackCommand = new Prism.Commands.DelegateCommand<object>(async obj =>
            {
                try
                {
                    if (CloseConfirmMsg.IsAny())
                    {
                        if (await PageDialogService.DisplayAlertAsync("", CloseConfirmMsg, "確認", "取消"))
                        {
                            await NavigationService.GoBackAsync();
                        }
                    }
                    else
                    {
                        await NavigationService.GoBackAsync();
                    }
                }
                catch (Exception) { HideLoading(); }
            });
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                if (parameters.ContainsKey("Title"))
                {
                    var text = parameters["Title"] as string;
                    if (text != null)
                    {
                        Title = text;
                    }
                }
                if (parameters.ContainsKey("Source"))
                {
                    // A non-empty string becomes a URL source through the implicit
                    // string-to-WebViewSource conversion. An empty string is ignored and keeps any
                    // earlier source.
                    var text = parameters["Source"] as string;
                    if (text != null && !string.IsNullOrEmpty(text))
                    {
                        Source = (WebViewSource)text;
                    }
                    // Lets callers pass a ready-made source object instead, such as HTML content.
                    // A string never matches here, so only one of the two branches applies.
                    if (parameters["Source"] is WebViewSource)
                    {
                        Source = (parameters["Source"] as WebViewSource);
                    }
                }

                object tmpObj;
                if (parameters.ContainsKey("BottomBarVisible"))
                {
                    tmpObj = parameters["BottomBarVisible"];
                    // Values of other types, such as the string "true", are ignored and the
                    // previous value stays.
                    if (tmpObj is bool)
                    {
                        BottomBarVisible = (bool)tmpObj;
                    }
                }
                if (parameters.ContainsKey("NavigationBarVisible"))
                {
                    tmpObj = parameters["NavigationBarVisible"];
                    if (tmpObj is bool)
                    {
                        NavigationBarVisible = (bool)tmpObj;
                    }
                }
                if (parameters.ContainsKey("LoadingImageSource"))
                {
                    var text = parameters["LoadingImageSource"] as string;
                    if (text != null)
                    {
                        LoadingImageSource = text;
                    }
                }
                if (parameters.ContainsKey("CloseConfirmMsg"))
                {
                    var text = parameters["CloseConfirmMsg"] as string;
                    if (text != null)
                    {
                        CloseConfirmMsg = text;
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
