/*
 * Turns a bound Movie into a label counting its alternative locations, for one-way bindings only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using MediaAssistant.DAL;
using MediaAssistant.EventArguments;
using MediaAssistant.Helper;

namespace MediaAssistant.Converters
{
    public class AlternativeLocationTextConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The count is read while holding DatabaseManager.LockObject: a movie with 3 locations
            // gives "Alternative Locations (3)", while zero locations, null or a non-Movie value
            // gives an empty string.
            lock (DatabaseManager.LockObject)
            {
                var movie = value as Movie;
                if (movie != null && movie.AlternativeLocations.Count > 0)
                {
                    return string.Format("Alternative Locations ({0})", movie.AlternativeLocations.Count);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Throws, so a TwoWay binding on this converter fails when it writes back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
