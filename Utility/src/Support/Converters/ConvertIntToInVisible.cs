/*
 * Returns true when an int value differs from the index parsed from the parameter. This is the
 * inverse of ConvertIntToRadioButtonVisible. Non-int values give false.
 */
using System;
using System.Globalization;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    public class ConvertIntToInVisible : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                bool result = false;
                if (value is int)
                {
                    //button index
                    var btnCompare = (int)value;

                    // The comparison runs only for an index of zero or more. Example: parameter
                    // "1" with value 2 gives true, and with value 1 gives false.
                    if (parameter.ToString().GetInt(-1) >= 0)
                    {
                        result = btnCompare != parameter.ToString().GetInt(-1);
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // A null parameter throws at ToString, and the raw value comes back instead of a
                // bool.
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
