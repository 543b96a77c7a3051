/*
 * Converts a WPF Duration into total milliseconds as a double, for one-way bindings.
 */
#region

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

#endregion

namespace MediaAssistant.Converters
{
    public class DurationToMilisecondConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter,
                              CultureInfo culture)
        {
            var duration = (Duration)value;

            // Automatic and Forever carry no TimeSpan and map to Double.MaxValue; for example, 1.5
            // s gives 1500. A value that is not a Duration fails the cast.
            return duration.HasTimeSpan
                       ? duration.TimeSpan.TotalMilliseconds
                       : Double.MaxValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
