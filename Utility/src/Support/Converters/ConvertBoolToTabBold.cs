/*
 * Forwards each conversion to one shared ConvertIntToTabBold and fills in bool.TrueString as the
 * parameter when the binding supplies none. A parameter that is given is passed on unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    /// <summary>
    /// ConvertIntToTabBold keyed on True: the selected tab is bold.
    /// </summary>
    public class ConvertBoolToTabBold : IValueConverter
    {
        private readonly ConvertIntToTabBold _tabBold = new ConvertIntToTabBold();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return _tabBold.Convert(value, targetType, parameter ?? bool.TrueString, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: converting back always yields null.
            return null;
        }
    }
}
