/*
 * Compares a string or int value with a string parameter and returns the opposite of
 * ConvertStringToVisible. A match gives false and a mismatch gives true. Without a parameter, a
 * non-empty value gives false and an empty one gives true. Other value types give false.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    public class ConvertStringToInvisible : IValueConverter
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
                    // Ints are compared by their ToString form, so value 3 matches parameter "3".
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
            // A parameter that is not a string makes the cast throw InvalidCastException, which
            // Convert's catch turns into false.
            if (string.IsNullOrEmpty((string)parameter))
            {
                if (!string.IsNullOrEmpty(str))
                {
                    return false;
                }
                return true;
            }
            // Equals here is ordinal and case-sensitive, so "A" against "a" counts as a mismatch
            // and gives true.
            if (str.Equals((string)parameter))
            {
                return false;
            }
            return true;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
