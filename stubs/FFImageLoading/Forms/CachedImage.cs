// Stand-in for FFImageLoading.Forms.CachedImage: Xamarin.Forms Image with the transformations list.
// As in FFImageLoading, CachedImageRenderer.Init must run first.
using System;
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public CachedImage()
        {
            if (!IsRendererInitialized)
                throw new InvalidOperationException("Please call CachedImageRenderer.Init method in a platform specific project to use FFImageLoading!");
        }

        public static bool IsRendererInitialized { get; set; }

        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();
    }
}
