using System;
using System.Windows.Input;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Crops the member photo given under "Image" and goes back with the result, a base64 JPEG,
    /// under the same key.
    /// </summary>
    public class Page_ImageEditor_ViewModel : Page_Base_ViewModel
    {
        private ImageSource _image;
        public ImageSource Image
        {
            get { return _image; }
            set { SetProperty(ref _image, value); }
        }

        /// <summary>
        /// Parameter: the cropped image as a base64 JPEG string.
        /// </summary>
        public ICommand ConfirmCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        public Page_ImageEditor_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base()
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "編輯大頭貼";

            ConfirmCommand = new DelegateCommand<string>(async base64 =>
            {
                try
                {
                    await NavigationService.GoBackAsync(new NavigationParameters { { "Image", base64 } });
                }
                catch (Exception ex)
                {
                    ExcLogWriteLine(ex);
                }
            });

            CancelCommand = new DelegateCommand(async () => await GoBack());
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.ContainsKey("Image") && parameters["Image"] is ImageSource image)
            {
                Image = image;
            }
        }
    }
}
