/*
 * Chooses between the image names "btn_small_radio_on" and "btn_small_radio_off". An int value is
 * matched against the index in the parameter, and a bool value is used directly. Any other type
 * gives the off name.
 */
using System;
using System.Globalization;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    public class ConvertIntToRadioButtonSource : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The off name is set before the try, so the empty catch still returns it. For
            // example, an int value with a null parameter throws at ToString and gives off.
            var result = "btn_small_radio_off";
            try
            {
                bool bol = false;
                if (value is int)
                {

                    //button index
                    var btnCompare = (int)value;

                    // An index below zero skips the match and leaves off. Example: value 2 with
                    // parameter "2" gives on.
                    if (parameter.ToString().GetInt(-1) >= 0)
                    {
                        bol = btnCompare == parameter.ToString().GetInt(-1);
                    }
                }
                else if (value is bool)
                {
                    bol = (bool)value;
                }
                result = bol ? "btn_small_radio_on" : "btn_small_radio_off";

            }
            catch (Exception ex)
            {
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
