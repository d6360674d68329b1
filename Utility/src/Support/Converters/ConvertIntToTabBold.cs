/*
 * Returns FontAttributes.Bold when the value's string form matches the string parameter ignoring
 * case, and FontAttributes.None otherwise.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    public class ConvertIntToTabBold : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                string str = parameter as string;
                if (str != null)
                {
                    // ToLower uses the current culture. Example: value "Home" with parameter
                    // "home" gives Bold.
                    return value.ToString().ToLower() == str.ToLower() ? FontAttributes.Bold : FontAttributes.None;
                }
                // A parameter that is not a string leaves the value unchanged. A null value throws
                // at ToString and also returns itself.
                return value;
            }
            catch (Exception ex)
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
