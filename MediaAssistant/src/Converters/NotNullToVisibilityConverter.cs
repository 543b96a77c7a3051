/*
 * Shows an element when the bound value is not null and lets the converter parameter choose how it
 * hides otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace MediaAssistant.Converters
{
    public class NotNullToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // For null, a given parameter is returned unchanged (for example Hidden instead of
            // Collapsed); with no parameter, Collapsed is used.
            return value == null ? parameter ?? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
