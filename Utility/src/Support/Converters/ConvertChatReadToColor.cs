using System;
using System.Globalization;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    /// <summary>
    /// A message's read flag to its row background: white when read, a light tint of the main
    /// blue while unread.
    /// </summary>
    public class ConvertChatReadToColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isRead && isRead ? Color.White : Color.FromHex("#EAF3FD");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
