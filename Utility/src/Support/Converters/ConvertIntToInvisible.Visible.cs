/*
 * Reads the value through its string form as an int. With a parameter, it returns true only when
 * that int equals the parameter's integer. Without one, it returns true only when the int is
 * nonzero. A value that does not parse as an int gives false.
 */
using System;
using System.Globalization;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    public class ConvertIntToInvisible : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var result = 0;
                if (parameter != null)
                {
                    // Example: value "3" with parameter "3" gives true. A value of "3.5" fails
                    // TryParse and gives false.
                    if (int.TryParse(value.ToString(), out result) && result == parameter.ToString().GetInt(0))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // Example: 7 gives true and 0 gives false.
                    if (int.TryParse(value.ToString(), out result) && result != 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch
            {

                // A null value makes value.ToString() throw and lands here with false.
                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
