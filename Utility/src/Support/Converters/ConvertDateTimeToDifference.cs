using System;
using System.Globalization;
#if false // namespaces this app does not have
using Utility.Toolbox.Resource;
#endif
using Xamarin.Forms;

namespace Utility.Support.Converters
{
    /// <summary>
    /// Turns a DateTime into relative text under a day old, otherwise a formatted date; any other
    /// value gives an empty string.
    /// </summary>
    public class ConvertDateTimeToDifference : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var Result = "";

            if (value is DateTime)
            {
                var dt = (DateTime)value;

                // Uses local time, so a UTC value is offset by the zone difference. A future date
                // gives a negative span and lands in the seconds branch.
                var dtSpan = DateTime.Now.Subtract(dt);

                if (dtSpan.TotalSeconds < 60)
                {
                    // Floors the span, so 59.9 seconds shows as 59.
                    Result = string.Format("{0}秒前", Math.Floor(dtSpan.TotalSeconds));
                }
                else if (dtSpan.TotalMinutes < 60)
                {
                    Result = string.Format("{0}分鐘前", Math.Floor(dtSpan.TotalMinutes));
                }
                else if (dtSpan.TotalHours < 24)
                {
                    Result = string.Format("{0}小時前", Math.Floor(dtSpan.TotalHours));
                }
                else
                {
                    // The date format comes from the app-level resource "formatDateSlash"; if that
                    // key is absent the lookup throws.
                    Result = dt.ToString(Application.Current.Resources["formatDateSlash"].ToString());
                }
            }

            return Result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
