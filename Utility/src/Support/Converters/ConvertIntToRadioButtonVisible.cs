/*
 * Returns true only when an int value equals the index of zero or more parsed from the parameter.
 * Non-int values and negative indexes give false.
 */
using System;
using System.Globalization;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    public class ConvertIntToRadioButtonVisible : IValueConverter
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

                    if (parameter.ToString().GetInt(-1) >= 0)
                    {
                        // Example: value 0 with parameter "0" gives true, and value 1 with
                        // parameter "0" gives false.
                        result = btnCompare == parameter.ToString().GetInt(-1);
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // A null parameter throws at ToString, so the raw value is returned rather than a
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
