/*
 * Multi-value converter that collapses an element when the first value is a movie with status
 * "Done", and leaves it visible otherwise, including for null or unset values.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;
using System.ComponentModel.Composition;

using MediaAssistant.DAL;

namespace MediaAssistant.Converters {
	public class DoneStatusInverseVisibilityConverter : IMultiValueConverter {
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
			// UnsetValue is checked first because the cast to Movie below would throw on it.
			if(values[0] == DependencyProperty.UnsetValue) {
				return Visibility.Visible;
			}

			lock(DatabaseManager.LockObject) {
				Movie movie = (Movie)values[0];
				return movie != null && movie.Status == "Done"
					? Visibility.Collapsed
					: Visibility.Visible;
			}
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
