/*
 * One-way WPF converter that checks a control when the bound value equals the converter parameter.
 */
using System;
using System.Windows.Data;

namespace MediaAssistant.Converters
{
    public class ScanOptionToCheckedConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }
            // For strings Equals compares ordinally, e.g. "MyDocument" against parameter
            // "MyDocument" gives true, "mydocument" gives false.
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
