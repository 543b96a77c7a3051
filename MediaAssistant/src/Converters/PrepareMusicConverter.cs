/*
 * Returns a track's Preferance text for display and computes it only once. If it is empty,
 * DatabaseManager scores the track for the data source's selected profile, and the score is stored
 * with two decimals, so 0.456 becomes "0.46".
 */
using System;
using System.Windows.Data;
using MediaAssistant.DAL;
using MediaAssistant.Data;

namespace MediaAssistant.Converters
{
    public class PrepareMusicConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The first value must be a Music and the second a LibraryDataSource, since direct
            // casts throw on any other type.
            var music = (Music) values[0];
           
            var dataSource = (LibraryDataSource) values[1];

            if (string.IsNullOrEmpty(music.Preferance))
            {
                PrepareMusic(music, dataSource.SelectedProfile);
            }


            return music.Preferance; 
        }

        private static void PrepareMusic(Music music, Profile selectedProfile)
        {
            // Scoring holds DatabaseManager.LockObject, so it does not run at the same time as
            // other code that takes the same lock.
            lock (DatabaseManager.LockObject)
            {
                music.Preferance =
                    string.Format("{0:0.00}", DatabaseManager.Instance.GetScore(music, selectedProfile));
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
