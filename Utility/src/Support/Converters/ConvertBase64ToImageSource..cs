/*
 * A Xamarin.Forms binding converter that turns a Base64 string into an image source through the
 * GetImageSourceFromBase64 string extension. Any value that is not a string becomes an empty
 * string. Converting back always yields null.
 */
using System;
using System.Globalization;
using Utility.Toolbox.Extensions;
using Utility.Support;



namespace Utility.Support.Converters
{
    /// <summary>
    /// Converter 將Base64的string轉成image
    /// </summary>
    public class ConvertBase64ToImageSource : Xamarin.Forms.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var stringValue = value as string;
            if (stringValue != null)
            {
                return stringValue.GetImageSourceFromBase64();
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
