/*
 * Indents a library item by its Lavel: the left margin is Lavel times 10, with 1 above and below,
 * so Lavel 2 gives a 20-unit indent. The converter works one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using MediaAssistant.DAL;

namespace MediaAssistant.Converters
{
    public class LibraryItemMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var item = (LibraryItem) value;
            return  new Thickness(item.Lavel*10,1,0,1); 
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
