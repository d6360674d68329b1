using System;
using System.Globalization;
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    /// <summary>
    /// A message's read flag to its caption: "已讀" when read, "未讀" otherwise.
    /// </summary>
    public class ConvertChatReadToAbout : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isRead && isRead ? "已讀" : "未讀";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
