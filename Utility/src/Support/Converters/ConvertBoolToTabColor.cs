using System;
using System.Globalization;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    /// <summary>
    /// ConvertIntToTabColor keyed on True: the selected tab is blue, the others gray.
    /// </summary>
    public class ConvertBoolToTabColor : IValueConverter
    {
        private readonly ConvertIntToTabColor _tabColor = new ConvertIntToTabColor();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return _tabColor.Convert(value, targetType, parameter ?? bool.TrueString, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
