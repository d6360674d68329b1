/*
 * Reports whether the bound value is an ImageSource: any ImageSource instance gives true, and null
 * or any other type gives false, so the result is always a boolean.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    public class ConvertImageToVisible : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var result = value as ImageSource;
                if (result != null)
                {
                    return result != null;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Binding back is not supported; ConvertBack returns null whatever it receives.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
