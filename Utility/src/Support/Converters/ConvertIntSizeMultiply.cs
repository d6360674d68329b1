/*
 * Multiplies an int or double binding value by a factor parsed from the converter parameter and
 * returns the product as a double. Any other value type gives 1.0.
 */
using System;
using System.Globalization;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    public class ConvertIntSizeMultiply : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The default 1.0 is also what comes back when the factor parses to zero, e.g.
                // value 12 with parameter "0" gives 1.0, not 0.
                var result = 1.0;
                if (value is double)
                {
                    var val = (double)value;
                    if (parameter.ToString().GetDouble() != 0)
                    {
                        // Example: value 20.0 with parameter "1.5" gives 30.0.
                        result = val * parameter.ToString().GetDouble();
                    }
                }
                else if (value is int)
                {
                    var val = (int)value;
                    if (parameter.ToString().GetDouble() != 0)
                    {
                        result = val * parameter.ToString().GetDouble();
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                // A null parameter makes parameter.ToString() throw, so the original value comes
                // back unchanged instead of a double.
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
