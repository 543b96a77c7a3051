/*
 * Turns the Movie in the first binding value into a poster bitmap. It returns null when there is
 * no movie or no Poster, or when anything throws. Cached PosterImage bytes are used when present.
 * Without them, a three-value binding asks WebRequestHelper to update the image in the background,
 * while any other binding downloads Poster on the calling thread and caches the bytes on the
 * movie.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using MediaAssistant.DAL;
using MediaAssistant.DAL.Helper;
using System.Windows;

namespace MediaAssistant.Converters
{
    public class PosterImageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            
            var movie = values[0] as Movie;
            if (movie == null || movie.Poster == null)
            {
                return null;
            }
            
            try
            {
                byte[] bytes=movie.PosterImage;
                if (movie.PosterImage == null)
                {
                    if (values.Length == 3)
                    {
                        WebRequestHelper.UpdateImageInBackground(movie);
                    }
                    else
                    {
                        bytes= WebRequestHelper.DownloadInCurrentThread(movie.Poster) ;
                        movie.PosterImage = bytes;   
                    }
                    
                }
                return ConvertTo.BitmapImage(bytes);
            }
            catch (Exception)
            {
                return null;
            }
        }
        

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }        
    }
}
