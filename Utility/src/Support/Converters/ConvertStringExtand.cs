/*
 * Wraps a string value with a prefix and a suffix taken from the parameter, which is split on
 * single spaces. One token adds only a prefix. Two or more add a prefix and a suffix, and the rest
 * are ignored. With no usable string parameter the string is returned as is.
 */
using System;
using System.Globalization;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    public class ConvertStringExtand : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var Result = "";
            var PreStr = "";
            var SufStr = "";
            try
            {
                string str = value as string;
                // Only string values that pass IsAny are wrapped. A null string or any other type
                // falls to the end and is returned unchanged.
                if (str != null && str.IsAny())
                {
                    if (parameter != null)
                    {
                        string parStr = parameter as string;

                        if (parStr != null && parStr.IsAny())
                        {
                            // Example: parameter "( )" with value "5" gives "(5)". Two spaces in a
                            // row make an empty token, so "a  b" gives prefix "a" and an empty
                            // suffix.
                            var spArry = parStr.Split(' ');
                            if (spArry.Length == 1)
                            {
                                PreStr = spArry[0];
                            }
                            else if (spArry.Length >= 2)
                            {
                                PreStr = spArry[0];
                                SufStr = spArry[1];
                            }

                            // For one token SufStr stays empty, so parameter "#" with value "5"
                            // gives "#5".
                            Result = PreStr + str + SufStr;
                        }
                        else
                        {
                            // A parameter that is empty or fails IsAny leaves the string
                            // unwrapped.
                            Result = str;
                        }
                    }
                    else
                    {
                        Result = str;
                    }
                    return Result;
                }

                // Reached for null, non-string, or strings that fail IsAny; the value passes
                // through untouched.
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
