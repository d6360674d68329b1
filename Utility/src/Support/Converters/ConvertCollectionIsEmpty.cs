/*
 * Inverts ConvertCollectionIsAny for bindings by delegating to one shared instance and negating
 * its boolean answer; ConvertBack gives null, so only source-to-view binding is served.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    /// <summary>
    /// The reverse of ConvertCollectionIsAny: true for null or an empty collection.
    /// </summary>
    public class ConvertCollectionIsEmpty : IValueConverter
    {
        private readonly ConvertCollectionIsAny _isAny = new ConvertCollectionIsAny();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast expects the inner converter to return a boxed bool; any other result throws
            // InvalidCastException.
            return !(bool)_isAny.Convert(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
