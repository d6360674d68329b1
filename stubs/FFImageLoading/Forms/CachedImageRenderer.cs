// Stand-in for FFImageLoading.Forms.Platform.CachedImageRenderer: Init readies CachedImage; it is
// shown through the Image renderer.
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer)
        {
            CachedImage.IsRendererInitialized = true;
        }
    }
}
