/*
 * Compares a string or int value with a string parameter and returns true on an exact match.
 * Without a parameter, it returns true for any non-empty value. Null or other value types give
 * false, as does anything that throws inside.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    public class ConvertStringToVisible : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value is string)
                {
                    string str = value as string;
                    return CompareResult(str, parameter);
                }
                if (value is int)
                {
                    var val = (int)value;
                    // Ints go through ToString, so value 3 matches parameter "3".
                    string str = val.ToString();
                    return CompareResult(str, parameter);
                }
                return false;
            }
            catch
            {

                return false;
            }
        }

        private bool CompareResult(string str, object parameter)
        {

            // A parameter that is not a string makes this cast throw, and Convert's catch returns
            // false.
            if (string.IsNullOrEmpty((string)parameter))
            {

                if (!string.IsNullOrEmpty(str))
                {
                    return true;
                }
                return false;
            }
            // The match is ordinal and case-sensitive. Example: "Yes" against "yes" gives false.
            if (str.Equals((string)parameter))
            {
                return true;
            }
            return false;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
