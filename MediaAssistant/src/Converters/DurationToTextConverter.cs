/*
 * Turns a WPF Duration into display text for one-way bindings. A duration with no TimeSpan, such
 * as Automatic or Forever, shows "00:00".
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using MediaAssistant.DAL.Helper;

namespace MediaAssistant.Converters
{
    public class DurationToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing expects a Duration; any other type, including null, throws here.
            var duration = (Duration)value;

            if (!duration.HasTimeSpan)
                return "00:00";

            return ConvertTo.String(duration.TimeSpan);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
