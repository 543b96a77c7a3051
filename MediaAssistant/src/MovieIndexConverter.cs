/*
 * Passes the second binding value through unchanged. As a side effect, it starts a Job that has
 * the LibraryDataSource in the third value initialize the Movie in the first value for list
 * display. Both objects travel in the job's Store and are fetched back by type. No job starts
 * unless both values have the expected types.
 */
using System;
using System.Windows.Data;
using MefBasic.Data;
using MefBasic.Helper;
using MefBasic.Threading;
using MediaAssistant.Data;
using MediaAssistant.DAL;
using MediaAssistant.DAL.Helper;

namespace MediaAssistant
{
    public class MovieIndexConverter : IMultiValueConverter
    {
        private static void InitializeMovieForList(Job obj)
        {
            var movie = obj.Store.GetObject<Movie>();
            var dataSource = obj.Store.GetObject<LibraryDataSource>();
            dataSource.InitializeMovieForList(movie);
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var movie = values[0] as Movie;
            var dataSource = values[2] as LibraryDataSource;
            if (movie != null && dataSource != null)
            {
                var job = new Job(InitializeMovieForList);
                job.Store.Add(movie);
                job.Store.Add(dataSource);

                job.Start();
            }
            return values[1];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
