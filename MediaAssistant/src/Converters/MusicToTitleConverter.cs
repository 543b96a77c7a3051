/*
 * One-way WPF converter giving the display text for a Music item: its title, or the file name when
 * the title is blank.
 */
using System;
using System.Windows.Data;
using MediaAssistant.DAL;

namespace MediaAssistant.Converters
{
    public class MusicToTitleConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast lets null through but throws InvalidCastException for any other non-Music
            // value; whitespace-only titles count as blank.
            var music = (Music)value;
            if (music != null)
            {
                return !string.IsNullOrWhiteSpace(music.Title) ? music.Title : music.FileName;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
