// Stand-in for FFImageLoading.Forms.ImageSourceConverter: a string to an ImageSource, as Xamarin.Forms
// reads it (an absolute http(s) URI, else a file or resource name).
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            return new Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString(value);
        }
    }
}
