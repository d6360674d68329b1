/*
 * Takes the SelectedItem out of a SelectedItemChangedEventArgs value, so the binding receives the
 * chosen item rather than the event args.
 */
using Xamarin.Forms;
using System.Globalization;
using System;

namespace Utility.Support.Converters
{
    public class ConvertItemSelectedToItem : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other value makes the as-cast null, and reading SelectedItem then throws,
            // because there is no catch here.
            return (value as SelectedItemChangedEventArgs).SelectedItem;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

    }
}
