/*
 * Value converter that shows an element when the bound value is null; for any other value it
 * returns the converter parameter, or Collapsed when none is given.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;
using System.ComponentModel.Composition;

namespace MediaAssistant.Converters {
	public class NullToVisibilityConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			if(value != null) {
				if(parameter == null) {
					return Visibility.Collapsed;
				} else {
					return parameter;
				}
			}
			return Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
