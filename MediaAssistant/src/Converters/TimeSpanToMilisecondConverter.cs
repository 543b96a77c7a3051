using System;
using System.Globalization;
using System.Windows.Data;

namespace MediaAssistant.Converters
{
    /// <summary>
    /// Lets a slider in milliseconds show and seek a TimeSpan position.
    /// </summary>
    public class TimeSpanToMilisecondConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((TimeSpan)value).TotalMilliseconds;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return TimeSpan.FromMilliseconds((double)value);
        }
    }
}
