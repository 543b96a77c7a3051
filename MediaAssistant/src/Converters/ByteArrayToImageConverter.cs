/*
 * Converts bound image bytes into a bitmap for display through ConvertTo.BitmapImage, for one-way
 * bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using MediaAssistant.DAL.Helper;

namespace MediaAssistant.Converters
{
    public class ByteArrayToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value yields no image; any value that is not a byte[] throws
            // InvalidCastException on the cast below.
            if (value == null)
                return null;

            var buffer = (byte[]) value;
            return ConvertTo.BitmapImage(buffer);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
