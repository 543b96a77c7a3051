/*
 * Formats a byte count as size text through DAL.Utility.GetFileSize.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace MediaAssistant.Converters
{
    public class SizeBytesLengthToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The value must fit in a UInt32; negative, too large or non-numeric input throws
                // here and is caught.
                return DAL.Utility.GetFileSize(System.Convert.ToUInt32(value));
            }
            catch (Exception)
            {
            }
            // Any failed conversion shows an empty string instead of breaking the binding.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
