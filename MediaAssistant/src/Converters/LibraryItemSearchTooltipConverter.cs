/*
 * Builds the tooltip for a clickable library search item from the item's Type and Title. Values
 * that are not library items are read as release years.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using MediaAssistant.DAL;

namespace MediaAssistant.Converters
{
    public class LibraryItemSearchTooltipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is LibraryItem)
            {
                var item = value as LibraryItem;

                // Matching is exact and case-sensitive. "Movie Genre" is for movies, while plain
                // "Genre" is for music, so the two labels must not be swapped. Any unlisted type
                // falls to the generic wording.
                switch (item.Type)
                {
                    case "Actor":
                        return string.Format("Click here to show all movies acted by {0}", item.Title);
                    case "Director":
                        return string.Format("Click here to show all movies directed by {0}", item.Title);
                    case "Movie Genre":
                        return string.Format("Click here to show all movies of genre {0}", item.Title);
                    case "Writer":
                        return string.Format("Click here to show all movies written by {0}", item.Title);
                    case "Genre":
                        return string.Format("Click here to show all music of genre {0}", item.Title);
                    case "Artist":
                        return string.Format("Click here to show all music sang by {0}", item.Title);
                    case "Album":
                        return string.Format("Click here to show all music in album {0}", item.Title);
                    case "Composer":
                        return string.Format("Click here to show all music composed by {0}", item.Title);
                    default:
                        return string.Format("Click here to show all item of {0}", item.Title);
                }
            }
            // Any value that is not a LibraryItem, including null, is worded as a year. For
            // example, 1999 gives "...released in year 1999", and null leaves the year blank.
            return string.Format("Click here to show all movies released in year {0}", value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
