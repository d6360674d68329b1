/*
 * Picks a Color by comparing the value's string form with the first space-separated token of the
 * parameter. With one token, a match gives "#3F95F0" and no match gives Gray. With three tokens,
 * the second and third are the hex colors for match and no match.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    public class ConvertIntToTabColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                string str = parameter as string;
                if (str != null)
                {
                    // Example: "2 #FF0000 #00FF00" with value 2 gives FromHex("#FF0000"). Two or
                    // four tokens fall through to Gray.
                    string[] split = str.Split(' ');
                    if (split.Length == 1)
                    {
                        return value.ToString() == split[0].ToString() ? Color.FromHex("#3F95F0") : Color.Gray;
                    }
                    else if (split.Length == 3)
                    {
                        return value.ToString() == split[0].ToString() ? Color.FromHex(split[1].ToString()) : Color.FromHex(split[2].ToString());
                    }
                    else
                    {
                        return Color.Gray;
                    }
                }

                return value;
            }
            catch (Exception ex)
            {
                // A null value throws at ToString and returns itself.
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
