/*
 * Scales each space-separated number in the string parameter by the bound numeric value to build a
 * Xamarin.Forms Thickness; if the parameter isn't a string or anything throws, the input value is
 * returned unchanged.
 */
using Utility.Toolbox.Extensions;

namespace Utility.Support.Converters
{
    using System;
    using System.Globalization;
    using Xamarin.Forms;

    public class ConvertPaddingSize : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (parameter is string arg)
                {
                    // Values that are neither double nor int leave the factor at zero, so every
                    // side comes out as zero.
                    var valueResult = 0d;

                    if (value is double v)
                    {
                        valueResult = v;
                    }
                    else if (value is int i)
                    {
                        valueResult = i;
                    }
                    var split = arg.Split(' ');
                    // One part gives a uniform thickness; parameter "2" with value 5 gives 10 on
                    // every side.
                    if (split.Length == 1)
                    {
                        return new Thickness(split[0].GetDouble() * valueResult);
                    }

                    // Four or more parts map to left, top, right and bottom, and any extra parts
                    // are ignored. This is tested before the two-part case because that test would
                    // also match four parts.
                    if (split.Length >= 4)
                    {
                        return new Thickness(split[0].GetDouble() * valueResult, split[1].GetDouble() * valueResult, split[2].GetDouble() * valueResult, split[3].GetDouble() * valueResult);
                    }

                    // Two or three parts give horizontal and vertical sizes, and a third part is
                    // ignored.
                    if (split.Length >= 2)
                    {
                        return new Thickness(split[0].GetDouble() * valueResult, split[1].GetDouble() * valueResult);
                    }
                    return value;
                }
                return value;
            }
            catch (Exception)
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back isn't supported, so null is returned.
            return null;
        }
    }
}
