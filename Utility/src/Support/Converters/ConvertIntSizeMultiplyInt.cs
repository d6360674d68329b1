/*
 * Scales an int or double value by the parameter's factor like ConvertIntSizeMultiply, but casts
 * the product to int, so the fraction is dropped toward zero. Other value types give 1.
 */
using System;
using System.Globalization;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    public class ConvertIntSizeMultiplyInt : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Stays 1 when the factor parses to zero, e.g. value 8 with parameter "0".
                var result = 1;
                if (value is double)
                {
                    var val = (double)value;
                    if (parameter.ToString().GetDouble() != 0)
                    {
                        // Example: 10 times 1.25 is 12.5, which casts to 12; -2.5 would cast to
                        // -2.
                        result = (int)(val * parameter.ToString().GetDouble());
                    }
                }
                else if (value is int)
                {
                    var val = (int)value;
                    if (parameter.ToString().GetDouble() != 0)
                    {
                        result = (int)(val * parameter.ToString().GetDouble());
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                // A null parameter throws at ToString, so the raw value is returned.
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
