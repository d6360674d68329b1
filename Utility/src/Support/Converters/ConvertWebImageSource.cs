using System;
using System.Globalization;
using Utility.Toolbox.Extensions;
#if false // namespaces this app does not have
using Utility.Toolbox.Resource;
#endif
using Xamarin.Forms;
using System.Net;

namespace Utility.Support.Converters
{
    /// <summary>
    /// Passes the value straight through in both directions.
    /// </summary>
    public class ConvertWebImageSource : IValueConverter
    {
        /// <summary>
        /// Shared static client created once per type load; the converter methods do not use it.
        /// </summary>
        static WebClient Client = new WebClient();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return value;
            }
            catch (Exception ex)
            {
                return value;
            }
        }


        /// <summary>
        /// Returns the value unchanged rather than null, unlike the other converters.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
