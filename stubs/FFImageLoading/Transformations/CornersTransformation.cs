// Stand-in for the FFImageLoading transformations TorlaZa adds to a CachedImage: their settings.
// Images are not decoded here, so they are not applied.
using System;
using FFImageLoading.Work;

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}

namespace FFImageLoading.Transformations
{
    [Flags]
    public enum CornerTransformType
    {
        TopLeftRounded = 16,
        TopRightRounded = 32
    }

    public class CornersTransformation : ITransformation
    {
        public CornerTransformType CornersTransformType { get; set; }

        public double TopLeftCornerSize { get; set; }

        public double TopRightCornerSize { get; set; }
    }
}
