/*
 * Captures or picks photos through the cross-platform media plugin, keeps the latest MediaFile on
 * one shared instance, and converts images to Xamarin.Forms ImageSource objects or Base64 text.
 * The static methods reach that shared state through Instance. TakePhoto or OpenFile must run
 * first, or GetCurrentMediaSource and GetCurrentImageSource return null. TakePhoto hands off to
 * TakePhotoAsync, which initializes the plugin and checks camera support and, on iOS, permissions
 * before it captures. The Base64 helpers do not touch that state.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;

namespace Utility.Support
{
    public class CameraCentre
    {

        #region 參數

        /// <summary>
        /// Holds the last captured or picked photo. It stays null until TakePhoto succeeds or
        /// OpenFile runs.
        /// </summary>
        private MediaFile _currentMediaFile { get; set; }
        /// <summary>
        /// Keeps its default until TakePhotoAsync finds no camera support. Permission denial and
        /// capture failures leave it unchanged.
        /// </summary>
        public string ErrorMessage { get; set; } = "無此功能";

        /// <summary>
        /// 單一實例
        /// </summary>
        private static CameraCentre _singleInstance = new CameraCentre();

        /// <summary>
        /// 屬性
        /// </summary>
        public static CameraCentre Instance
        {
            get
            {
                // Created once when the type initializes. Every static method reads and writes
                // this same object.
                return _singleInstance;
            }
        }

        #endregion

        #region 建構子
        /// <summary>
        /// 建構子
        /// </summary>
        public CameraCentre()
        {

        }
        #endregion

        #region 公用方法

        public static MediaFile GetCurrentMediaSource()
        {
            return Instance._currentMediaFile;
        }

        public static ImageSource GetCurrentImageSource()
        {
            return MediaFileToImageSource(Instance._currentMediaFile);
        }


        /// <summary>
        ///  照相
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> TakePhoto(string direct,string filename)
        {

            // A null result covers an unsupported device, denied iOS permissions, a failed capture
            // and the user cancelling.
            MediaFile asyncResult = await TakePhotoAsync(direct,filename);

            //判斷是否取消
            if (asyncResult == null)
            {
                // On failure the previously stored photo is kept, so GetCurrentMediaSource still
                // returns the older file.
                return false;
            }

            Instance._currentMediaFile = asyncResult;

            return true;
        }

        /// <summary>
        ///  照相(非同步)
        /// </summary>
        /// <returns></returns>
        private static async Task<MediaFile> TakePhotoAsync(string direct,string filename)
        {
            // The plugin has to be initialized before its availability flags can be read.
            await CrossMedia.Current.Initialize();


            //判斷是否啟用相機
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                Instance.ErrorMessage = "抱歉，您的手機不支援拍照功能";
                return null;
            }

            // Permissions are checked and requested only on iOS. Other platforms go straight to
            // capture.
            if (Device.RuntimePlatform == Device.iOS)
            {
                //如果是iOS
                var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

                // Each permission is requested only when its checked status is not already
                // Granted. The returned status replaces the checked one.
                if (cameraStatus != PermissionStatus.Granted)
                {
                    var result = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
                    cameraStatus = result[Permission.Camera];
                }

                if (storageStatus != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                    storageStatus = results[Permission.Storage];
                }


                // Both camera and storage must end up Granted, or no photo is taken.
                if (cameraStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
                {
                    return null;
                }
            }

            MediaFile file = null;

            // Any exception thrown by the capture is swallowed. The file then stays null, and
            // TakePhoto reports it as false.
            try
            {


                //現寫到Storage位置，目前無法直接拍照存到相簿位置
                file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()
                {
                    AllowCropping = false,
                    Directory = direct,
                    Name = filename + ".jpg"
                    ,
                    CompressionQuality = 30
                    ,
                    PhotoSize = PhotoSize.Medium
                });
            }
            catch (Exception ex)
            {
                
            }

            return file;
        }

        /// <summary>
        ///  讀取相片(非同步)
        /// </summary>
        /// <returns></returns>
        public static async Task<ImageSource> OpenFile()
        {
            // The stored photo is replaced even when picking returns null, so a cancelled pick
            // clears the current photo.
            Instance._currentMediaFile = await CrossMedia.Current.PickPhotoAsync();
            return MediaFileToImageSource(Instance._currentMediaFile);
        }



        /// <summary>
        /// MediaFileToImageSource.FromStream
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static ImageSource MediaFileToImageSource(MediaFile file)
        {
            if (file == null)
            {
                return null;
            }

            // The stream is opened inside the factory, so each load of the ImageSource gets a
            // fresh rotated stream from the file.
            return ImageSource.FromStream(() =>
            {
                return file.GetStreamWithImageRotatedForExternalStorage();
            });
        }



        /// <summary>
        /// Base64轉換圖片
        /// </summary>
        /// <param name="base64Image"></param>
        /// <returns></returns>
        public static ImageSource GetImageSourceFromBase64(string base64Image)
        {
            // Decoding happens once, up front. Invalid Base64 throws a FormatException to the
            // caller, unlike GetStreamFromBase64.
            byte[] Base64Stream = Convert.FromBase64String(base64Image);
            // Each load wraps the same decoded bytes in a new MemoryStream.
            return ImageSource.FromStream(() => new MemoryStream(Base64Stream));
        }

        /// <summary>
        /// Base64轉換圖片
        /// </summary>
        /// <param name="base64Image"></param>
        /// <returns></returns>
        public static Stream GetStreamFromBase64(string base64Image)
        {
            try
            {
                byte[] Base64Stream = Convert.FromBase64String(base64Image);
                return new MemoryStream(Base64Stream);
            }
            catch (Exception ex)
            {
                // Any decoding failure gives null instead of an exception.
                return null;
            }
        }

        /// <summary>
        /// 解析圖像位元並轉換成圖像位元URI引用 Stream轉Base64
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static string ConverImageStreamToBase64(Stream stream)
        {
            // Needs a stream that reports Length. Reading starts at the stream's current position.
            byte[] bytes = new byte[stream.Length];
            MemoryStream streamconvert = new MemoryStream();
            Int32 readint = 0;
            // Only the bytes returned by this single Read call are encoded. If it reads zero
            // bytes, nothing is written and the result is an empty string.
            readint = stream.Read(bytes, 0, bytes.Length);
            if (readint > 0)
            {
                streamconvert.Write(bytes, 0, readint);
            }
            streamconvert.ToArray();
            return Convert.ToBase64String(streamconvert.ToArray());
        }

        #endregion




    }
}
