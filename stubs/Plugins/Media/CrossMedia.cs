// Stand-in for Xam.Plugin.Media 4.x: the camera and the gallery are the host, which sets NextPhoto to
// the file its photo command gave. Without one, taking or picking is cancelled (null).
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Medium = 1
    }

    public class StoreCameraMediaOptions
    {
        public bool? AllowCropping { get; set; }

        public string Directory { get; set; }

        public string Name { get; set; }

        public int CompressionQuality { get; set; } = 100;

        public PhotoSize PhotoSize { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path) => Path = path;

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        /// <summary>
        /// The file is opened unrotated, unlike Xam.Plugin.Media, which rotates the image by its
        /// EXIF orientation first.
        /// </summary>
        public Stream GetStreamWithImageRotatedForExternalStorage() => File.OpenRead(Path);
    }

    public interface IMedia
    {
        Task<bool> Initialize();

        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickPhotoAsync();
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();

        public static string NextPhoto { get; set; }

        internal static string TakeNextPhoto()
        {
            var path = NextPhoto;
            NextPhoto = null;
            return path;
        }
    }

    public class MediaImplementation : IMedia
    {
        public Task<bool> Initialize() => Task.FromResult(true);

        public bool IsCameraAvailable => true;

        public bool IsTakePhotoSupported => true;

        // The shot is saved where Android keeps the app's pictures: Pictures/<Directory>/<Name>.
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var source = CrossMedia.TakeNextPhoto();
            if (source == null)
                return Task.FromResult<MediaFile>(null);
            var path = Path.Combine(FileSystem.AppDataDirectory, "Pictures", options.Directory, options.Name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The photo is copied unchanged; PhotoSize and CompressionQuality are ignored, unlike
            // Xam.Plugin.Media, which resizes and recompresses the image by them.
            File.Copy(source, path, true);
            return Task.FromResult(new MediaFile(path));
        }

        public Task<MediaFile> PickPhotoAsync()
        {
            var source = CrossMedia.TakeNextPhoto();
            return Task.FromResult(source == null ? null : new MediaFile(source));
        }
    }
}
