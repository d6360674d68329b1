using System;
using System.Globalization;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    /// <summary>
    /// Parameter is "trueValue falseValue", separated by a single space, e.g.
    /// "icon_eye_open icon_eye_close" gives the first name for true and the second for false.
    /// </summary>
    public class ConvertBooleanToSwitchSource : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                string[] split = (parameter as string ?? "").Split(' ');
                if (split.Length == 2)
                {
                    return Boolean.Parse(value.ToString()) ? split[0] : split[1];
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
            return null;
        }
    }
}
