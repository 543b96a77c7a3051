/*
 * Maps any non-null value to Visible and null to Collapsed. Unlike NotNullToVisibilityConverter,
 * it has no parameter override.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace MediaAssistant.Converters
{
    public class NotNullVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
