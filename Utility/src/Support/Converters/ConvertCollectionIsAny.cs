using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    /// <summary>
    /// True when the value is a collection holding at least one item; null gives false.
    /// </summary>
    public class ConvertCollectionIsAny : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IEnumerable collection && collection.Cast<object>().Any();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
