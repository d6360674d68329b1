/*
 * A Xamarin.Forms binding converter that negates a boolean by parsing the value's text. "True"
 * gives false and "False" gives true. Null or unparsable values fall back to false. Converting
 * back always yields null.
 */
using System;
using System.Globalization;
using Utility.Toolbox.Extensions;
using Utility.Support;

namespace Utility.Support.Converters
{
    /// <summary>
    /// Converter 將Boolean的值反轉
    /// </summary>
    public class ConvertBooleanToReverse : Xamarin.Forms.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Boolean outputValue = false;

            try
            {
                // Boolean.Parse accepts only "true" or "false", ignoring case and surrounding
                // whitespace. A null value throws at ToString, and the empty catch turns both
                // cases into false.
                outputValue = !Boolean.Parse(value.ToString());
            }
            catch { }

            return outputValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
