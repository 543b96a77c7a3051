/*
 * Formats a probability fraction as a percentage with two decimals, for one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace MediaAssistant.Converters
{
    public class ProbabilityToPercentageConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // 0.1234 gives "12.34%" and 0 gives "0.00%"; the value must be a boxed double, and the
            // current culture, not the culture argument, picks the decimal separator.
            var probability = (double) value;
            return string.Format("{0:##0.00}%", probability*100);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
