/*
 * Takes the bound width, which must be a boxed double, and returns it 25 smaller, so 300 becomes
 * 275. The converter works one way only.
 */
using System;
using System.Windows.Data;

namespace MediaAssistant.Converters
{
    public class LibraryItemWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var width = (double)value;
            return width - 25;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
