/*
 * WPF value converter turning a nullable bool into Visibility for one-way bindings; ConvertBack
 * always throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using MediaAssistant.DAL;
using MefBasic.Logging;

namespace MediaAssistant.Converters
{
    public class HasChildreenVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing value shows the element, like true; false gives Hidden, which keeps its
            // layout space.
            if (value == null)
            {
                return Visibility.Visible;
            }
            // Any non-null value that is not a bool throws InvalidCastException on unboxing.
            var boolValue = (bool)value;
            return boolValue ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
