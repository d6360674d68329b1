/*
 * Page code-behind that, when the confirm button is clicked, exports the cropped image from the
 * crop view as JPEG, resizes it through the platform IDevice service, and hands the shorter Base64
 * encoding of the two to the view model's ConfirmCommand. Errors anywhere in that path are shown
 * in an alert.
 */
using System;
using System.IO;
using TorlaZa.ViewModels;
using Toolbox.Interface;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_ImageEditor : PageBase
    {
        public Page_ImageEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nothing happens unless the binding context is Page_ImageEditor_ViewModel and
        /// ConfirmCommand can execute.
        /// </summary>
        async void BtnConfirm_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                if (this.BindingContext is Page_ImageEditor_ViewModel viewModel)
                {
                    if (viewModel.ConfirmCommand.CanExecute(null))
                    {
                        var imageStream = await cropView.GetImageAsJpegAsync(90, 120,120,0);

                        byte[] imgData = null;
                        using (var ms = new MemoryStream())
                        {
                            imageStream.CopyTo(ms);
                            imgData = ms.ToArray();

                            var imgData2 = DependencyService.Get<IDevice>().ResizeImage(imgData, 120F, 120F);
                            var base64Str1 = System.Convert.ToBase64String(imgData);
                            var base64Str2 = System.Convert.ToBase64String(imgData2);

                            // Base64 length rises with byte count, so this keeps the smaller
                            // payload, such as 3000 resized bytes (4000 chars) over 4000 original
                            // bytes (5336 chars).
                            if (base64Str2.Length < base64Str1.Length)
                            {
                                viewModel.ConfirmCommand.Execute(base64Str2);
                                return;
                            }
                        }

                        // Reached when the resized encoding is not shorter, so the original
                        // cropped bytes are sent.
                        viewModel.ConfirmCommand.Execute((System.Convert.ToBase64String(imgData)));
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception leaves ConfirmCommand unexecuted.
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }
    }
}
