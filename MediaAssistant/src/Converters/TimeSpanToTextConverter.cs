/*
 * Formats a TimeSpan through ConvertTo.String for one-way bindings. The input must be a boxed
 * TimeSpan; null or any other type throws during unboxing.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using MediaAssistant.DAL.Helper;

namespace MediaAssistant.Converters
{
    public class TimeSpanToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertTo.String((TimeSpan)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
